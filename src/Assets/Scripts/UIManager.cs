/*
 * Runs the in-level HUD for the excavator game: on-screen joystick and lever input, the countdown
 * timer, cube and sand progress, camera switching, pause, and win or loss screens with level
 * progression. Start is a coroutine that resets the levers, records their rest positions and finds
 * the tagged cameras before the first input is read. Each frame, Update moves the excavator from
 * the left stick's offset, and LateUpdate keeps that stick inside its box. Progress arrives by
 * SendMessage (incCubes, decCubes) or by direct calls (updateSandPercentage); either path can
 * schedule gameWon, which saves coins and unlocks in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour
{

public GameObject player;
public GameObject JoystickSlider1;
public GameObject JoystickSlider2;
public GameObject JoystickSlider3;

/// <summary>
/// Rest x positions of the three lever sliders, recorded in Start right after ResetJoystick1-3 have
/// placed them at x = 0.17, and used as the zero point for lever input.
/// </summary>
Vector3 JoystickSlider1StartPos;
Vector3 JoystickSlider2StartPos;
Vector3 JoystickSlider3StartPos;

/// <summary>
/// Seconds left in the current minute; Update counts it down and refills it to 60 whenever
/// minuteInt is decremented.
/// </summary>
public float gameTimer;
public tk2dTextMesh gameTimerTextMesh;
public int gameLoseTime;
bool	windowshowed;
	
	public float gameTimer2;
	
	float	xOffset	= -300;
	float	sw		= Screen.width;
	float	sh		= Screen.height;
	
	public	Camera	internalCam;
	public	Camera	externalCam;
	Rect	windowRect	= new Rect(Screen.width / 2 - 150, 100, 300, 200);
/// <summary>
/// Toggles between 0 (internal view) and 1 (external view) in switchCam.
/// </summary>
public	int 		camSwitchCount;
public GameObject 	pauseMenuGameObject;
public GameObject 	rateMenuGameObject;
public GameObject	leftJoystick;
public GameObject	rightJoystick;
Vector3				leftJoystickStartPos;
Vector3				rightJoystickStartPos;
/// <summary>
/// True while the left stick is held; set by updateExcavatorMovementAndRotation and cleared by
/// ResetLeftTouchJoystick, and it gates the drive code in Update.
/// </summary>
bool				updateMovement;
public GameObject 	rotateCam;

public GameObject	driverView;

	public tk2dSprite leftJoystickGUI;
	public tk2dSprite[] sliderGUI;
	
	/// <summary>
	/// Holds min x, max x, min y and max y for the left stick; needs at least four elements before
	/// Start writes into it.
	/// </summary>
	public float[]	clampValues;


	public Transform	levelJoint1;
	public Transform	levelJoint2;
	public Transform	levelJoint3;

public Transform	leftJoystickJoint;
public Vector3		leftJoystickJointResetPos;

public GameObject	externalCamPos;
public GameObject	internalCamPos;

public GameObject	mainCam;

public GameObject	objectiveScene;
public GameObject	joystickCam;

public tk2dTextMesh	cubeCountTextMesh;
public int 			cubeCount;

public GameObject	gameOverScreen;
public GameObject	gameLostScreen;

/// <summary>
/// Whole minutes remaining; when it reaches -1 the level is lost.
/// </summary>
public int			minuteInt;
public tk2dTextMesh	minuteText;
public tk2dTextMesh	secondsText;

public tk2dClippedSprite sandLevelBar;
public GameObject[]		 sand;
/// <summary>
/// Number of sand drops so far; the first four reveal sand[0] to sand[3] in turn.
/// </summary>
public int				sandDropCount;

	public bool			wheelsLocked;
	public tk2dSprite 	wheelsLockedSprite;
	public tk2dTextMesh	moneyAvailable;
	
		public int taskCount ;
	public int taskFinishedCount;
	public tk2dTextMesh taskFinishedCountText;
/// <summary>
/// Runs as a coroutine, so the work after each yield happens seconds after the level loads, while
/// Update is already running.
/// </summary>
IEnumerator Start ()
{
	NewAdmob.Admob.ShowInterstitial();
	moneyAvailable.text = PlayerPrefs.GetInt("gameMoneyTest1").ToString()+"$";

	 // timeScale is global and persists across level loads, so a level restarted from the pause
	 // menu would otherwise start frozen, and the scaled WaitForSeconds below would never finish.
	 Time.timeScale = 1f;
	
	rightJoystickStartPos	= rightJoystick.transform.localPosition;
	leftJoystickStartPos	= leftJoystick.transform.localPosition;
	
	leftJoystickJointResetPos	= leftJoystickJoint.transform.eulerAngles;

	
	// Allows the stick ±0.17 around its rest point; for a rest x of 0.5 the x range becomes 0.33
	// to 0.67.
	clampValues[0] = leftJoystickStartPos.x - 0.17f;
	clampValues[1] = leftJoystickStartPos.x + 0.17f;
	clampValues[2] = leftJoystickStartPos.y - 0.17f;
	clampValues[3] = leftJoystickStartPos.y + 0.17f;
	
	player = GameObject.FindGameObjectWithTag("Player");
	
	yield return new WaitForSeconds(0.5f);
	
	joystickCam.SetActive(false);
	yield return new WaitForSeconds(1.5f);
	
	// PlayerPrefs returns 0 for a missing key, so the sound stays muted until a value has been
	// saved.
	AudioListener.volume = PlayerPrefs.GetInt("SoundValue");
	
	//find external, internal cameras and find main camera
	externalCamPos	= GameObject.FindGameObjectWithTag("externalCamPos");
	internalCamPos	= GameObject.FindGameObjectWithTag("internalCamPos");
	
	mainCam			= GameObject.FindGameObjectWithTag("mainCam");
	

	
	//set position of main camera to internal camera position.
	if(internalCamPos != null)
	{
		// The camera is placed on the internal mount and parented to it, so it then follows the
		// cab; switchCam starts from this state with camSwitchCount at 0.
		mainCam.transform.position	= internalCamPos.transform.position;
		mainCam.transform.eulerAngles	= internalCamPos.transform.eulerAngles;
		mainCam.gameObject.transform.parent	= internalCamPos.gameObject.transform;
		// The levers must be reset before their positions are read below, so that the recorded
		// rest positions are the reset x of 0.17.
		ResetJoystick1();
		ResetJoystick2();
		ResetJoystick3();
		
		JoystickSlider1StartPos	= JoystickSlider1.transform.localPosition;
		JoystickSlider2StartPos	= JoystickSlider2.transform.localPosition;
		JoystickSlider3StartPos	= JoystickSlider3.transform.localPosition;
	}
	
	// The level index chooses the number of tasks shown as "done/total"; a level not listed keeps
	// the inspector value.
	if(Application.loadedLevel == 1)
	{taskCount = 3;}
	else if(Application.loadedLevel == 2)
	{taskCount = 3;}
	else if(Application.loadedLevel == 3)
	{taskCount = 5;}
	else if(Application.loadedLevel == 4)
	{taskCount = 3;}
	else if(Application.loadedLevel == 2)
	{taskCount = 3;}
	
	taskFinishedCountText.text = taskFinishedCount+ "/" + taskCount;
}
	
	//update your sand amount
	
	public void updateSandPercentage()
	{
		// Widens the clip by 0.2 of the bar per drop, so a bar starting empty needs about five
		// drops to fill.
		sandLevelBar.ClipRect = new Rect(sandLevelBar.ClipRect.x,sandLevelBar.ClipRect.y,(sandLevelBar.ClipRect.width+0.2f),sandLevelBar.ClipRect.height);
		sandDropCount++;
		
		switch(sandDropCount)
		{
			case 1:
			sand[0].SetActive(true);break;
			case 2:
			sand[1].SetActive(true);break;
			case 3:
			sand[2].SetActive(true);break;
			case 4:
			sand[3].SetActive(true);break;
		}
		
		// A full bar hides the HUD and the game-over panel, then schedules gameWon 0.1 s later.
		if(sandLevelBar.ClipRect.width >= 1)
		{
			joystickCam.SetActive(false);
			gameOverScreen.SetActive(false);
			Invoke("gameWon",0.1f);
		}
            
	}

	// Update is called once per frame
	void Update () {
		
	
		// The C key schedules gameWon directly, with the same effect as finishing the level.
		if(Input.GetKeyDown(KeyCode.C))
		{
		Invoke("gameWon",0.1f);}
		
		
		
		//find camera for rotation lock
		if(rotateCam == null){rotateCam = externalCamPos;}
		
		
				// The timer only runs while the HUD camera is active, so it stays frozen on the
				// objective screen and after a win or loss.
				if(joystickCam.activeInHierarchy)
		{
			if(minuteInt > -1)
			{
				gameTimer -= Time.deltaTime;
			}
			else
			{
				joystickCam.SetActive(false);
				gameLostScreen.SetActive(true);
			}
			
			
			// At 0 seconds it rolls into the next minute: with minuteInt 2 it becomes 1 and shows
			// "01". From 0 it becomes -1 and Mathf.Max shows "00", and on the next frame the else
			// branch above shows the lost screen.
			if(gameTimer < 0 && minuteInt > -1)
			{
				gameTimer = 60;
				minuteInt--;
				minuteText.text = "0"+Mathf.Max(minuteInt, 0).ToString();
			}
			
			//display seconds and minutes
			if(minuteInt > -1)
			{
				
				// Pads one digit by rounding first: 9.4 shows "09", 9.6 rounds to 10 and shows
				// "10". Commit pushes the new text to the tk2d mesh.
				if(Mathf.RoundToInt(gameTimer) <= 9)
				{
					secondsText.text = "0"+Mathf.RoundToInt(gameTimer).ToString();
					secondsText.Commit();
				}
				else
				{
					secondsText.text = Mathf.RoundToInt(gameTimer).ToString();
					secondsText.Commit();
				}	
			}
	
		}
			
		//excavator movement control
		
		if(updateMovement)
		{
			float joyPosX;
			float joyPosY;
			
			// The offset is rest minus current, so the negated values passed on are the stick's
			// displacement; moving it 0.1 right sends turn 0.1.
			joyPosX = leftJoystickStartPos.x - leftJoystick.transform.localPosition.x;
			joyPosY = leftJoystickStartPos.y - leftJoystick.transform.localPosition.y;
			
			player.GetComponent<excavatorControlManager>().updateExcavator(-joyPosX,-joyPosY);
			
			Vector3 joystickAngles;
			
			joystickAngles = leftJoystickJoint.transform.localEulerAngles;
			// Tilts the 3D joystick model 150 degrees per unit of offset, so the full ±0.17 gives
			// about ±25.5 degrees.
			joystickAngles.x	= joyPosX * 150;
			joystickAngles.z	= joyPosY * 150;

			leftJoystickJoint.transform.localEulerAngles	= joystickAngles;
		}
		

	}
	
	void LateUpdate()
	{
		// Runs after any input code has moved the stick in the frame and pulls it back into the
		// clampValues box; z is forced to 0.
		leftJoystick.transform.localPosition	= new Vector3(Mathf.Clamp(leftJoystick.transform.localPosition.x,clampValues[0],clampValues[1]),Mathf.Clamp(leftJoystick.transform.localPosition.y,clampValues[2],clampValues[3]),0);
		
		if(rotateCam == null){rotateCam = externalCamPos;}
	}
	
	/// <summary>
	/// Toggles the wheel lock. Unlocking turns the sprite red and makes the excavator rotate as a
	/// whole; locking makes only the top section rotate.
	/// </summary>
	void lockExcavatorBase()
	{
		if(wheelsLocked)
		{
			wheelsLockedSprite.color = new Color(1,0,0,1);
			player.SendMessage("unlockWheels");
			wheelsLocked	= false;
			
		}
		else
		{
			wheelsLocked	= true;
			wheelsLockedSprite.color = new Color(1,1,1,1);
			player.SendMessage("lockWheels");
		}
		
		
	}
	
	/// <summary>
	/// Loads the next scene up to index 10; from 10 it returns to scene 0.
	/// </summary>
	void levelCompletedOK()
	{
		if(Application.loadedLevel < 10)
		{
			Application.LoadLevel(Application.loadedLevel+1);
					               NewAdmob.Admob.ShowInterstitial();
			
		}
			
		else
		{
			Application.LoadLevel(0);
					               NewAdmob.Admob.ShowInterstitial();
		}
	}
	
	void levelLostOK()
	{
		Application.LoadLevel(Application.loadedLevel);
		        		         NewAdmob.Admob.ShowInterstitial();
	}
	
	void showObjective()
	{
	}
	
	void deerhunter()
	{
		Application.OpenURL("market://details?id="+ "");
	}
	
	//cube related message
	void incCubes()
	{
		// Tasks and cubes are counted separately; decCubes lowers only cubeCount.
		taskFinishedCount++;
		taskFinishedCountText.text = taskFinishedCount+ "/" + taskCount;
		
		cubeCount++;
		cubeCountTextMesh.text = cubeCount.ToString();
		
		Debug.Log(cubeCount);
		// Wins only when the count lands exactly on 3.
		if(cubeCount == 3)
		{
			joystickCam.SetActive(false);
			gameOverScreen.SetActive(false);
			Invoke("gameWon",0.1f);
		}
	}
	//cube related message
	void decCubes()
	{
		// cubeCount never goes below zero.
		if(cubeCount>0)
			cubeCount--;
		cubeCountTextMesh.text = cubeCount.ToString();
	}
	
	void objectiveBtnStart()
	{
		joystickCam.SetActive(true);
		objectiveScene.SetActive(false);
	}
	void objectiveBtnOpen()
	{
		joystickCam.SetActive(false);
		objectiveScene.SetActive(true);
	}
	
	/// <summary>
	/// Pays coins for the current level, unlocks the next one and saves, then shows the rate menu.
	/// For example, level 3 adds 100 coins and sets levelUnlocked4 to 1; a level that is not listed
	/// gets no coins but still saves.
	/// </summary>
	void gameWon()
	{
		int coinAmount = PlayerPrefs.GetInt("gameMoneyTest1");
		
		Debug.Log(coinAmount+" old Coin");
		
		if(Application.loadedLevel  == 1)
		{
			NewAdmob.Admob.ShowInterstitial();
			coinAmount = coinAmount+10;
			PlayerPrefs.SetInt("levelUnlocked2",1);
			PlayerPrefs.Save();
		}
		else if(Application.loadedLevel  == 2)
		{
			NewAdmob.Admob.ShowInterstitial();
			coinAmount =  coinAmount+50;
			PlayerPrefs.SetInt("levelUnlocked3",1);
			PlayerPrefs.Save();
		}
		else if(Application.loadedLevel  == 3)
		{
			NewAdmob.Admob.ShowInterstitial();
			coinAmount = coinAmount+100;
			PlayerPrefs.SetInt("levelUnlocked4",1);
			PlayerPrefs.Save();
		}
		else if(Application.loadedLevel  == 4)
		{
			NewAdmob.Admob.ShowInterstitial();
			coinAmount = coinAmount+200;
			PlayerPrefs.SetInt("levelUnlocked5",1);
			PlayerPrefs.Save();
		}
		else if(Application.loadedLevel  == 5)
		{
			NewAdmob.Admob.ShowInterstitial();
			coinAmount = coinAmount+250;
			PlayerPrefs.SetInt("levelUnlocked6",1);
			PlayerPrefs.Save();
		}
		else if(Application.loadedLevel  == 6)
		{
			NewAdmob.Admob.ShowInterstitial();
			coinAmount = coinAmount+300;
			PlayerPrefs.SetInt("levelUnlocked7",1);
			PlayerPrefs.Save();
		}
		else if(Application.loadedLevel  == 7)
		{
			NewAdmob.Admob.ShowInterstitial();
			coinAmount = coinAmount+350;
			PlayerPrefs.SetInt("levelUnlocked8",1);
			PlayerPrefs.Save();
		}
		else if(Application.loadedLevel  == 8)
		{
			NewAdmob.Admob.ShowInterstitial();
			coinAmount = coinAmount+400;
			PlayerPrefs.SetInt("levelUnlocked9",1);
			PlayerPrefs.Save();
		}
		else if(Application.loadedLevel  == 9)
		{
			NewAdmob.Admob.ShowInterstitial();
			coinAmount = coinAmount+450;
			PlayerPrefs.SetInt("levelUnlocked10",1);
			PlayerPrefs.Save();
		}
		else if(Application.loadedLevel  == 10)
		{
			// The last level pays coins but has no level to unlock.
			NewAdmob.Admob.ShowInterstitial();
			coinAmount = coinAmount+500;
			
		}
		
		
		 Debug.Log(coinAmount+" New Coin");
		
		PlayerPrefs.SetInt("gameMoneyTest1",coinAmount);
		PlayerPrefs.Save();
		rateMenuGameObject.SetActive(true);
	}
	

	/// <summary>
	/// The first call while the stick is held starts the engine sound and driving and freezes the
	/// orbit camera; later calls do nothing until ResetLeftTouchJoystick clears updateMovement.
	/// </summary>
	public void updateExcavatorMovementAndRotation()
	{
		if(!updateMovement)
		{
		player.GetComponent<excavatorControlManager>().audioSrc[1].enabled = true;
		updateMovement	= true;
		
		//deactivate camera movement
		if(rotateCam.gameObject.activeInHierarchy)
		{
			rotateCam.SendMessage("deactivate");
		}
		}
	}
	
	public void updateExcavatorBaseJoint1()
	{
		float joyPos;
		// Rest minus current, negated, gives the lever's displacement; joints 2 and 3 pass the raw
		// value, so their direction is reversed.
		joyPos = JoystickSlider1StartPos.x - JoystickSlider1.transform.localPosition.x;
		
		player.GetComponent<excavatorControlManager>().updateJoint1(-joyPos);
		
		if(rotateCam.gameObject.activeInHierarchy)
		{
			rotateCam.SendMessage("deactivate");
		}
	}
	public void updateExcavatorBaseJoint2()
	{
		float joyPos;
		joyPos = JoystickSlider2StartPos.x - JoystickSlider2.transform.localPosition.x;
		
		player.GetComponent<excavatorControlManager>().updateJoint2(joyPos);
		
		//deactivate camera movement
		if(rotateCam.gameObject.activeInHierarchy)
		{
			rotateCam.SendMessage("deactivate");
		}
	
	}
	public void updateExcavatorBaseJoint3()
	{
		float joyPos;
		joyPos = JoystickSlider3StartPos.x - JoystickSlider3.transform.localPosition.x;
		
		player.GetComponent<excavatorControlManager>().updateJoint3(joyPos);
		
		//deactivate camera movement
		if(rotateCam.gameObject.activeInHierarchy)
		{
			rotateCam.SendMessage("deactivate");
		}
	}
	
	public void startSound()
	{
		player.GetComponent<excavatorControlManager>().audioSrc[1].enabled = true;
	}
	public void stopSound()
	{
		player.GetComponent<excavatorControlManager>().audioSrc[1].enabled = false;
	}
	
	/// <summary>
	/// Puts the stick and its 3D model back at rest, stops motion and engine sound, and lets the
	/// orbit camera move again.
	/// </summary>
	public void ResetLeftTouchJoystick()
	{
		leftJoystick.transform.localPosition = leftJoystickStartPos;
		leftJoystickJoint.transform.eulerAngles = leftJoystickJointResetPos;
		updateMovement	= false;
		player.GetComponent<excavatorControlManager>().updateExcavator(0,0);
		player.GetComponent<excavatorControlManager>().audioSrc[1].enabled = false;
		
		//activate camera movement
		if(rotateCam.gameObject.activeInHierarchy)
		{
			rotateCam.SendMessage("activate");
		}
		
		leftJoystickGUI.SetSprite("0");
	}
	public void ResetRightTouchJoystick()
	{
		rightJoystick.transform.localPosition = rightJoystickStartPos;
	}
	
	/// <summary>
	/// Each lever reset restores its slider x to 0.17, its sprite and its 3D lever to 270 degrees
	/// in z, inside the 232 to 306 range that excavatorControlManager clamps to. rotateCam is
	/// null-checked because Start calls this before Update may have assigned it.
	/// </summary>
	public void ResetJoystick1()
	{
		//activate camera movement
		if(rotateCam != null && rotateCam.gameObject.activeInHierarchy)
		{
			rotateCam.SendMessage("activate");
		}
		
		float startPosValue;
		startPosValue = 0.17f;
		
		sliderGUI[0].SetSprite("lever_0");
		JoystickSlider1.transform.localPosition = new Vector3(startPosValue,JoystickSlider1.transform.localPosition.y,JoystickSlider1.transform.localPosition.z);
		Vector3 t = levelJoint1.transform.eulerAngles;
		 t.z = 270;
		levelJoint1.transform.eulerAngles  = t;
	}
	public void ResetJoystick2()
	{
		//activate camera movement
		if(rotateCam != null && rotateCam.gameObject.activeInHierarchy)
		{
			rotateCam.SendMessage("activate");
		}
		
		float startPosValue;
		startPosValue = 0.17f;
		
		sliderGUI[1].SetSprite("lever_0");
		JoystickSlider2.transform.localPosition = new Vector3(startPosValue,JoystickSlider2.transform.localPosition.y,JoystickSlider2.transform.localPosition.z);
		Vector3 t = levelJoint2.transform.eulerAngles;
		t.z = 270;
		levelJoint2.transform.eulerAngles  = t;
	}
	public void ResetJoystick3()
	{
		//activate camera movement
		if(rotateCam != null && rotateCam.gameObject.activeInHierarchy)
		{
			rotateCam.SendMessage("activate");
		}
		
		float startPosValue;
		startPosValue = 0.17f;
		
		sliderGUI[2].SetSprite("lever_0");
		JoystickSlider3.transform.localPosition = new Vector3(startPosValue,JoystickSlider3.transform.localPosition.y,JoystickSlider3.transform.localPosition.z);
		Vector3 t = levelJoint3.transform.eulerAngles;
		t.z = 270;
		levelJoint3.transform.eulerAngles  = t;
	}
	
	/// <summary>
	/// The camera is parented to the chosen mount, so it follows that mount until it is switched
	/// again.
	/// </summary>
	public void switchCam()
	{
		Debug.Log(" Switch Cam " );
		if(camSwitchCount == 0)
				{
					mainCam.transform.position	= externalCamPos.transform.position;
					mainCam.transform.eulerAngles	= externalCamPos.transform.eulerAngles;
					mainCam.gameObject.transform.parent	= externalCamPos.gameObject.transform;
					camSwitchCount++;
					driverView.SetActive(false);
				}
				else
				{
					mainCam.transform.position	= internalCamPos.transform.position;
					mainCam.transform.eulerAngles	= internalCamPos.transform.eulerAngles;
					mainCam.gameObject.transform.parent	= internalCamPos.gameObject.transform;
					camSwitchCount = 0;
					driverView.SetActive(true);
				}
	}
	
	/// <summary>
	/// A timeScale of 0 freezes physics and the countdown, since gameTimer uses Time.deltaTime.
	/// </summary>
	public void pauseMenu()
	{
		Debug.Log(" Pause Menu" );
		pauseMenuGameObject.SetActive(true);
		
		Time.timeScale = 0;
	}
	
	/// <summary>
	/// Is a coroutine and only runs if it is started as one. timeScale is restored first because
	/// WaitForSeconds uses scaled time and would never finish at 0.
	/// </summary>
	public IEnumerator resumeGame()
	{
		Time.timeScale = 1;
		
		yield return new WaitForSeconds(1);
		
		Debug.Log(" Pause Menu" );
		pauseMenuGameObject.SetActive(false);
		
	}
	
	public void restartGame()
	{
		Application.LoadLevel(Application.loadedLevel);
		
		Debug.Log(" Pause Menu" );
		
	}
	
	/// <summary>
	/// Opens the app's store page and reveals the game-over panel behind the rate menu.
	/// </summary>
	public void rateGame()
	{
		Application.OpenURL("market://details?id="+ "com.solnevel.excavator");
		
		gameOverScreen.SetActive(true);
	}
	
	/// <summary>
	/// Closes both panels and moves on with the same next-level rule as levelCompletedOK.
	/// </summary>
	public void continueGame()
	{
		
		
		rateMenuGameObject.SetActive(false);
		gameOverScreen.SetActive(false);
		if(Application.loadedLevel < 10)
		{
			Application.LoadLevel(Application.loadedLevel+1);
		}
			
		else
		{
			Application.LoadLevel(0);
		}
		
	}
	
	void quitGame()
	{
		Application.LoadLevel(0);

		
		Debug.Log(" Pause Menu" );
	}
	
	void  OnApplicationPause( bool   paused  )
	{
		Debug.Log("OnApplicationPause");
	}
}
