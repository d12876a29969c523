/*
 * Builds a playable level from code: a flat terrain that TerrainDeformer can dent, an excavator
 * whose arm is a chain of MouseLook-driven joints ending in a bucket, a pipe, three cubes with a
 * finish trigger, an obstacle, and a UIManager wired to the objects built here. Load creates
 * objects in order, so each parent exists before its children. UIManager's fields are filled last,
 * once the player and the camera anchors exist. Make, Hidden, Box, Text and Joint are small
 * builders that Load chains, and the objects Hidden builds start inactive.
 */
using UnityEngine;

// Lays out level n in code, as its scene would: blank objects where the game has art.
public static class Level
{
	public static void Load(int n)
	{
		if (n == 0)
			return; // the menu, whose scripts are not in this code

		// Placed at x -50 and z -50 with a size of 100 across, the terrain spans -50 to 50 on both
		// axes, centred on the origin where the player starts.
		GameObject terrain = Make("Terrain", "Terrain", x: -50, z: -50);
		TerrainData data = terrain.AddComponent<Terrain>().terrainData;
		// 65 samples give 64 cells over 100 units, so TerrainDeformer.Damage works at 0.64 cells
		// per unit; a crater of size 5 gets a radius of 1.6 cells.
		data.heightmapResolution = 65;
		data.size = new Vector3(100, 2, 100);
		float[,] heights = new float[65, 65];
		// Walks all 4225 cells by a flat index: i / 65 is the row and i % 65 the column, so i = 66
		// sets [1, 1]. A height of 0.5 times size.y 2 puts the surface at y 1.
		for (int i = 0; i < heights.Length; i++)
			heights[i / 65, i % 65] = 0.5f;
		data.SetHeights(0, 0, heights);
		terrain.AddComponent<TerrainDeformer>();
		Box(terrain, 200, 2, 200); // its top, y 1, is the ground

		GameObject player = Make("Player", "Player", y: 1);
		excavatorControlManager excav = player.AddComponent<excavatorControlManager>();
		player.AddComponent<Rigidbody>();
		player.AddComponent<AudioSource>();
		// The tests read this engine state as audioSrc[1] and expect it off until the machine
		// drives or startSound is tapped.
		player.AddComponent<AudioSource>().enabled = false; // the engine sound
		excav.wheel = Make("tracks", parent: player);
		excav.wheel.AddComponent<Renderer>();
		excav.rotatePoint = Make("rotatePoint", parent: player, y: 1);
		excav.topSection = Make("upperPart", parent: player, y: 1);
		// Each joint is a child of the one before, so turning one swings everything after it down
		// to the bucket. Joint3 starts at rotationY 30, which MouseLook applies as a local x angle
		// of -30.
		excav.Joint1 = Joint("Joint1", "Untagged", excav.topSection, 1, 1, 0);
		excav.Joint2 = Joint("Joint2", "joint2", excav.Joint1.gameObject, 0, 3, 0);
		excav.Joint3 = Joint("Joint3", "joint3", excav.Joint2.gameObject, 0, 2, 30);
		GameObject bucket = Make("bucket", parent: excav.Joint3.gameObject, z: 1);
		jawCollisionTrigger jaw = bucket.AddComponent<jawCollisionTrigger>();
		jaw.dustParticle = Hidden("dust");
		jaw.spawnParticle = true;
		jaw.canSensePipe = true;
		bucket.AddComponent<Rigidbody>();
		Box(bucket, 0.5f, 0.5f, 0.5f);
		// Box returns the lip's collider, so .gameObject gets back to the lip, and pipeAttachJaw
		// goes on the lip rather than on the bucket.
		Box(Make("lip", parent: bucket, z: 0.3f), 0.5f, 0.2f, 0.2f).gameObject.AddComponent<pipeAttachJaw>();
		excav.sandQuad = Hidden("sand", bucket);
		excav.sandQuad2 = Hidden("sand2", bucket);
		excav.fallingSandParticle = Hidden("fallingSand");
		// The front box reaches from z 2.25 to 2.75 ahead of the player, so it is the part that
		// meets the obstacle first.
		GameObject front = Make("front", parent: player, y: 1, z: 2.5f);
		Box(front, 2, 1, 0.5f);
		front.AddComponent<collisionCheck>().parent = player;

		GameObject internalCamPos = Make("internalCamPos", "internalCamPos", excav.topSection, y: 1.5f, z: 0.5f);
		GameObject externalCamPos = Make("externalCamPos", "externalCamPos", player, y: 6, z: -10);
		Make("mainCam", "mainCam", y: 10, z: -15).AddComponent<Camera>();

		// The pipe's box is 0.5 high and centred at y 1.25, so its base rests on the ground at y
		// 1.
		GameObject pipe = Make("Pipe", "Pipe", x: 7.5f, y: 1.25f);
		pipe.AddComponent<Rigidbody>();
		Box(pipe, 1, 0.5f, 1);
		for (int i = 1; i <= 3; i++)
		{
			GameObject cube = Make("cube" + i, x: -8, y: 1.5f, z: 2 * i);
			Box(cube, 1, 1, 1);
			cube.AddComponent<Rigidbody>();
			if (n == 1)
				cube.AddComponent<cubeSensor>();
			else
				cube.AddComponent<cubeSensorLvL2>().type1 = true;
		}
		// The finish trigger covers x -10 to -6 and z 13 to 17, clear of the cubes' start at z 2,
		// 4 and 6.
		Box(Make("Finish", "Finish", x: -8, y: 1.5f, z: 15), 4, 1, 4).isTrigger = true;
		Box(Make("obstacle", "obstacle", y: 2, z: 25), 4, 2, 1);

		// Level 1's UI object is tagged MainCamera; every other level's is tagged 2dCam.
		GameObject ui = Make("UI", n == 1 ? "MainCamera" : "2dCam");
		UIManager m = ui.AddComponent<UIManager>();
		if (n == 5)
			ui.AddComponent<testLevel>();
		m.player = player;
		// Sliders rest at x 0.17, the position the tests expect after a lever reset.
		m.JoystickSlider1 = Make("slider1", x: 0.17f);
		m.JoystickSlider2 = Make("slider2", x: 0.17f);
		m.JoystickSlider3 = Make("slider3", x: 0.17f);
		m.leftJoystick = Make("leftJoystick");
		m.rightJoystick = Make("rightJoystick");
		m.leftJoystickJoint = Make("leftJoystickModel").transform;
		m.leftJoystickGUI = Make("leftJoystickGUI").AddComponent<tk2dSprite>();
		m.sliderGUI = new[] { Make("slider1GUI").AddComponent<tk2dSprite>(), Make("slider2GUI").AddComponent<tk2dSprite>(), Make("slider3GUI").AddComponent<tk2dSprite>() };
		m.clampValues = new float[4];
		m.levelJoint1 = Make("lever1", "lever1").transform;
		m.levelJoint2 = Make("lever2", "lever2").transform;
		m.levelJoint3 = Make("lever3", "lever3").transform;
		m.externalCamPos = externalCamPos;
		m.internalCamPos = internalCamPos;
		m.driverView = Make("driverView");
		m.objectiveScene = Make("objective");
		m.joystickCam = Make("controls");
		m.pauseMenuGameObject = Hidden("pause");
		m.rateMenuGameObject = Hidden("rate");
		m.gameOverScreen = Hidden("gameOver");
		m.gameLostScreen = Hidden("lost");
		m.minuteInt = 2;
		m.gameTimer = 60;
		m.minuteText = Text("minutes", "02");
		m.secondsText = Text("seconds", "00");
		m.cubeCountTextMesh = Text("cubes", "0");
		m.taskFinishedCountText = Text("tasks", "");
		m.moneyAvailable = Text("money", "");
		m.sandLevelBar = Make("sandBar").AddComponent<tk2dClippedSprite>();
		// A zero-width clip rect shows an empty sand bar; in the tests, each sand update widens it
		// by 0.2.
		m.sandLevelBar.ClipRect = new Rect(0, 0, 0, 1);
		m.sand = new[] { Hidden("sandPile1"), Hidden("sandPile2"), Hidden("sandPile3"), Hidden("sandPile4") };
		m.wheelsLocked = true;
		m.wheelsLockedSprite = Make("wheelLock").AddComponent<tk2dSprite>();
	}

	static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		g.tag = tag;
		// The parent is set before localPosition, so x, y and z are relative to the parent; with
		// no parent they are world coordinates.
		g.transform.parent = parent == null ? null : parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static GameObject Hidden(string name, GameObject parent = null)
	{
		GameObject g = Make(name, parent: parent);
		// GameObject.Find does not return inactive objects, so these cannot be found by name until
		// something activates them.
		g.SetActive(false);
		return g;
	}

	static Collider Box(GameObject g, float x, float y, float z)
	{
		// Returns the collider so callers can set isTrigger on it or reach its gameObject.
		Collider c = g.AddComponent<Collider>();
		c.size = new Vector3(x, y, z);
		return c;
	}

	static tk2dTextMesh Text(string name, string text)
	{
		tk2dTextMesh t = Make(name).AddComponent<tk2dTextMesh>();
		t.text = text;
		return t;
	}

	static Transform Joint(string name, string tag, GameObject parent, float y, float z, float rotationY)
	{
		GameObject g = Make(name, tag, parent, y: y, z: z);
		// MouseLook turns rotationY into the joint's local pitch every frame, so this value is the
		// joint's starting angle.
		g.AddComponent<MouseLook>().rotationY = rotationY;
		return g.transform;
	}
}
