/*
 * Runs a single level. Start sets quality, skybox and steering mode, then setEnviornment reads the
 * level index from PlayerPrefs and activates that LevelDataScript; this must precede
 * SpawnPlayerVehicle, which needs its spawnPoint. The level opens on a preview camera, and SkipBtn
 * hands control to the RCC camera and starts the timer. Update counts the timer down, rotates the
 * skybox and polls a PlayerPrefs value for the result of an extra-time reward. LevelFinished
 * freezes the camera at the finish pose, and three seconds later ShowLevelComplete awards points
 * and unlocks the next level. Several methods only raise PlayerPrefs flags named ...AdCallDB,
 * which this class never reads back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IngameManager : MonoBehaviour
{
	/// <summary>
	/// Static, so it outlives a scene reload; the scene-changing methods reset it. TimeFinished
	/// uses it to show the fail panel instead of the extra-time offer once a reward has been used.
	/// </summary>
	public static bool rewardAdShown = false;

	public GameObject tutoObjects;

	public GameObject modeDialogue;

	public GameObject rccCamObj;

	/// <summary>
	/// The skybox material picked in Start; RotateSkybox writes its _Rotation property each frame.
	/// </summary>
	private Material currentSkybox;

	public Material[] Skyboxes;

	public bool Rotateskybox;

	public RCC_Camera rccCamerascript;

	public LevelDataScript[] LevlesScript;

	public GameObject[] PlayerVehicles;

	public GameObject Player;

	private Transform spawnPoint;

	public bool GameFinished;

	public int currentLevel;

	public GameObject[] OptionalItems;

	/// <summary>
	/// Set by SetControls. HideObjects always turns wheel steering off, and ShowObjects turns it
	/// back on only when this is true.
	/// </summary>
	private bool useSteeringWheel;

	public GameObject PausePanel;

	public GameObject MissionCompletePanel;

	public GameObject MissionFailPanel;

	public GameObject timeFinishedPanel;

	public GameObject NextBTN;

	public GameObject SkipButton;

	public GameObject noRewardPanel;

	public Text currentPoints;

	public Text TotalPoints;

	public int points;

	public Text TimeShow;

	/// <summary>
	/// Seconds remaining, loaded from the level's LevelTimer; it only counts down for levels above
	/// 3.
	/// </summary>
	public float timer;

	private int minutes;

	private int seconds;

	public bool useTimer;

	public AudioSource BackGroundMusic;

	public AudioSource ButtonClickSound;

	public AudioSource ButtonBackSound;

	public GameObject oldCarShowDialogue;

	public Text oldcarText;

	/// <summary>
	/// True means the close third-person view; camAngleChange flips it before applying, so the
	/// first press selects the far view.
	/// </summary>
	private bool camAngle = true;

	public float skyboxRotationSpeed = 0.5f;

	/// <summary>
	/// Paired with OnDisable so checkForold is not called on a disabled or destroyed manager.
	/// </summary>
	private void OnEnable()
	{
		PlayerScript.oldCarDialogControl_event += checkForold;
	}

	private void OnDisable()
	{
		PlayerScript.oldCarDialogControl_event -= checkForold;
	}

	private void Start()
	{
		// systemMemorySize is in megabytes, so devices with more than 1 GB get quality level 5 and
		// the rest level 2.
		if (SystemInfo.systemMemorySize > 1024)
		{
			QualitySettings.SetQualityLevel(5);
		}
		else
		{
			QualitySettings.SetQualityLevel(2);
		}
		// Clears any reward result left from an earlier scene so Update does not grant extra time
		// on load.
		PlayerPrefs.SetInt("RewardWacthed", 0);
		// Restores time and sound in case the previous scene was left paused.
		Time.timeScale = 1f;
		AudioListener.volume = 1f;
		int skyboxIndex = Random.Range(0, Skyboxes.Length);
		RenderSettings.skybox = Skyboxes[skyboxIndex];
		currentSkybox = RenderSettings.skybox;
		// Order matters: setEnviornment sets currentLevel and spawnPoint for SpawnPlayerVehicle,
		// and HideObjects keeps the controls hidden during the preview that ShowEnviornment sets
		// up.
		SetControls();
		setEnviornment();
		SpawnPlayerVehicle();
		HideObjects();
		ShowEnviornment();
		CheckSound();
		MissionFailPanel.SetActive(false);
	}

	private void Update()
	{
		// RewardWacthed is a handshake value: 1 grants 60 extra seconds and unfreezes the car, 2
		// shows the no-reward panel; both are reset to 0 so each result is handled once.
		if (PlayerPrefs.GetInt("RewardWacthed") == 1)
		{
			rewardAdShown = true;
			ShowObjects();
			timer += 60f;
			useTimer = true;
			Player.GetComponent<Rigidbody>().isKinematic = false;
			PlayerPrefs.SetInt("RewardWacthed", 0);
		}
		else if (PlayerPrefs.GetInt("RewardWacthed") == 2)
		{
			noRewardPanel.SetActive(true);
			PlayerPrefs.SetInt("RewardWacthed", 0);
		}
		RotateSkybox();
		CalculateTime();
	}

	public void LateUpdate()
	{
		LookAtTarget();
	}

	public void LevelFinished()
	{
		// Disabling the RCC camera stops it from moving the transform, so this finish pose holds
		// while LookAtTarget keeps it aimed at the car.
		rccCamerascript.enabled = false;
		rccCamerascript.transform.position = LevlesScript[currentLevel].finishCameraTargetPosition.position;
		rccCamerascript.transform.rotation = LevlesScript[currentLevel].finishCameraTargetPosition.rotation;
		GameFinished = true;
		if (MissionFailPanel.activeInHierarchy)
		{
			MissionFailPanel.SetActive(false);
		}
		HideObjects();
		// Invoked by name, so renaming ShowLevelComplete would stop the completion panel
		// appearing.
		Invoke("ShowLevelComplete", 3f);
	}

	private void LookAtTarget()
	{
		if (GameFinished)
		{
			rccCamerascript.transform.LookAt(Player.transform, Vector3.up);
		}
	}

	private void RotateSkybox()
	{
		if (Rotateskybox)
		{
			currentSkybox.SetFloat("_Rotation", Time.time * skyboxRotationSpeed);
		}
	}

	public void RestartLevel()
	{
		rewardAdShown = false;
		// Every third restart raises the level-failed flag: the counter goes 0 to 1 to 2, and the
		// call that reads 2 sets the flag and resets it to 0.
		if (PlayerPrefs.GetInt("restartclick", 0) >= 2)
		{
			PlayerPrefs.SetInt("LvlFailedAdCallDB", 1);
			PlayerPrefs.SetInt("restartclick", 0);
		}
		else
		{
			PlayerPrefs.SetInt("restartclick", PlayerPrefs.GetInt("restartclick", 0) + 1);
		}
		// Reloading the active scene rebuilds the level from PlayerPrefs in Start.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public void LoadScene(string SceneName)
	{
		rewardAdShown = false;
		SceneManager.LoadScene(SceneName);
	}

	public void NextLevel()
	{
		rewardAdShown = false;
		// Only marks InGame; it neither changes CurrentLevel nor loads a scene.
		PlayerPrefs.SetInt("InGame", 1);
	}

	public void PauseButton(GameObject GameObject)
	{
		// A time scale of 0 also makes Time.deltaTime 0, so the countdown in CalculateTime stops
		// while paused.
		Time.timeScale = 0f;
		AudioListener.volume = 0f;
		GameObject.SetActive(true);
		HideObjects();
		// Raises the pause flag on every second pause: a counter of 0 becomes 1 and returns, and
		// at 1 it resets to 0 and sets PauseAdCallDB.
		if (PlayerPrefs.GetInt("pausead", 0) < 1)
		{
			PlayerPrefs.SetInt("pausead", PlayerPrefs.GetInt("pausead") + 1);
			return;
		}
		PlayerPrefs.SetInt("pausead", 0);
		PlayerPrefs.SetInt("PauseAdCallDB", 1);
	}

	public void ResumeButton(GameObject GameObject)
	{
		Time.timeScale = 1f;
		GameObject.SetActive(false);
		AudioListener.volume = 1f;
		ShowObjects();
	}

	public void HideObjects()
	{
		for (int i = 0; i < OptionalItems.Length; i++)
		{
			OptionalItems[i].SetActive(false);
		}
		// Keeps the hidden wheel UI from steering; ShowObjects restores it from useSteeringWheel.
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
		// SelectedVehicle indexes PlayerVehicles directly, so it must be within the array; an
		// unset key gives 0.
		Player = Instantiate(PlayerVehicles[PlayerPrefs.GetInt("SelectedVehicle")], spawnPoint.position, spawnPoint.rotation);
		rccCamerascript.playerCar = Player.transform;
		// The first matching branch wins. Vehicle 0 is halved from level 4 on, vehicle 1 is
		// divided by 2.5 from level 6, and only vehicle 2 reaches the level-8 branch. For example,
		// maxspeed 200 on vehicle 1 at level 7 becomes 80.
		if (currentLevel >= 4 && PlayerPrefs.GetInt("SelectedVehicle") == 0)
		{
			Player.GetComponent<RCC_CarControllerV3>().maxspeed = Player.GetComponent<RCC_CarControllerV3>().maxspeed / 2f;
			Player.GetComponent<RCC_CarControllerV3>().maxEngineRPM = Player.GetComponent<RCC_CarControllerV3>().maxEngineRPM / 2f;
		}
		else if (currentLevel >= 6 && (PlayerPrefs.GetInt("SelectedVehicle") == 0 || PlayerPrefs.GetInt("SelectedVehicle") == 1))
		{
			if (PlayerPrefs.GetInt("SelectedVehicle") == 0)
			{
				Player.GetComponent<RCC_CarControllerV3>().maxspeed = Player.GetComponent<RCC_CarControllerV3>().maxspeed / 2f;
				Player.GetComponent<RCC_CarControllerV3>().maxEngineRPM = Player.GetComponent<RCC_CarControllerV3>().maxEngineRPM / 2f;
			}
			else
			{
				Player.GetComponent<RCC_CarControllerV3>().maxspeed = Player.GetComponent<RCC_CarControllerV3>().maxspeed / 2.5f;
				Player.GetComponent<RCC_CarControllerV3>().maxEngineRPM = Player.GetComponent<RCC_CarControllerV3>().maxEngineRPM / 2.5f;
			}
		}
		else if (currentLevel >= 8 && (PlayerPrefs.GetInt("SelectedVehicle") == 0 || PlayerPrefs.GetInt("SelectedVehicle") == 1 || PlayerPrefs.GetInt("SelectedVehicle") == 2))
		{
			// Vehicle 2 gets fixed limits here rather than a divisor.
			Player.GetComponent<RCC_CarControllerV3>().maxspeed = 100f;
			Player.GetComponent<RCC_CarControllerV3>().maxEngineRPM = 3200f;
		}
	}

	public void setEnviornment()
	{
		// CurrentLevel indexes LevlesScript directly. Only the selected level object is activated;
		// none are deactivated.
		currentLevel = PlayerPrefs.GetInt("CurrentLevel");
		LevlesScript[currentLevel].gameObject.SetActive(true);
		spawnPoint = LevlesScript[currentLevel].spawnPoint;
		timer = LevlesScript[currentLevel].LevelTimer;
	}

	public void ShowLevelComplete()
	{
		PlayerPrefs.SetInt("LvlCompleteAdCallDB", 1);
		// modelocks makes the mode dialogue appear only the first time a level with index 6 or
		// more is completed.
		if (currentLevel >= 6 && PlayerPrefs.GetInt("modelocks", 0) == 0)
		{
			PlayerPrefs.SetInt("modelocks", 1);
			modeDialogue.SetActive(true);
		}
		MissionCompletePanel.SetActive(true);
		useTimer = false;
		CalculatePoints();
		// There is no next button on the last level.
		if (currentLevel == LevlesScript.Length - 1)
		{
			NextBTN.SetActive(false);
		}
		UnlockNextLevel();
	}

	public void CalculateTime()
	{
		if (!useTimer || GameFinished)
		{
			return;
		}
		// Levels 0 to 3 are untimed. From level 4 the timer drops by scaled delta time; for
		// example, 74.6 truncates to 74, which shows as 01:14.
		if (currentLevel > 3)
		{
			timer -= Time.deltaTime;
			minutes = (int)timer / 60;
			seconds = (int)timer % 60;
			TimeShow.text = $"{minutes:00}:{seconds:00}";
			if (timer > 0f)
			{
				// The timer turns red under 15 seconds in the last minute and green again once
				// above 15, for example after the 60-second reward; the colour checks avoid
				// reassigning every frame.
				if (seconds < 15 && minutes == 0 && TimeShow.color != Color.red)
				{
					TimeShow.color = Color.red;
				}
				else if (timer > 15f && TimeShow.color != Color.green)
				{
					TimeShow.color = Color.green;
				}
			}
			else
			{
				// TimeFinished clears useTimer, so this runs only once per timeout.
				TimeFinished();
			}
		}
		else
		{
			TimeShow.text = "UNLIMITED";
		}
	}

	public void TimeFinished()
	{
		// Both branches freeze the car by making its rigidbody kinematic; Update undoes this when
		// a reward is granted.
		if (rewardAdShown)
		{
			MissionFailPanel.SetActive(true);
			useTimer = false;
			HideObjects();
			Player.GetComponent<Rigidbody>().isKinematic = true;
		}
		else
		{
			timeFinishedPanel.SetActive(true);
			useTimer = false;
			HideObjects();
			Player.GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	public void ExtraTimeBTN()
	{
		// Only raises the request; Update handles the result by polling RewardWacthed.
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

	public void ResetCar()
	{
		Player.GetComponent<PlayerScript>().Respawn();
	}

	public void ShowEnviornment()
	{
		rccCamerascript.enabled = false;
		SkipButton.SetActive(true);
		// The camera stays parented to the level's preview anchor, tilted 35 degrees down, until
		// SkipBtn.
		rccCamerascript.transform.parent = LevlesScript[currentLevel].CameraPosition;
		rccCamerascript.transform.localPosition = Vector3.zero;
		rccCamerascript.transform.localEulerAngles = new Vector3(35f, 0f, 0f);
	}

	public void SkipBtn()
	{
		// Unparenting returns the camera to world space for RCC to drive. The timer starts only
		// here, so time spent in the preview is not counted.
		rccCamerascript.transform.parent = null;
		SkipButton.SetActive(false);
		ShowObjects();
		rccCamerascript.enabled = true;
		useTimer = true;
		LevlesScript[currentLevel].CameraPosition.gameObject.SetActive(false);
		// This class never sets tutoshow, so the tutorial shows whenever the key is still 0.
		if (PlayerPrefs.GetInt("tutoshow", 0) == 0)
		{
			tutoObjects.SetActive(true);
		}
	}

	public void SetControls()
	{
		// A value of 1 selects the steering wheel and 2 the accelerometer; any other value,
		// including an unset 0, enables neither.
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
		// Only ever raises UnlockedLevels, never past the last index. Finishing level 2 with a
		// stored 2 writes 3, while replaying level 0 leaves it alone.
		if (currentLevel < LevlesScript.Length - 1 && currentLevel + 1 > PlayerPrefs.GetInt("UnlockedLevels"))
		{
			PlayerPrefs.SetInt("UnlockedLevels", currentLevel + 1);
		}
	}

	public void CalculatePoints()
	{
		// Levels 0 to 3 give 100 and later ones 400. The whole accumulated points field is added
		// to TotalPoints.
		if (currentLevel <= 3)
		{
			points += 100;
		}
		else
		{
			points += 400;
		}
		PlayerPrefs.SetInt("TotalPoints", PlayerPrefs.GetInt("TotalPoints") + points);
		TotalPoints.text = PlayerPrefs.GetInt("TotalPoints").ToString();
		currentPoints.text = points.ToString();
	}

	public void CheckSound()
	{
		// 1 means on and 0 means off; any other value leaves the inspector volumes unchanged.
		if (PlayerPrefs.GetInt("SoundControl") == 1)
		{
			BackGroundMusic.volume = 0.5f;
			ButtonClickSound.volume = 1f;
			ButtonBackSound.volume = 1f;
		}
		else if (PlayerPrefs.GetInt("SoundControl") == 0)
		{
			BackGroundMusic.volume = 0f;
			ButtonClickSound.volume = 0f;
			ButtonBackSound.volume = 0f;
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

	public void camAngleChange()
	{
		Debug.Log("cam angle change");
		camAngle = !camAngle;
		if (camAngle)
		{
			// These values go to the RCC_Camera singleton, not to rccCamerascript.
			RCC_Camera.instance.TPSDistance = 2.16f;
			RCC_Camera.instance.TPSHeight = 1.8f;
		}
		else
		{
			RCC_Camera.instance.TPSDistance = 8f;
			RCC_Camera.instance.TPSHeight = 4f;
		}
	}

	public void checkForold()
	{
		// Uses the same level and vehicle tiers as SpawnPlayerVehicle, so the message matches the
		// slowdown applied, and the first match wins here too.
		if (currentLevel >= 4 && PlayerPrefs.GetInt("SelectedVehicle") == 0)
		{
			oldCarShowDialogue.SetActive(true);
			oldcarText.text = "THIS CAR IS TOO OLD TO PERFORM NEW STUNTS!\nBUY NEW CAR FROM MAIN MENU";
		}
		else if (currentLevel >= 6 && (PlayerPrefs.GetInt("SelectedVehicle") == 0 || PlayerPrefs.GetInt("SelectedVehicle") == 1))
		{
			oldCarShowDialogue.SetActive(true);
			oldcarText.text = "THIS CAR IS TOO OLD TO PERFORM NEW STUNTS!\nBUY NEW MIGHTY CAR FROM MAIN MENU";
		}
		else if (currentLevel >= 8 && (PlayerPrefs.GetInt("SelectedVehicle") == 0 || PlayerPrefs.GetInt("SelectedVehicle") == 1 || PlayerPrefs.GetInt("SelectedVehicle") == 2))
		{
			oldCarShowDialogue.SetActive(true);
			oldcarText.text = "THIS CAR IS TOO OLD TO PERFORM NEW STUNTS!\nBUY NEW BEAST CAR FROM MAIN MENU";
		}
	}
}
