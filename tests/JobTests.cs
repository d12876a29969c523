/*
 * Drives whole levels through Program's text commands and checks the results on scene objects, the
 * heightmap, PlayerPrefs and the captured console log. Each test opens a level with Open, which
 * sets the culture and console capture, loads the level, plays 110 frames and finds the UIManager
 * and excavatorControlManager that the asserts read. Do sends commands such as run, tap, drag,
 * hold, move, key and send, and fails on any reply that does not start with "level". Parallel runs
 * are off because the tests share the console, the culture, PlayerPrefs, the time scale and the
 * loaded scene.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of ../shared/JOBS.md on a level laid out and driven as the start does it.
public class JobTests
{
	/// <summary>
	/// Collects all console output of a test; asserts search it for ad requests and store requests.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	UIManager ui;
	excavatorControlManager excav;

	// Opens a level, plays its first 2.2 s and shows the controls.
	void Open(int level, bool showControls = true)
	{
		// Invariant culture makes Vector3.ToString and string.Format use a dot for decimals, which
		// the text comparisons and the formatted move commands rely on.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Console.SetOut(log);
		Console.SetError(log);
		Program.Open(level);
		// 110 frames make 2.2 s, so one frame is 0.02 s; the run counts below use that step, e.g.
		// 50 frames for one second.
		Do("run 110");
		if (showControls)
			Do("tap objectiveBtnStart");
		// Looked up only after the level is loaded, since a reload brings a new UIManager, as the
		// lost-level and pause tests assert.
		ui = GameObject.FindObjectOfType<UIManager>();
		excav = GameObject.FindObjectOfType<excavatorControlManager>();
	}

	static void Do(params string[] lines)
	{
		// Every reply must begin with "level", so a failing command stops the test at that line;
		// with no lines, nothing runs.
		foreach (string line in lines)
			Assert.StartsWith("level", Program.Do(line));
	}

	/// <summary>
	/// GameObject.Find returns null for a missing or inactive name, and .transform then throws.
	/// </summary>
	static Transform Find(string name) { return GameObject.Find(name).transform; }
	static float RotationY(Transform joint) { return joint.GetComponent<MouseLook>().rotationY; }

	static float[,] Heights()
	{
		// Rows are z and columns x, as in TerrainDeformer, so [0, 0] is the corner at x -50, z
		// -50.
		TerrainData data = GameObject.FindObjectOfType<Terrain>().terrainData;
		return data.GetHeights(0, 0, data.heightmapResolution, data.heightmapResolution);
	}

	[Fact]
	public void LevelStartAsksForAnAdShowsMoneyHidesControlsAndSetsTheInsideView()
	{
		PlayerPrefs.SetInt("gameMoneyTest1", 40);
		// The first open, without Open's setup, still shows the controls after 20 frames; the
		// second never taps objectiveBtnStart and finds them hidden after 110.
		Program.Open(3);
		Do("run 20");
		Assert.True(GameObject.Find("controls").activeSelf);
		Open(3, false);
		Assert.Contains("interstitial", log.ToString());
		Assert.Equal("40$", ui.moneyAvailable.text);
		Assert.False(ui.joystickCam.activeSelf);
		Assert.Equal(ui.internalCamPos.transform, ui.mainCam.transform.parent);
		Assert.Equal(ui.internalCamPos.transform.position.ToString(), ui.mainCam.transform.position.ToString());
		// 270 degrees on z is a lever model's rest angle; 232 and 306 are its limits in the lever
		// tests.
		Assert.Equal(270, ui.levelJoint3.eulerAngles.z, 2);
		Assert.Equal("lever_0", ui.sliderGUI[2].spriteName);
		Assert.Equal("0/5", ui.taskFinishedCountText.text);
	}

	[Theory]
	[InlineData(1, "0/3")]
	[InlineData(2, "0/3")]
	[InlineData(4, "0/3")]
	[InlineData(6, "0/0")]
	public void TaskCountDependsOnTheLevel(int level, string text)
	{
		Open(level);
		Assert.Equal(text, ui.taskFinishedCountText.text);
	}

	[Fact]
	public void ObjectiveButtonsSwapObjectiveAndControls()
	{
		Open(1);
		Assert.True(ui.joystickCam.activeSelf);
		Assert.False(ui.objectiveScene.activeSelf);
		Do("tap objectiveBtnOpen");
		Assert.False(ui.joystickCam.activeSelf);
		Assert.True(ui.objectiveScene.activeSelf);
	}

	[Fact]
	public void JoystickDrivesAndTurnsTheUpperPartUntilReset()
	{
		Open(1);
		Do("drag leftJoystick 0.5 0.5", "tap updateExcavatorMovementAndRotation", "run 10");
		// Wheels start locked, so in 10 frames the joystick turns only the upper part, by 3 to 4
		// degrees, while the body keeps a yaw of 0 and drives past z 3.
		Assert.Equal(0.17f, excav.moveValue, 3);
		Assert.True(excav.transform.position.z > 3);
		Assert.InRange(excav.topSection.transform.eulerAngles.y, 3, 4);
		Assert.Equal(0, excav.transform.eulerAngles.y, 2);
		Assert.NotEqual(0, excav.wheel.renderer.material.mainTextureOffset.x);
		Assert.True(excav.audioSrc[1].enabled);
		Do("tap ResetLeftTouchJoystick");
		Vector3 stopped = excav.transform.position;
		Do("run 10");
		// After the reset the body must not move at all: its positions before and after 10 frames
		// compare equal as text.
		Assert.Equal(stopped.ToString(), excav.transform.position.ToString());
		Assert.Equal(Vector3.zero.ToString(), ui.leftJoystick.transform.localPosition.ToString());
		Assert.False(excav.audioSrc[1].enabled);
	}

	[Fact]
	public void WheelLockTogglesTurningTheWholeMachine()
	{
		Open(1);
		// After one lockExcavatorBase tap, the sideways drag turns the whole body past 3 degrees
		// and the lock sprite is red; a second tap restores white and clears fullRotate.
		Do("tap lockExcavatorBase", "drag leftJoystick 0.17 0", "tap updateExcavatorMovementAndRotation", "run 10", "tap ResetLeftTouchJoystick");
		Assert.Equal(new Color(1, 0, 0, 1), ui.wheelsLockedSprite.color);
		Assert.True(excav.transform.eulerAngles.y > 3);
		Do("tap lockExcavatorBase");
		Assert.Equal(new Color(1, 1, 1, 1), ui.wheelsLockedSprite.color);
		Assert.False(excav.fullRotate);
	}

	[Fact]
	public void LeverTurnsItsJointAndArmUntilReset()
	{
		Open(1);
		Vector3 bucket = Find("bucket").position;
		// A -0.2 drag held for 10 frames takes Joint2 below -5; MouseLook mirrors this as a
		// positive local x angle, which the next assert compares to two decimals.
		Do("drag slider2 -0.2 0", "hold updateExcavatorBaseJoint2 10");
		Assert.True(RotationY(excav.Joint2) < -5);
		Assert.Equal(-RotationY(excav.Joint2), excav.Joint2.localEulerAngles.x, 2);
		Assert.True(Find("bucket").position.y < bucket.y - 0.2f);
		// While the lever is pulled back, the lever model tilts below its 270 rest.
		Assert.InRange(ui.levelJoint2.eulerAngles.z, 232, 260);
		Do("tap ResetJoystick2");
		Assert.Equal(0.17f, ui.JoystickSlider2.transform.localPosition.x);
		Assert.Equal(270, ui.levelJoint2.eulerAngles.z, 2);
	}

	[Fact]
	public void LeverModelStaysWithin232And306()
	{
		Open(1);
		// The player is lifted 30 units so the arm moves freely; drags of -5 and 5 push the lever
		// to its 232 and 306 stops.
		Do("move Player 0 30 0", "drag slider1 -5 0", "hold updateExcavatorBaseJoint1 10");
		Assert.Equal(232, ui.levelJoint1.eulerAngles.z, 2);
		Do("drag slider1 5 0", "hold updateExcavatorBaseJoint1 10");
		Assert.Equal(306, ui.levelJoint1.eulerAngles.z, 2);
	}

	[Fact]
	public void BucketDigsTheTerrainFillsWithSandAndEmpties()
	{
		Open(1);
		// Lowering Joint1 for 10 frames drives the bucket into the ground. The lowest height falls
		// below 0.5 while corner [0, 0] stays flat, so the dig is local.
		Do("drag slider1 -0.33 0", "hold updateExcavatorBaseJoint1 10", "run 5");
		Assert.True(Heights().Cast<float>().Min() < 0.5f);
		Assert.Equal(0.5f, Heights()[0, 0]);
		Assert.True(excav.sandQuad.activeSelf);
		Assert.NotNull(GameObject.Find("dust(Clone)"));
		// More than 4 hits fill the second sand quad as well.
		Assert.True(Find("bucket").GetComponent<jawCollisionTrigger>().hitCounter > 4);
		Assert.True(excav.sandQuad2.activeSelf);
		// Lifted clear of the ground, the activateSand message empties both quads and spawns a
		// falling-sand clone.
		Do("move Player 0 30 0", "send Player activateSand 2");
		Assert.False(excav.sandQuad.activeSelf || excav.sandQuad2.activeSelf);
		Assert.NotNull(GameObject.Find("fallingSand(Clone)"));
	}

	[Fact]
	public void BucketTouchingTheTerrainLowersItWithoutSand()
	{
		Open(1);
		// Pushing the whole machine 2 units down puts the bucket into the ground without a dig
		// stroke; the terrain still sinks, but no sand shows.
		Do("move Player 0 -2 0");
		Assert.True(Heights().Cast<float>().Min() < 0.5f);
		Assert.False(excav.sandQuad.activeSelf);
	}

	[Fact]
	public void SandBarGrowsShowsPilesAndWinsWhenFull()
	{
		Open(1);
		// Each updateSandPercentage call widens the bar by 0.2, so five calls fill it; the first
		// call shows only the first pile.
		Do("tap updateSandPercentage");
		Assert.Equal(0.2f, ui.sandLevelBar.ClipRect.width, 3);
		Assert.True(ui.sand[0].activeSelf);
		Assert.False(ui.sand[1].activeSelf);
		Do("tap updateSandPercentage", "tap updateSandPercentage", "tap updateSandPercentage", "tap updateSandPercentage", "run 10");
		Assert.True(ui.sand[3].activeSelf);
		Assert.True(ui.rateMenuGameObject.activeSelf);
		Assert.False(ui.joystickCam.activeSelf);
	}

	[Fact]
	public void BucketGrabsCarriesAndLetsGoOfThePipeASecondAfterCurling()
	{
		Open(1);
		Transform pipe = Find("Pipe");
		// The pipe is moved in front of the bucket, a 4-frame downward stroke grabs it, and the
		// held pipe is frozen on every axis.
		Do("move Pipe 0 1.25 7.9", "drag slider1 -0.33 0", "hold updateExcavatorBaseJoint1 4", "tap ResetJoystick1");
		Assert.Equal(pipe.gameObject, Find("bucket").GetComponent<jawCollisionTrigger>().pipe);
		Assert.Equal(RigidbodyConstraints.FreezeAll, pipe.rigidbody.constraints);
		Do("drag slider1 0.5 0", "hold updateExcavatorBaseJoint1 20", "tap ResetJoystick1");
		Assert.True(pipe.position.y > 1.5f);
		// Curling Joint3 starts the release: after 5 + 40 frames the pipe is still a child of the
		// bucket, and 15 frames later, past the 50-frame second, it is free with no constraints.
		Do("drag slider3 -0.5 0", "hold updateExcavatorBaseJoint3 5", "tap ResetJoystick3", "run 40");
		Assert.Equal(Find("bucket"), pipe.parent);
		Do("run 15");
		Assert.Null(pipe.parent);
		Assert.Equal(RigidbodyConstraints.None, pipe.rigidbody.constraints);
	}

	[Fact]
	public void KeyTLetsGoOfTheHeldPipe()
	{
		Open(1);
		// Key t lets go at once, and the pipe keeps a single Rigidbody, so the release adds none.
		Do("move Pipe 0 1.25 7.9", "drag slider1 -0.33 0", "hold updateExcavatorBaseJoint1 4", "key t");
		jawCollisionTrigger jaw = Find("bucket").GetComponent<jawCollisionTrigger>();
		Assert.Null(Find("Pipe").parent);
		Assert.Null(jaw.pipe);
		Assert.False(jaw.pipeRelease);
		Assert.Equal(RigidbodyConstraints.None, Find("Pipe").GetComponent<Rigidbody>().constraints);
		Assert.Single(Find("Pipe").GetComponents<Rigidbody>());
	}

	[Fact]
	public void PipeHittingTheLipTurnsKinematicAndIsCarried()
	{
		Open(1);
		Vector3 lip = Find("lip").position;
		// Placing the pipe at the lip's own position overlaps the lip's collider at once.
		Do(string.Format("move Pipe {0} {1} {2}", lip.x, lip.y, lip.z));
		Assert.True(Find("Pipe").rigidbody.isKinematic);
		Assert.Equal(Find("lip"), Find("Pipe").parent);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void CubesInTheFinishZoneCountAndTheThirdWins(int level)
	{
		Open(level);
		// x -8, z 15 is the centre of the finish; moving back to z 2 leaves it, and the count
		// drops.
		Do("move cube1 -8 1.5 15");
		Assert.Equal("1", ui.cubeCountTextMesh.text);
		Assert.Equal("1/3", ui.taskFinishedCountText.text);
		Do("move cube1 -8 1.5 2");
		Assert.Equal("0", ui.cubeCountTextMesh.text);
		// decCubes at a count of 0 leaves it at 0.
		Do("tap decCubes");
		Assert.Equal("0", ui.cubeCountTextMesh.text);
		// x -9 and x -7 both fall inside the finish's x range of -10 to -6.
		Do("move cube1 -8 1.5 15", "move cube2 -9 1.5 15", "move cube3 -7 1.5 15", "run 10");
		Assert.Equal("3", ui.cubeCountTextMesh.text);
		Assert.True(ui.rateMenuGameObject.activeSelf);
	}

	[Fact]
	public void Type2CubeCountsOnceAndItsSensorGoes()
	{
		Open(2);
		GameObject cube = GameObject.Find("cube1");
		cube.GetComponent<cubeSensorLvL2>().type1 = false;
		cube.GetComponent<cubeSensorLvL2>().type2 = true;
		// A type2 cube counts on entry, is not subtracted when it leaves, and loses its sensor.
		Do("move cube1 -8 1.5 15", "move cube1 -8 1.5 2");
		Assert.Equal("1", ui.cubeCountTextMesh.text);
		Assert.Null(cube.GetComponent<cubeSensorLvL2>());
	}

	[Theory]
	[InlineData(1, 10, "levelUnlocked2")]
	[InlineData(2, 50, "levelUnlocked3")]
	[InlineData(3, 100, "levelUnlocked4")]
	[InlineData(4, 200, "levelUnlocked5")]
	[InlineData(5, 250, "levelUnlocked6")]
	[InlineData(6, 300, "levelUnlocked7")]
	[InlineData(7, 350, "levelUnlocked8")]
	[InlineData(8, 400, "levelUnlocked9")]
	[InlineData(9, 450, "levelUnlocked10")]
	[InlineData(10, 500, null)]
	public void WinPaysCoinsByLevelUnlocksTheNextAndShowsTheRateMenu(int level, int coins, string unlock)
	{
		Open(level);
		int money = PlayerPrefs.GetInt("gameMoneyTest1");
		if (unlock != null)
			PlayerPrefs.SetInt(unlock, 0);
		Do("key c", "run 10");
		Assert.Equal(money + coins, PlayerPrefs.GetInt("gameMoneyTest1"));
		if (unlock != null)
			Assert.Equal(1, PlayerPrefs.GetInt(unlock));
		Assert.True(ui.rateMenuGameObject.activeSelf);
		// Three pieces mean two interstitial requests: one at level start and one at the win.
		Assert.Equal(3, log.ToString().Split("interstitial").Length);
	}

	[Fact]
	public void RateOpensTheStoreAndContinueGoesToTheNextLevel()
	{
		Open(1);
		Do("key c", "run 10", "tap rateGame");
		Assert.Contains("open market://details?id=com.solnevel.excavator", log.ToString());
		Assert.True(ui.gameOverScreen.activeSelf);
		Do("tap continueGame");
		// continueGame from level 1 loads level 2, and levelCompletedOK from level 2 loads level
		// 3.
		Assert.Equal(2, Application.loadedLevel);
		Do("tap levelCompletedOK");
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void AfterLevel10ContinueGoesToTheMenu()
	{
		Open(10);
		Do("tap continueGame");
		Assert.Equal(0, Application.loadedLevel);
		// Reopened because continueGame has already left level 10.
		Open(10);
		Do("tap levelCompletedOK");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void ClockCountsDownAndTheLevelIsLostWhenTimeIsOut()
	{
		Open(1);
		Do("run 10");
		Assert.Equal("59", ui.secondsText.text);
		// Counting frames after Open at 0.02 s: 2540 frames are 50.8 s, which leaves 9.2 s, shown
		// as 09; 3040 frames pass 60 s, and the minutes fall to 01; 9040 frames pass 180 s, and
		// the level is lost.
		Do("run 2530");
		Assert.Equal("09", ui.secondsText.text);
		Do("run 500");
		Assert.Equal("01", ui.minuteText.text);
		Do("run 6000");
		Assert.Equal("00", ui.minuteText.text);
		Assert.True(ui.gameLostScreen.activeSelf);
		Assert.False(ui.joystickCam.activeSelf);
		Do("tap levelLostOK");
		// levelLostOK reloads the same level with a new UIManager.
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotSame(ui, GameObject.FindObjectOfType<UIManager>());
	}

	[Fact]
	public void PauseStopsTimeAndResumeHidesTheMenuASecondLater()
	{
		Open(1);
		float timer = ui.gameTimer;
		Do("tap pauseMenu", "run 100");
		// With a time scale of 0, the 100 frames leave gameTimer unchanged.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(timer, ui.gameTimer);
		// The pause menu is still up after 48 frames and gone after 50, one second at 0.02 s per
		// frame.
		Do("tap resumeGame", "run 48");
		Assert.True(ui.pauseMenuGameObject.activeSelf);
		Do("run 2");
		Assert.False(ui.pauseMenuGameObject.activeSelf);
		Do("tap restartGame");
		Assert.NotSame(ui, GameObject.FindObjectOfType<UIManager>());
		Do("tap quitGame");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void SwitchCamMovesBetweenInsideAndOutsideViews()
	{
		Open(1);
		Do("tap switchCam");
		Assert.Equal(ui.externalCamPos.transform, ui.mainCam.transform.parent);
		Assert.False(ui.driverView.activeSelf);
		Do("tap switchCam");
		Assert.Equal(ui.internalCamPos.transform, ui.mainCam.transform.parent);
		Assert.True(ui.driverView.activeSelf);
	}

	[Fact]
	public void ObstacleStopsTheExcavatorsBody()
	{
		Open(1);
		excav.rigidbody.velocity = new Vector3(0, 0, 5);
		// At z 22.5 the front box spans z 24.75 to 25.25 and overlaps the obstacle, which spans z
		// 24.5 to 25.5, so the body's velocity of 5 is zeroed.
		Do("move Player 0 1 22.5");
		Assert.Equal(Vector3.zero.ToString(), excav.rigidbody.velocity.ToString());
	}

	[Fact]
	public void TestLevelRestartsLevel5AndLoadsTheMenu()
	{
		// Level 5 is the one to which Level.Load adds a testLevel component.
		Open(5);
		Do("tap restartLevel");
		Assert.Equal(5, Application.loadedLevel);
		Assert.NotSame(ui, GameObject.FindObjectOfType<UIManager>());
		Do("tap loadMainMenu");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void SoundButtonsSwitchTheEngineAndDeerhunterOpensTheStore()
	{
		Open(1);
		Do("tap startSound");
		Assert.True(excav.audioSrc[1].enabled);
		Do("tap stopSound", "tap deerhunter");
		Assert.False(excav.audioSrc[1].enabled);
		// The store request from deerhunter ends right after the id key, so the check includes the
		// line end.
		Assert.Contains("open market://details?id=\n", log.ToString());
	}
}
