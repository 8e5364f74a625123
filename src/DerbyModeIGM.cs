/*
 * Runs one derby round. On Start it reads the chosen level, vehicle, controls and sound from
 * PlayerPrefs, then spawns the player and the level's AI cars frozen in place; startTheRace later
 * runs a countdown that releases them. During play, playerHit, RemoveCar and showCarckPanel are
 * the public entry points for hits and kills, while Update counts the level timer down and polls a
 * reward flag. A round ends in LevelFinished when the AICar list empties, in MissionFail when the
 * player runs out of chances, or in TimeFinished when the timer reaches zero. GameFinished is the
 * shared stop flag, and unlocks, points and several *AdCallDB flags are written to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class DerbyModeIGM : MonoBehaviour
{

    #region Mananger For Derby Mode IGM
    /// <summary>
    /// Skybox material chosen at random in Start; RotateSkybox writes its _Rotation each frame.
    /// </summary>
    private Material currentSkybox;
    public Material[] Skyboxes;
    public float skyboxRotationSpeed = 0.5f;
    public bool Rotateskybox;
    public RCC_Camera rccCamerascript;
    public LevelDataDerbyModeScript[] LevlesScript;
    public GameObject[] PlayerVehicles;
    public GameObject[] OpponentPlayers;
    public GameObject Player;

    public GameObject position;
    public GameObject[] positionpanel;

    /// <summary>
    /// Opponents still in play. SpawnOpponentVehicle appends to it and reads AICar[i] as the car
    /// just added, so it must start empty; RemoveCar shrinks it, and an empty list wins the level.
    /// </summary>
    public List<GameObject> AICar;

    /// <summary>
    /// Slot 0 of the level's spawn points; the player starts here and playerHit moves it back here.
    /// </summary>
    private Transform spawnPoint;
    /// <summary>
    /// Set by MissionFail, LevelFinished and ShowLevelComplete; it stops the timer in CalculateTime
    /// and the chase pick in chasePlayer.
    /// </summary>
    public bool GameFinished;
    public int currentLevel;
    public GameObject[] OptionalItems;
    bool camAngle = true;
    private bool useSteeringWheel;


    public GameObject PausePanel;
    public GameObject MissionCompletePanel;
    public GameObject MissionFailPanel;
    public GameObject timeFinishedPanel;
    public GameObject NextBTN;
    public GameObject noRewardPanel;
    public GameObject controlButtons;
    public Text currentPoints;
    public Text TotalPoints;
    public Text LevelFailInfo;
    public Text StartRaceText;
    public int points;

    //TIMER
    public Text TimeShow;
    public Text CarsLeftText;
    public Text ChancesLeftText;
    /// <summary>
    /// Remaining seconds, loaded from the level's LevelTimer and raised by 60 when a reward is
    /// granted.
    /// </summary>
    public float timer;
    private int minutes;
    private int seconds;
    public bool useTimer;

    //for sounds
    public AudioSource BackGroundMusic;
    public AudioSource ButtonClickSound;
    public AudioSource ButtonBackSound;
    public Transform positionCanvas;
    public Image HealthImage;
    public GameObject CrackPanel;

    /// <summary>
    /// Respawns left before a hit fails the mission; with 2, the player survives two hits and the
    /// third calls MissionFail.
    /// </summary>
    public int TotalChancesleft = 2;
    /// <summary>
    /// Set only at the end of the countdown; until then Update does not run the timer.
    /// </summary>
    bool startGame;

    //Enviornment
    public MeshRenderer[] enviornmentMeshRenderer;
    public Material[] enviornmentMaterial;
    private int rand;
    public GameObject healthobject;
    private float respawingtime;
    #endregion
   
    #region Start Game Related Logic 
    void Start()
    {
        // Restores the time scale and volume that PauseButton sets to 0, since both are static and
        // a scene load does not reset them.
        Time.timeScale = 1;
        AudioListener.volume = 1;
        Physics.IgnoreLayerCollision(8, 10, false);
        #region Skybox
        int skyboxIndex = Random.Range(0, Skyboxes.Length);
        RenderSettings.skybox = Skyboxes[skyboxIndex];
        currentSkybox = RenderSettings.skybox;
        #endregion

        // Order matters: setEnviornment sets currentLevel and spawnPoint, which both spawn methods
        // read. SpawnPlayerVehicle must create Player before the AI take it as targetChase, and
        // SetControls sets useSteeringWheel for ShowObjects.
        SetControls();
        setEnviornment();
        SpawnPlayerVehicle();
        SpawnOpponentVehicle();
        UpdateTotalCarsLeft();
        UpdateChancesLeft();
        HideObjects();
        CheckSound();

        StartChasing();


        MissionFailPanel.SetActive(false);

    }
    #endregion

    private void checkAd()
    {
    }
    

    #region Spawning Logic

    //To spawn Vehicle
    //Also adjust spawn positions in inspector.
    //script will spawn positions from Spawn1, Spawn2 and so on... ["Follow it in inspector"]
    public void SpawnPlayerVehicle()
    {
        // SelectedVehicle indexes PlayerVehicles directly, so it must be below its length. The car
        // starts with control off and Z frozen until startRace releases it.
        Player = Instantiate(PlayerVehicles[PlayerPrefs.GetInt("SelectedVehicle")], spawnPoint.position, spawnPoint.rotation);
        Player.name = "Player";
        rccCamerascript.playerCar = Player.transform;
        Player.GetComponent<RCC_CarControllerV3>().canControl = false;
        Player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
    }

    //Spawns AI
    public void SpawnOpponentVehicle()
    {
        // One position panel per AI car. Panel i follows car i, carries its health image and faces
        // the camera.
        positionpanel = new GameObject[LevlesScript[currentLevel].totalAICars];
        // AI car i uses spawn point i + 1 and waypoint container i, so a level with n cars needs n
        // + 1 spawn points and n containers.
        for (int i = 0; i < LevlesScript[currentLevel].totalAICars; i++)
        {
            //spawning by list
            AICar.Add(Instantiate(OpponentPlayers[i], LevlesScript[currentLevel].spawnPoint[i + 1].position, LevlesScript[currentLevel].spawnPoint[i + 1].rotation));
            positionpanel[i] = Instantiate(position, AICar[i].transform.position, AICar[i].transform.rotation);
            positionpanel[i].transform.parent = positionCanvas;
            positionpanel[i].name = "PositionPanel " + i;
            AICar[i].GetComponent<aiDerbyScript>().healthImage = positionpanel[i].GetComponent<FollowTarget>().HealthImage;
            positionpanel[i].GetComponent<FollowTarget>().target = AICar[i].transform;

            positionpanel[i].GetComponent<FollowTarget>().lookat = rccCamerascript.transform;

            AICar[i].name = "opponent Car" + i;
            AICar[i].GetComponent<RCC_AICarController>().waypointsContainer = LevlesScript[currentLevel].waypoints[i];
            // Every car starts out following its own waypoints; chasePlayer later switches one of
            // them to ChasePlayer.
            AICar[i].GetComponent<RCC_AICarController>()._AIType = RCC_AICarController.AIType.FollowWaypoints;

            AICar[i].GetComponent<RCC_AICarController>().targetChase =Player.transform;
            AICar[i].GetComponent<RCC_AICarController>().derbymode = true;
            AICar[i].GetComponent<RCC_CarControllerV3>().canControl = false;
            AICar[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
            AICar[i].GetComponent<RCC_AICarController>().maximumSpeed = LevlesScript[currentLevel].Aispeed;//Maximum Speed of ai vehicle
            AICar[i].GetComponent<RCC_AICarController>().nextWaypointPassRadius = LevlesScript[currentLevel].nextwaypoinypassRadius;


        }
    }

    public void setEnviornment()
    {
        // CurrentLevel must be a valid index into LevlesScript; NextLevel writes it as
        // currentLevel + 1.
        currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        LevlesScript[currentLevel].gameObject.SetActive(true);
        spawnPoint = LevlesScript[currentLevel].spawnPoint[0];

        timer = LevlesScript[currentLevel].LevelTimer;
        rand = Random.Range(0, enviornmentMaterial.Length);
        // Only the renderer picked by the level's enviornmentno gets a random material from
        // enviornmentMaterial.
        enviornmentMeshRenderer[LevlesScript[currentLevel].enviornmentno].material = enviornmentMaterial[rand];

        respawingtime = LevlesScript[currentLevel].respawningTime;
    }

    #endregion


    //To Show and Hide the mini control buttons
    public void HideObjects()
    {
        for (int i = 0; i < OptionalItems.Length; i++)
        {
            OptionalItems[i].SetActive(false);
        }
        // Steering-wheel input goes off with the controls; ShowObjects turns it back on only if
        // SetControls chose the wheel.
        RCC_Settings.instance.useSteeringWheelForSteering = false;

    }

    public void ShowObjects()
    {
        for (int i = 0; i < OptionalItems.Length; i++)
        {
            OptionalItems[i].SetActive(true);
        }
        if (useSteeringWheel)
        {
            RCC_Settings.instance.useSteeringWheelForSteering = true;

        }
    }

    //to activate and deactivate panels

    public void ActivatePanel(GameObject Panel)
    {
        Panel.SetActive(true);
    }

    public void DeactivatePanel(GameObject Panel)
    {
        Panel.SetActive(false);
    }

    //get controls from main menu
    public void SetControls()
    {
        // Controls 1 selects the steering wheel and 2 the accelerometer. Any other value,
        // including a missing key (read as 0), turns both off.
        if (PlayerPrefs.GetInt("Controls") == 1)
        {
            RCC_Settings.instance.useAccelerometerForSteering = false;
            RCC_Settings.instance.useSteeringWheelForSteering = true;
            useSteeringWheel = true;

        }
        else if (PlayerPrefs.GetInt("Controls") == 2)
        {
            RCC_Settings.instance.useSteeringWheelForSteering = false;
            RCC_Settings.instance.useAccelerometerForSteering = true;
            useSteeringWheel = false;
        }
        else
        {
            RCC_Settings.instance.useSteeringWheelForSteering = false;
            RCC_Settings.instance.useAccelerometerForSteering = false;
            useSteeringWheel = false;
        }
    }

    //To Unlock Level
    public void UnlockNextLevel()
    {
        // Raises the unlocked count to currentLevel + 1 only if that is higher and a next level
        // exists. With 5 levels, finishing level 2 while 2 is stored saves 3, while finishing
        // level 4 changes nothing.
        if (currentLevel < (LevlesScript.Length - 1) && currentLevel + 1 > PlayerPrefs.GetInt("UnlockedDerbyLevels"))
        {
            PlayerPrefs.SetInt("UnlockedDerbyLevels", currentLevel + 1);
        }
    }

    //To add points and calculate total Points
    public void CalculatePoints()
    {
        // points gains 100, and its whole new value is added to TotalPoints: from points 0 and a
        // total of 500, points becomes 100 and the total becomes 600.
        points = points + 100; 
        PlayerPrefs.SetInt("TotalPoints", PlayerPrefs.GetInt("TotalPoints") + points);
        TotalPoints.text = PlayerPrefs.GetInt("TotalPoints").ToString();
        currentPoints.text = points.ToString();

    }

    //To Check SoundStatus
    public void CheckSound()
    {
        // SoundControl values other than 0 and 1 leave the inspector volumes unchanged.
        if (PlayerPrefs.GetInt("SoundControl") == 1)
        { BackGroundMusic.volume = 0.30f;
            ButtonClickSound.volume = 1;
            ButtonBackSound.volume = 1;

        }
        else if (PlayerPrefs.GetInt("SoundControl") == 0)
        {
            BackGroundMusic.volume = 0;
            ButtonClickSound.volume = 0;
            ButtonBackSound.volume = 0;
        }

    }

    //To call sounds

    public void playButtonSound()
    {
        
        ButtonClickSound.Play();
    }

    public void playButtonBackSound()
    {
       
        ButtonBackSound.Play();
    }

 
    public void LevelFail()
    {
        // Only raises a PlayerPrefs flag; nothing in this class reads it back.
        PlayerPrefs.SetInt("LvlFailedAdCallDB", 1);
    }

 
    public IEnumerator StartingRace()
    {
        // The cars are released 4 seconds after the coroutine starts. startGame, which lets the
        // timer run, is set one second after that.
        yield return new WaitForSeconds(1);
        StartRaceText.text = " 3 ";
        yield return new WaitForSeconds(1);
        StartRaceText.text = " 2 ";
        yield return new WaitForSeconds(1);
        StartRaceText.text = " 1 ";
        yield return new WaitForSeconds(1);
        StartRaceText.text = " START ";
        startRace();
        ShowObjects();
        yield return new WaitForSeconds(1);
        StartRaceText.text = "  ";
        startGame = true;
    }

    public void startRace()
    {
        // Lifts the FreezePositionZ constraint set at spawn and hands control to the player and to
        // every AI car.
        Player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        Player.GetComponent<RCC_CarControllerV3>().canControl = true;
        for (int i = 0; i < LevlesScript[currentLevel].totalAICars; i++)
        {
            AICar[i].GetComponent<RCC_CarControllerV3>().canControl = true;
            AICar[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
        // Each run of SpawnHealthObject spawns a single pickup, so any further pickups need
        // startSpawnHealthObj.
        StartCoroutine("SpawnHealthObject");
    }


    private void Update()
    {
        // Polled every frame. A value of 1 grants the reward: 60 extra seconds, timer and controls
        // back on, and the player no longer kinematic after TimeFinished. A value of 2 shows
        // noRewardPanel. Either way the key goes back to 0, so each value is handled once.
        if(PlayerPrefs.GetInt("RewardWacthed")==1)
        {
            ShowObjects();
            timer = timer + 60;
            useTimer = true;
            Player.GetComponent<Rigidbody>().isKinematic = false;
            PlayerPrefs.SetInt("RewardWacthed", 0);
        }
        else if(PlayerPrefs.GetInt("RewardWacthed")==2)
        {
            noRewardPanel.SetActive(true);
            PlayerPrefs.SetInt("RewardWacthed", 0);
        }
        RotateSkybox();
        if (startGame)
        {
            CalculateTime();
        }

    }

    #region Functions for while the race is going on or gameover Functions

    public void MissionFail()
    {

        StartRaceText.fontSize = 34;
        StartRaceText.color = Color.red;
        StartRaceText.text = "Vehicle Destroyed";
        // HideText clears this message after 2 seconds, and the fail panel appears after 1.5; both
        // waits stall while Time.timeScale is 0.
        StartCoroutine("HideText");
        StartCoroutine("ShowMissionFail");
        HideObjects();
        GameFinished = true;
        LevelFail();
    }

    public IEnumerator ShowMissionFail()
    {
        yield return new WaitForSeconds(1.5f);
        MissionFailPanel.SetActive(true);
    }
    public void RemoveCar(GameObject car)
    {
        // A car not in the list, for example one reported twice, is not removed again, but the
        // count text and the message still update.
        if (AICar.Contains(car))
        {
            AICar.Remove(car);
        }
       
        UpdateTotalCarsLeft();
        if (AICar.Count <= 0)
        {
            StartRaceText.fontSize = 34;
            StartRaceText.text = "Opponent Destroyed";
            StartCoroutine("HideText");
            LevelFinished();
        }
        else
        {
            StartRaceText.fontSize = 34;
            StartRaceText.text = "Opponent Destroyed";
            StartCoroutine("HideText");
        }
    }

    //to clear text after some time;

    public IEnumerator HideText()
    {
        yield return new WaitForSeconds(2);
        StartRaceText.text = string.Empty;
    }
    #endregion

    #region Updating Vehicle Left and Chances Left

    public void UpdateTotalCarsLeft()
    {
        
        CarsLeftText.text = AICar.Count.ToString();
    }

     

    public  void UpdateChancesLeft()
    {
        ChancesLeftText.text = TotalChancesleft.ToString();
    }

    public void showCarckPanel()
    {
        
        if (IsInvoking("HideCrackPanel"))
        {
            CancelInvoke("HideCrackPanel");
        }
            CrackPanel.SetActive(true);
        // A pending hide is cancelled, so the panel stays one second after the last hit.
        Invoke("HideCrackPanel",1);
    }

    public void HideCrackPanel()
    {
        CrackPanel.SetActive(false);
    }

    public void chasePlayer()
    {

        if (!GameFinished)
        {
            // Picks one remaining car at random; the int overload of Random.Range excludes its
            // upper bound, so indices run from 0 to Count - 1.
            int  randindex = Random.Range(0, AICar.Count);
            AICar[randindex].GetComponent<RCC_AICarController>()._AIType = RCC_AICarController.AIType.ChasePlayer;
        }
    }
    public void StartChasing()
    {
        // Runs chasePlayer once, 2 seconds after Start.
        Invoke("chasePlayer", 2);
    }
    public void playerHit()
    {
        // Each hit while chances remain costs one and puts the player back at spawnPoint with zero
        // velocity; a hit at 0 fails the mission.
        if (TotalChancesleft > 0)
        {
            TotalChancesleft--;
            Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Player.transform.position = spawnPoint.position;
            Player.transform.rotation = spawnPoint.rotation;
            UpdateChancesLeft();


        }
        else
        {
            MissionFail();

        }

    }

    public void startTheRace()
    {
        StartCoroutine("StartingRace");
    }


    public IEnumerator SpawnHealthObject()
    {

        // Waits the level's respawningTime, then spawns one pickup at a random HealthSpawnPoint of
        // the current level.
        yield return new  WaitForSeconds(respawingtime);
        int rand = Random.Range(0, LevlesScript[currentLevel].HealthSpawnPoint.Length);
        Instantiate(healthobject, LevlesScript[currentLevel].HealthSpawnPoint[rand].position, LevlesScript[currentLevel].HealthSpawnPoint[rand].rotation);


    }

    public void startSpawnHealthObj()
    {
        StartCoroutine("SpawnHealthObject");
    }

    #endregion




    //Ending Functions

    #region Level Finish Logic
    public void LevelFinished()
    {
        GameFinished = true;
        // Hides the fail panel in case MissionFail also ran during this round.
        if(MissionFailPanel.activeInHierarchy)
        {
            MissionFailPanel.SetActive(false);
        }
        HideObjects();
        // The completion panel and the points follow 3 seconds later in ShowLevelComplete.
        Invoke("ShowLevelComplete", 3);
    }

    void RotateSkybox()
    {
        if (Rotateskybox)
        {
            // Uses Time.time, so the value is absolute rather than accumulated: at speed 0.5 it is
            // 30 after 60 seconds.
            currentSkybox.SetFloat("_Rotation", Time.time * skyboxRotationSpeed);
        }
    }
    public void ShowLevelComplete()
    {
        PlayerPrefs.SetInt("LvlCompleteAdCallDB", 1);
        GameFinished = true;
        MissionCompletePanel.SetActive(true);
        useTimer = false;
        CalculatePoints();
        // The last level has no next level, so its Next button is hidden.
        if (currentLevel == LevlesScript.Length - 1)
        {
            NextBTN.SetActive(false);
        }
        UnlockNextLevel();
    }

    #endregion

    #region Level Logic

    public void RestartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadScene(string SceneName)
    {
        SceneManager.LoadScene(SceneName);
    }

    public void NextLevel()
    {
        // Only saves the index; setEnviornment reads it when the scene starts again.
        PlayerPrefs.SetInt("CurrentLevel", currentLevel + 1);
    }

    public void PauseButton(GameObject GameObject)
    {
        // A time scale of 0 also stalls the countdown, HideText and Invoke timers until
        // ResumeButton sets it back to 1.
        Time.timeScale = 0;
        AudioListener.volume = 0;
        GameObject.SetActive(true);
        HideObjects();
        // pausead counts pauses: the first pause sets it to 1, and the second resets it to 0 and
        // raises PauseAdCallDB, so the flag goes up on every second pause.
        if (PlayerPrefs.GetInt("pausead",0) < 1)
        {
            PlayerPrefs.SetInt("pausead", PlayerPrefs.GetInt("pausead") + 1);
        }
        else
        {
            PlayerPrefs.SetInt("pausead", 0);
            PlayerPrefs.SetInt("PauseAdCallDB", 1);
        }
    }


    public void ResumeButton(GameObject GameObject)
    {
        Time.timeScale = 1;
        GameObject.SetActive(false);
        AudioListener.volume = 1;
        ShowObjects();
    }

    #region TimeLogic
    //Timer and its work

    public void CalculateTime()
    {
        if (useTimer && !GameFinished)
        {
            timer = timer - Time.deltaTime;
            // The cast applies to timer before the division: 75.4 seconds gives 75, so minutes is
            // 1 and seconds is 15, shown as 01:15.
            minutes = (int)timer / 60;
            seconds = (int)timer % 60;
            TimeShow.text = string.Format("{0:00}:{1:00}", minutes, seconds);

            if (timer > 0)
            {
                // Under 15 whole seconds the text turns red, and above 15 it turns green; each
                // colour is written only when it differs.
                if (seconds < 15 && minutes == 0 && TimeShow.color != Color.red)
                {
                    TimeShow.color = Color.red;
                }

                else if (timer > 15 && TimeShow.color != Color.green)
                {
                    TimeShow.color = Color.green;
                }
            }
            else
            {
                // TimeFinished clears useTimer, so this branch runs once per expiry.
                TimeFinished();
            }

        }


    }


    public void TimeFinished()
    {
        timeFinishedPanel.SetActive(true);
        useTimer = false;
        HideObjects();
        // The kinematic body holds the car still until Update handles a granted reward.
        Player.GetComponent<Rigidbody>().isKinematic = true;
    }

    public void ExtraTimeBTN()
    {
        // Only raises a PlayerPrefs flag; the extra time itself is granted in Update once
        // RewardWacthed reads 1.
        PlayerPrefs.SetInt("RewardAdCallDB", 1);
    }

    #endregion
    #endregion


    #region Camera Related Logic
    public void camAngleChange()
    {
        // camAngle starts true, so the first press switches to the far view (distance 8, height
        // 4).
        camAngle = !camAngle;
        if (camAngle)
        {
            RCC_Camera.instance.TPSDistance = 2.16f;
            RCC_Camera.instance.TPSHeight = 1.8f;
        }
        else
        {

            RCC_Camera.instance.TPSDistance = 8;
            RCC_Camera.instance.TPSHeight = 4;
        }
    }
    #endregion
}
