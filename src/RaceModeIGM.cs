/*
 * Runs a race-mode level. It picks a random skybox, applies the saved control scheme, activates
 * the level chosen in PlayerPrefs, spawns the player and AI cars frozen on the z axis, and runs
 * the start-light countdown that unfreezes them. During play, Update turns the skybox and counts
 * down the timer, which only starts once SkipBtn enables it. The race ends through CheckPosition,
 * LevelFinished or the timer running out, and the win path awards points and unlocks the next
 * level in PlayerPrefs. Several buttons only raise PlayerPrefs flags, counting restarts and pauses
 * to decide when.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RaceModeIGM : MonoBehaviour
{

    public GameObject modeDialogue;
    Material currentSkybox;
    public Material[] Skyboxes;
    public bool Rotateskybox;
    [HideInInspector]
    public RCC_Camera rccCamerascript;
    public LevelDataRaceModeScript[] LevlesScript;
    public GameObject[] PlayerVehicles, OpponentPlayers;
    public GameObject Player;
    public GameObject[] AICar;

    [HideInInspector]
    Transform spawnPoint;
    /// <summary>
    /// Set on a finish or a loss; it stops the timer and blocks respawns in ResetCar and
    /// PlayerRaceScript.
    /// </summary>
    public bool GameFinished;
    [HideInInspector]
    public int currentLevel;
    public GameObject[] OptionalItems;
    [HideInInspector]
    bool useSteeringWheel;
    public GameObject PausePanel, MissionCompletePanel, MissionFailPanel, timeFinishedPanel, NextBTN, SkipButton, noRewardPanel, controlButtons;
    public Text currentPoints, TotalPoints, LevelFailInfo;
    [HideInInspector]
    public int points;
    [HideInInspector]
    public Text TimeShow;
    [HideInInspector]
    public float timer;
    [HideInInspector]
    int minutes, seconds;
    [HideInInspector]
    public bool useTimer;
    [HideInInspector]
    public AudioSource BackGroundMusic, ButtonClickSound, ButtonBackSound;

    public Image[] Lights;
    [HideInInspector]
    public Sprite GreenLight, RedLight;
    public GameObject LightsPanel;

    bool camAngle = true;
    [HideInInspector]
    public float skyboxRotationSpeed = 0.5f;
    void Start()
    {
        // Turns off collisions between physics layers 8 and 10 for the whole scene.
        Physics.IgnoreLayerCollision(8, 10, true);
        Time.timeScale = 1;
        AudioListener.volume = 1;
        // Random.Range with int arguments excludes the upper bound, so the index is always a valid
        // array position.
        int skyboxIndex = UnityEngine.Random.Range(0, Skyboxes.Length);
        RenderSettings.skybox = Skyboxes[skyboxIndex];
        currentSkybox = RenderSettings.skybox;
        // setEnviornment must run before the spawns, since they read currentLevel and spawnPoint
        // from it; rccCamerascript must already be assigned for SpawnPlayerVehicle.
        SetControls();
        setEnviornment();
        SpawnPlayerVehicle();
        SpawnOpponentVehicle();
        // The coroutine's first step only waits, so HideObjects below still hides the controls
        // until the countdown shows them again.
        StartCoroutine("StartingRace");
        HideObjects();
        CheckSound();
        MissionFailPanel.SetActive(false);
    }
    void checkAd()
    {
    }
    // Update is called once per frame
    void Update()
    {

        RotateSkybox();
        CalculateTime();
    }

    public void LevelFinished()
    {
        // Disabling the camera script stops it following the car, so the fixed finish view stays
        // put.
        rccCamerascript.enabled = false;
        rccCamerascript.transform.position = LevlesScript[currentLevel].finishCameraTargetPosition.position;
        rccCamerascript.transform.rotation = LevlesScript[currentLevel].finishCameraTargetPosition.rotation;
        GameFinished = true;
        if (MissionFailPanel.activeInHierarchy)
        {
            MissionFailPanel.SetActive(false);

        }
        HideObjects();
        // The completion panel appears three seconds later, leaving time on the finish view.
        Invoke("ShowLevelComplete", 3);
    }
    void RotateSkybox()
    {
        if (Rotateskybox)
        {
            // Example: at a speed of 0.5, the skybox has turned by 30 after 60 seconds; Time.time
            // stops advancing while timeScale is 0.
            currentSkybox.SetFloat("_Rotation", Time.time * skyboxRotationSpeed);
        }
    }

    //******** Buttons Functions ****************/

    public void RestartLevel()
    {
        // The restart count goes from 0 to 1, then from 1 to 2. The third restart finds 2, sets
        // LvlFailedAdCallDB and resets the count to 0, so the flag is raised on every third
        // restart.
        if (PlayerPrefs.GetInt("restartclick", 0) >= 2)
        {
            PlayerPrefs.SetInt("LvlFailedAdCallDB", 1);
            PlayerPrefs.SetInt("restartclick", 0);
        }
        else
        {
            PlayerPrefs.SetInt("restartclick", PlayerPrefs.GetInt("restartclick", 0) + 1);
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadScene(string SceneName)
    {
        SceneManager.LoadScene(SceneName);
    }

    /// <summary>
    /// Only records a flag; no scene is loaded here.
    /// </summary>
    public void NextLevel()
    {
        PlayerPrefs.SetInt("InRaceGame", 1);

    }
    public void PauseButton(GameObject GameObject)
    {
        // timeScale 0 freezes physics, the countdown and the skybox rotation, and muting goes
        // through the global AudioListener.
        Time.timeScale = 0;
        AudioListener.volume = 0;
        GameObject.SetActive(true);
        HideObjects();
        // The count alternates: the first pause raises it to 1, and the second resets it and sets
        // PauseAdCallDB, so every second pause raises that flag.
        if (PlayerPrefs.GetInt("pausead", 0) < 1)
            PlayerPrefs.SetInt("pausead", PlayerPrefs.GetInt("pausead") + 1);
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


    public void HideObjects()
    {
        for (int i = 0; i < OptionalItems.Length; i++)
        {
            OptionalItems[i].SetActive(false);
        }
        // Hiding the controls also turns off steering-wheel input; ShowObjects restores it only if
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

    public void SpawnPlayerVehicle()
    {
        // The index comes straight from PlayerPrefs and must be valid for PlayerVehicles; the z
        // position stays frozen until startRace clears the constraints.
        Player = Instantiate(PlayerVehicles[PlayerPrefs.GetInt("SelectedVehicle")], spawnPoint.position, spawnPoint.rotation);
        rccCamerascript.playerCar = Player.transform;
        Player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
    }

    public void SpawnOpponentVehicle()
    {
        AICar = new GameObject[LevlesScript[currentLevel].totalAICars];
        for (int i = 0; i < LevlesScript[currentLevel].totalAICars; i++)
        {
            // Spawn slot 0 belongs to the player, so AI car i uses slot i + 1 along with
            // OpponentPlayers[i] and waypoints[i]. Each of those needs at least totalAICars
            // entries, and spawnPoint needs one more.
            AICar[i] = Instantiate(OpponentPlayers[i], LevlesScript[currentLevel].spawnPoint[i + 1].position, LevlesScript[currentLevel].spawnPoint[i + 1].rotation);
            AICar[i].GetComponent<RCC_AICarController>().waypointsContainer = LevlesScript[currentLevel].waypoints[i];
            AICar[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
        }
    }

    public void setEnviornment()
    {
        currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        LevlesScript[currentLevel].gameObject.SetActive(true);
        spawnPoint = LevlesScript[currentLevel].spawnPoint[0];
        // Loads the countdown length; it only starts counting once SkipBtn sets useTimer.
        timer = LevlesScript[currentLevel].LevelTimer;
    }

    public void ShowLevelComplete()
    {
        PlayerPrefs.SetInt("LvlCompleteAdCallDB", 1);

        GameFinished = true;
        MissionCompletePanel.SetActive(true);
        useTimer = false;

        // A one-time unlock: from level index 6 on, a stored value of 1 is moved to 2 and the
        // dialogue is shown, so it never repeats.
        if (currentLevel >= 6 && PlayerPrefs.GetInt("modelocks", 0) == 1)
        {
            PlayerPrefs.SetInt("modelocks", 2);
            modeDialogue.SetActive(true);

        }
        CalculatePoints();
        // The last level has no next level, so the Next button is hidden.
        if (currentLevel == LevlesScript.Length - 1)
        {
            NextBTN.SetActive(false);
        }
        UnlockNextLevel();

    }


    public void CalculateTime()
    {
        if (useTimer && !GameFinished)
        {
            timer -= Time.deltaTime;
            // The cast applies to timer before dividing, so this is integer math: 75.4 seconds
            // becomes 75, which shows as 01:15.
            minutes = (int)timer / 60;
            seconds = (int)timer % 60;
            TimeShow.text = string.Format("{0:00}:{1:00}", minutes, seconds);
            if (timer > 0)
            {
                // The display turns red below 15 whole seconds in the last minute and green above
                // 15 seconds. At or below zero, the time has run out.
                if (seconds < 15 && minutes == 0 && TimeShow.color != Color.red)
                    TimeShow.color = Color.red;
                else if (timer > 15 && TimeShow.color != Color.green)
                    TimeShow.color = Color.green;
            }
            else
            {
                // Time Finished!!
                TimeFinished();
            }
        }
    }

    public void TimeFinished()
    {
        timeFinishedPanel.SetActive(true);
        useTimer = false;
        HideObjects();
        // Making the player's Rigidbody kinematic freezes the car in place.
        Player.GetComponent<Rigidbody>().isKinematic = true;
    }
    public void ExtraTimeBTN()
    {
        PlayerPrefs.SetInt("RewardAdCallDB", 1);
    }
    public void ActivatePanel(GameObject Panel)
    {
        Panel.SetActive(true);

    }
    public void DeactivatePanel(GameObject Panel)
    {
        Panel.SetActive(false);

    }
    /// <summary>
    /// Ignored after the race ends, matching the guard inside Respawn.
    /// </summary>
    public void ResetCar()
    {
        if (!GameFinished)
            Player.GetComponent<PlayerRaceScript>().Respawn();
    }
    public void ShowEnviornment()
    {


    }
    public void SkipBtn()
    {
        // Unparents the camera and re-enables its follow script, then starts the timer and hides
        // the level's intro camera position.
        rccCamerascript.transform.parent = null;
        SkipButton.SetActive(false);
        ShowObjects();
        rccCamerascript.enabled = true;
        useTimer = true;
        LevlesScript[currentLevel].CameraPosition.gameObject.SetActive(false);
    }
    public void SetControls()
    {
        // A value of 1 selects the steering wheel, 2 the accelerometer, and any other value
        // neither; useSteeringWheel records the choice for ShowObjects.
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
    public void UnlockNextLevel()
    {
        // Stores the next index only if it is higher than the saved one and a next level exists.
        // Example: finishing level 2 with 1 saved stores 3, and replaying level 0 afterwards
        // leaves it at 3.
        if (currentLevel < (LevlesScript.Length - 1) && currentLevel + 1 > PlayerPrefs.GetInt("UnlockedRaceLevels"))
        {
            PlayerPrefs.SetInt("UnlockedRaceLevels", currentLevel + 1);
        }

    }

    public void CalculatePoints()
    {
        // Level indices 0 to 3 give 100 points and later ones give 400; the result is added to the
        // saved total.
        if (currentLevel <= 3)
            points += 100;
        else
            points += 400;
        PlayerPrefs.SetInt("TotalPoints", PlayerPrefs.GetInt("TotalPoints") + points);

        TotalPoints.text = PlayerPrefs.GetInt("TotalPoints").ToString();
        currentPoints.text = points.ToString();
    }
    public void CheckSound()
    {
        // Only 1 and 0 change volumes. A missing key reads as 0 and mutes, while any other stored
        // value leaves the inspector volumes as they are.
        if (PlayerPrefs.GetInt("SoundControl") == 1)
        {
            BackGroundMusic.volume = .5f;
            ButtonClickSound.volume = 1;
            ButtonBackSound.volume = 1;
        }
        else if (PlayerPrefs.GetInt("SoundControl") == 0)
        {
            BackGroundMusic.volume = 0f;
            ButtonClickSound.volume = 0;
            ButtonBackSound.volume = 0;

        }
    }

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

        PlayerPrefs.SetInt("LvlFailedAdCallDB", 1);
    }
    IEnumerator StartingRace()
    {
        // Timeline: the panel appears at 1 s, red lights at 2.5, 3.5 and 4.5 s, all four lights
        // turn green and the cars are released at 5.5 s, and the panel hides at 7.7 s. Lights
        // needs at least four entries.
        yield return new WaitForSeconds(1f);
        LightsPanel.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        Lights[0].sprite = RedLight;
        yield return new WaitForSeconds(1f);
        Lights[1].sprite = RedLight;
        yield return new WaitForSeconds(1f);
        Lights[2].sprite = RedLight;
        yield return new WaitForSeconds(1f);
        Lights[0].sprite = GreenLight;
        Lights[1].sprite = GreenLight;
        Lights[2].sprite = GreenLight;
        Lights[3].sprite = GreenLight;
        startRace();
        ShowObjects();
        yield return new WaitForSeconds(1f);
        LightsPanel.GetComponent<Animator>().SetBool("SlideDown", false);
        yield return new WaitForSeconds(1.2f);
        LightsPanel.SetActive(false);

    }
    public void startRace()
    {
        // Clears the FreezePositionZ constraint set at spawn, letting the cars move.
        Player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        for (int i = 0; i < LevlesScript[currentLevel].totalAICars; i++)
        {
            AICar[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

        }
    }

    public void CheckPosition(int PositionNo, int type, GameObject car)
    {
        // The reporting car always loses control, but only type 0 ends the race, with position 0
        // counting as a win.
        car.GetComponent<RCC_CarControllerV3>().canControl = false;
        if (type == 0)
        {
            HideObjects();
            controlButtons.SetActive(false);

            if (PositionNo == 0)
            {
                ShowLevelComplete();
            }
            else
            {
                GameFinished = true;
                LevelFailInfo.text = "Opponent Wins...";
                MissionFailPanel.SetActive(true);
                LevelFail();
            }
        }
    }

    public void camAngleChange()
    {

        // Starts true, so the first press switches to the far view at distance 8 and height 4.
        camAngle = !camAngle;
        if (camAngle)
        {

            RCC_Camera.instance.TPSDistance = 2.16f;
            RCC_Camera.instance.TPSHeight = 1.80f;
        }
        else
        {
            RCC_Camera.instance.TPSDistance = 8f;
            RCC_Camera.instance.TPSHeight = 4f;
        }

    }
}
