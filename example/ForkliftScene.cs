/*
 * Builds the whole warehouse scene in code. First it fills a deactivated "Prefabs" holder with
 * template objects: analytics, a speech bubble, nine pallets, a message, the delivered and options
 * panels, and a particle effect. Then it builds the lit floor, wall, five pallet places, exit,
 * forklift, two cameras and the HUD controls. Last it adds the GameController, whose Game and
 * InputHandler are handed references to nearly everything built before. The helper methods each
 * create one GameObject and set the fields its components need. Each reference must exist before
 * it is assigned, so the GameController comes last.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the warehouse scene in code, as the scene file would, with every field that the game's
/// classes read set as the inspector would. Host.LoadScene(ForkliftScene.build) loads it.
/// </summary>
public static class ForkliftScene
{
	// The GUI camera sits far from the warehouse, looking along +z.
	public static readonly Vector3 GUI = new Vector3(0, 1000, 0);

	/// <summary>
	/// Parent is set before localPosition, so the position is relative to the parent. With a null
	/// parent it is a world position.
	/// </summary>
	static GameObject make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = localPosition;
		return g;
	}
	/// <summary>
	/// Used for both BoxCollider and WheelCollider. Trigger colliders (pallet places, exit) report
	/// overlaps rather than blocking movement.
	/// </summary>
	static T box<T>(GameObject g, Vector3 size, Vector3 center, bool trigger) where T : Collider, new()
	{
		T c = g.AddComponent<T>();
		c.size = size; c.center = center; c.isTrigger = trigger;
		return c;
	}
	/// <summary>
	/// The MeshRenderer is added so the TextMesh is drawn.
	/// </summary>
	static TextMesh text(string name, Transform parent, Vector3 localPosition)
	{
		GameObject g = make(name, parent, localPosition);
		g.AddComponent<MeshRenderer>();
		return g.AddComponent<TextMesh>();
	}
	/// <summary>
	/// GUIText is placed by its transform's x and y as screen fractions from 0 to 1, so (.5, .05)
	/// is bottom centre.
	/// </summary>
	static GUIText label(string name, Transform parent, float x, float y, string content)
	{
		GUIText t = make(name, parent, new Vector3(x, y, 0)).AddComponent<GUIText>();
		t.text = content;
		return t;
	}
	/// <summary>
	/// A GUITexture's size is its transform scale times the screen plus pixelInset. A zero scale
	/// with an inset gives a fixed pixel size; an empty inset with a nonzero scale gives a screen
	/// fraction.
	/// </summary>
	static GUITexture button(string name, Transform parent, float x, float y, Rect inset, Vector3 scale)
	{
		GameObject g = make(name, parent, new Vector3(x, y, 0));
		g.transform.localScale = scale;
		GUITexture t = g.AddComponent<GUITexture>();
		t.pixelInset = inset;
		return t;
	}
	/// <summary>
	/// The models sit 5 units in front of the GUI camera at GUI, offset by y. The knob is 0.3 left
	/// of its parent and has a solid 0.4-unit box collider and a renderer. The Joystick3D object
	/// itself is created unparented at the origin.
	/// </summary>
	static Joystick3D joystick(string name, Camera guiCamera, float y)
	{
		Joystick3D stick = new GameObject(name).AddComponent<Joystick3D>();
		stick.GUICamera = guiCamera;
		stick.JoystickModelParent = make(name + "Parent", null, GUI + new Vector3(0, y, 5)).transform;
		GameObject knob = make(name + "Knob", stick.JoystickModelParent, new Vector3(-.3f, 0, 0));
		box<BoxCollider>(knob, Vector3.one * .4f, Vector3.zero, false);
		knob.AddComponent<MeshRenderer>();
		stick.JoystickModel = knob.transform;
		return stick;
	}

	public static void build()
	{
		// One font is shared by DeliveredPanel's shadowFont and the help text's shadow.
		Font font = new Font();
		GameObject prefabs = new GameObject("Prefabs");
		// Everything parented under this inactive holder stays inactive, so the templates never
		// run in place.
		prefabs.SetActive(false);
		Transform p = prefabs.transform;

		// GoogleAnalytics.Awake only runs on an active object, so this template does not set
		// GoogleAnalytics.Instance itself. It is handed to GlobalGameObject as AnalyticsPrefab
		// below.
		GameObject analytics = make("Analytics", p, Vector3.zero);
		analytics.AddComponent<GoogleAnalytics>();

		GameObject bubble = make("SpeechBubble", p, Vector3.zero);
		// The 1.5 scale also enlarges the BubbleText child.
		bubble.transform.localScale = Vector3.one * 1.5f;
		bubble.AddComponent<SpeechBubble>().textMesh = text("BubbleText", bubble.transform, Vector3.zero);

		List<GameObject> pallets = new List<GameObject>();
		// Nine pallet templates. Their personality is i % 4, so it cycles through the four values:
		// Pallet5 gets 5 % 4 = 1, polite. The first value is used three times (i = 0, 4, 8) and
		// the others twice each.
		for (int i = 0; i < 9; i++)
		{
			GameObject pallet = make("Pallet" + i, p, Vector3.zero);
			// The 0.3-high box is centred 0.15 up, so its bottom sits at the pallet's origin.
			box<BoxCollider>(pallet, new Vector3(1.2f, .3f, 1.2f), new Vector3(0, .15f, 0), false);
			// The Rigidbody lets the pallet be pushed and receive the collision messages that
			// Pallet.OnCollisionEnter handles.
			pallet.AddComponent<Rigidbody>();
			pallet.AddComponent<MeshRenderer>();
			Pallet component = pallet.AddComponent<Pallet>();
			component.personality = (Pallet.PersonalityType)(i % 4);
			// Every pallet shares one bubble template. Pallet.say clones it 1.5 units above the
			// pallet.
			component.speechBubblePrefab = bubble;
			pallets.Add(pallet);
		}

		GameObject message = make("GameMessage", p, Vector3.zero);
		message.AddComponent<MeshRenderer>();
		// The TextMesh is added to the same object as the MeshRenderer, so the message text is
		// drawn.
		message.AddComponent<GameMessage>().Text = message.AddComponent<TextMesh>();

		GameObject delivered = make("DeliveredPanel", p, Vector3.zero);
		DeliveredPanel panel = delivered.AddComponent<DeliveredPanel>();
		panel.shadowFont = font;
		// With scale zero, the inset (-64, -64, 128, 128) gives a 128-pixel square centred on (.3,
		// .6).
		button("pallet", delivered.transform, .3f, .6f, new Rect(-64, -64, 128, 128), Vector3.zero);
		label("title", delivered.transform, .5f, .78f, "Pallet delivered!");
		// With an empty inset, the .6 scale covers 60% of the screen's width and height around the
		// centre.
		button("bg", delivered.transform, .5f, .5f, new Rect(), new Vector3(.6f, .6f, 1));
		// The texts holder and the panel are both at the origin, so each label's local position is
		// also its screen position. Captions at x .4 face their values at x .6, row by row from .6
		// down to .3.
		Transform texts = make("texts", delivered.transform, Vector3.zero).transform;
		label("lblBase", texts, .4f, .6f, "Base pay");
		label("lblTimeBonus", texts, .4f, .5f, "Time bonus");
		label("lblDamages", texts, .4f, .4f, "Damages");
		label("lblTotal", texts, .4f, .3f, "Total");
		// The value labels start empty. Program.show prints a GUIText's text only once it is
		// non-empty.
		panel.basePay = label("basePay", texts, .6f, .6f, "");
		panel.timeBonus = label("timeBonus", texts, .6f, .5f, "");
		panel.damages = label("damages", texts, .6f, .4f, "");
		panel.total = label("total", texts, .6f, .3f, "");

		GameObject options = make("OptionsPanel", p, Vector3.zero);
		OptionsPanel optionsPanel = options.AddComponent<OptionsPanel>();
		// Each button covers 30% by 10% of the screen. Stacked at .65, .5 and .35, which is .15
		// apart, they leave .05 of the height between them.
		Vector3 buttonScale = new Vector3(.3f, .1f, 1);
		optionsPanel.musicBtn = button("MusicButton", options.transform, .5f, .65f, new Rect(), buttonScale);
		optionsPanel.sfxBtn = button("SfxButton", options.transform, .5f, .5f, new Rect(), buttonScale);
		optionsPanel.closeBtn = button("CloseButton", options.transform, .5f, .35f, new Rect(), buttonScale);

		GameObject destroyedFx = make("PalletDestroyedFx", p, Vector3.zero);
		ParticleSystem particles = destroyedFx.AddComponent<ParticleSystem>();
		// A single one-second burst, not a loop.
		particles.loop = false;
		particles.duration = 1;
		destroyedFx.AddComponent<AutoDestroyingParticleFx>();

		// The global object
		GameObject global = new GameObject("GlobalGameObject");
		global.tag = "GlobalGameObject";
		// backgroundMusic is an AudioSource on this same object; Program.show reports any playing
		// source with its volume.
		GlobalGameObject globalGameObject = global.AddComponent<GlobalGameObject>();
		globalGameObject.backgroundMusic = global.AddComponent<AudioSource>();
		globalGameObject.AnalyticsPrefab = analytics;

		// The warehouse: a floor lit on its east half, a wall and the pallet places
		GameObject floor = make("Floor", null, new Vector3(0, -.5f, 0));
		floor.transform.localScale = new Vector3(60, 1, 60);
		floor.AddComponent<MeshCollider>();
		// lightmapIndex 0 selects entry 0 of LightmapSettings.lightmaps, which is set just below.
		// Pixel 0 of the 2x1 map is dark grey and pixel 1 is white.
		floor.AddComponent<MeshRenderer>().lightmapIndex = 0;
		Texture2D lightmap = new Texture2D(2, 1);
		lightmap.SetPixel(0, 0, new Color(.1f, .1f, .1f));
		lightmap.SetPixel(1, 0, new Color(1, 1, 1));
		LightmapSettings.lightmaps = new LightmapData[] { new LightmapData { lightmapFar = lightmap } };

		GameObject wall = make("Wall", null, new Vector3(0, 1, 20));
		wall.transform.localScale = new Vector3(40, 2, .5f);
		wall.AddComponent<BoxCollider>();
		wall.AddComponent<MeshRenderer>();

		string[] names = { "PalletPosA", "PalletPosB", "PalletPosC", "PalletPosD", "PalletPosE" };
		// Names, places and difficulties match by index. PalletPosA at (0, 0, -5) has difficulty
		// -1, and PalletPos.getSerializedID gives it "pos_0_0_-5".
		Vector3[] places = { new Vector3(0, 0, -5), new Vector3(-12, 0, 8), new Vector3(12, 0, -8), new Vector3(-12, 0, -12), new Vector3(10, 0, 12) };
		int[] difficulties = { -1, 0, 1, 2, 5 };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject place = make(names[i], null, places[i]);
			place.tag = "pallet_pos";
			// The trigger box is 0.5 high and centred 0.25 up, so it rests on the ground. A pallet
			// entering it finds the PalletPos and broadcasts in Pallet.OnTriggerEnter.
			box<BoxCollider>(place, new Vector3(2, .5f, 2), new Vector3(0, .25f, 0), true);
			place.AddComponent<MeshRenderer>();
			place.AddComponent<PalletPos>().difficulty = difficulties[i];
		}

		// The exit is at z 30, beyond the wall at z 20. It has a trigger box like the places' but
		// no PalletPos.
		GameObject exit = make("PalletExit", null, new Vector3(0, 0, 30));
		box<BoxCollider>(exit, new Vector3(2, 1, 2), new Vector3(0, .5f, 0), true);
		exit.AddComponent<MeshRenderer>();

		// The ramp is grouped under SandboxObjects, which is handed to Game below.
		GameObject sandbox = new GameObject("SandboxObjects");
		GameObject ramp = make("Ramp", sandbox.transform, new Vector3(6, .25f, 4));
		ramp.AddComponent<BoxCollider>();
		ramp.AddComponent<MeshRenderer>();

		// The forklift
		GameObject forklift = new GameObject("Forklift");
		forklift.AddComponent<Rigidbody>();
		Animation steering = forklift.AddComponent<Animation>();
		// The Animation gets one hand-made state, named steering.
		steering.states.Add(new AnimationState { name = "steering" });
		ForkliftComponent truck = forklift.AddComponent<ForkliftComponent>();
		truck.engineAudio = forklift.AddComponent<AudioSource>();
		truck.collisionAudio = forklift.AddComponent<AudioSource>();
		// ShadowProjector and ResetPos are new unparented objects at the world origin.
		truck.ShadowProjector = new GameObject("ShadowProjector").transform;
		truck.ResetPos = new GameObject("ResetPos").transform;
		// Program.show prints this Skidmarks' count.
		truck.skidmarks = new GameObject("Skidmarks").AddComponent<Skidmarks>();
		WheelCollider[] wheels = new WheelCollider[4];
		string[] wheelNames = { "WheelFL", "WheelFR", "WheelRL", "WheelRR" };
		for (int i = 0; i < 4; i++)
		{
			// Even i goes left (x -.6) and odd i goes right (x .6); i below 2 goes front (z .8),
			// the rest rear. WheelRR, i = 3, lands at (.6, .3, -.8).
			Vector3 at = new Vector3(i % 2 == 0 ? -.6f : .6f, .3f, i < 2 ? .8f : -.8f);
			GameObject wheel = make(wheelNames[i], forklift.transform, at);
			wheel.tag = "wheel_collider";
			// Program.show prints each WheelCollider's motor, brake and steer values, and the slip
			// command finds a wheel by name such as WheelFL.
			wheels[i] = box<WheelCollider>(wheel, new Vector3(.3f, .6f, .6f), Vector3.zero, false);
			// The visible model is a separate child at the same spot, tied to its collider through
			// WheelAlightment.
			GameObject model = make(wheelNames[i] + "Model", forklift.transform, at);
			model.AddComponent<MeshRenderer>();
			model.AddComponent<WheelAlightment>().CorrespondingCollider = wheels[i];
		}
		// Indices 0 and 1 are the front wheels, so the front pair steers.
		truck.SteerLeftWheel = wheels[0];
		truck.SteerRightWheel = wheels[1];
		truck.NonSteerLeftWheel = wheels[2];
		truck.NonSteerRightWheel = wheels[3];

		// Persistent.saveForklift looks this child up by the name "fork" and saves its local y and
		// z, so the name must stay.
		GameObject forkObject = make("fork", forklift.transform, new Vector3(0, .1f, 1.5f));
		box<BoxCollider>(forkObject, new Vector3(1, .1f, 1), Vector3.zero, false);
		forkObject.AddComponent<AudioSource>();
		ForkComponent fork = forkObject.AddComponent<ForkComponent>();
		// minUpPosition .1 equals the fork's starting local height.
		fork.minUpPosition = .1f;
		fork.forkIndicator = make("ForkIndicator", forkObject.transform, new Vector3(0, .05f, 0));
		fork.forkIndicator.AddComponent<MeshRenderer>();
		// UVAnimator scrolls the indicator's texture, and Program.show prints the offset once it
		// is non-zero.
		fork.forkIndicator.AddComponent<UVAnimator>();
		fork.aimPoint = make("AimPoint", forkObject.transform, new Vector3(0, 0, .2f)).transform;
		truck.fork = fork;

		LightmapLightApproximator approximator = forklift.AddComponent<LightmapLightApproximator>();
		// The order of the list matters: index 1 is the roof light dimmed to .8 below.
		approximator.lights = new List<Light>();
		approximator.lights.Add(make("HeadLight", forklift.transform, new Vector3(0, 1.5f, 1)).AddComponent<Light>());
		approximator.lights.Add(make("RoofLight", forklift.transform, new Vector3(0, 2, 0)).AddComponent<Light>());
		approximator.lights[1].intensity = .8f;
		approximator.rayCasterTransforms = new List<Transform>();
		// Two probe points, 2.5 ahead of and 1.5 behind the forklift's origin.
		approximator.rayCasterTransforms.Add(make("LightProbeFront", forklift.transform, new Vector3(0, 1, 2.5f)).transform);
		approximator.rayCasterTransforms.Add(make("LightProbeBack", forklift.transform, new Vector3(0, 1, -1.5f)).transform);

		// As a child of the forklift, the arrow rides 3 units above it.
		Transform arrow = make("WantedPalletArrow", forklift.transform, new Vector3(0, 3, 0)).transform;
		arrow.gameObject.AddComponent<MeshRenderer>();

		// Cameras
		GameObject pivot = new GameObject("CameraPivot");
		// The pivot copies only the forklift's position, so its rotation changes only through
		// SimpleFollower.rotate.
		pivot.AddComponent<SimpleFollower>().target = forklift.transform;
		// The camera starts at (0, 4, -7), where CameraPoint is while the pivot is at the origin,
		// so there is no initial ease.
		GameObject mainCamera = make("Main Camera", null, new Vector3(0, 4, -7));
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		SmoothCameraAdvanced smooth = mainCamera.AddComponent<SmoothCameraAdvanced>();
		smooth.target = forklift.transform;
		// CameraPoint hangs off the pivot, so turning the pivot swings it around the forklift.
		// SmoothCameraAdvanced eases the camera toward that point.
		smooth.cameraPoint = make("CameraPoint", pivot.transform, new Vector3(0, 4, -7)).transform;

		GameObject guiCameraObject = make("GUICamera", null, GUI);
		Camera guiCamera = guiCameraObject.AddComponent<Camera>();
		// The HUD models are placed within a unit or so of this camera's axis, 5 units ahead.
		guiCamera.orthographicSize = 1;

		// The HUD
		Joystick3D throttle = joystick("Throttle", guiCamera, -.4f);
		Joystick3D forkStick = joystick("ForkStick", guiCamera, .4f);
		// ControlWheel measures touch angles around this object's screen point through GUICamera.
		// It only grabs touches that begin on the left half of the screen.
		GameObject wheelObject = make("SteeringWheel", null, GUI + new Vector3(-1.2f, -.3f, 5));
		ControlWheel controlWheel = wheelObject.AddComponent<ControlWheel>();
		controlWheel.GUICamera = guiCamera;
		controlWheel.WheelModel = make("SteeringWheelModel", wheelObject.transform, Vector3.zero).transform;
		controlWheel.WheelModel.gameObject.AddComponent<MeshRenderer>();

		// The inset (-32, -32, 64, 64) centres a 64-pixel square on each point.
		GUITexture camLeft = button("CamLeftButton", null, .42f, .9f, new Rect(-32, -32, 64, 64), Vector3.one);
		camLeft.gameObject.AddComponent<DPIGUITexture>().size = .08f;
		GUITexture camRight = button("CamRightButton", null, .58f, .9f, new Rect(-32, -32, 64, 64), Vector3.one);
		camRight.gameObject.AddComponent<DPIGUITexture>().size = .08f;
		// An inset starting at (0, 0) puts the point at the texture's lower-left corner, unlike
		// the centred camera buttons.
		GUITexture brake = button("BrakeButton", null, .72f, .12f, new Rect(0, 0, 128, 128), Vector3.zero);
		ScreenGUITexture brakeLayout = brake.gameObject.AddComponent<ScreenGUITexture>();
		brakeLayout.widthPercent = .1f;
		brakeLayout.heightPercent = .15f;
		// The button is placed at the top-right corner of the screen, (1, 1).
		GUITexture optionsButton = button("OptionsButton", null, 1, 1, new Rect(0, 0, 64, 64), Vector3.zero);
		ScreenGUITexture optionsLayout = optionsButton.gameObject.AddComponent<ScreenGUITexture>();
		optionsLayout.textureAlign = ScreenGUITexture.align.topRight;
		optionsLayout.widthPercent = .08f;
		optionsLayout.heightPercent = .12f;
		GUIText help = label("HelpText", null, .5f, .05f, "Bring the lit pallet to its exit");
		help.gameObject.AddComponent<TextWithShadow>().shadowFont = font;

		PointsPanel points = make("PointsPanel", null, GUI + new Vector3(0, .8f, 5)).AddComponent<PointsPanel>();
		// textA and textB share a position, and textC sits 0.15 below them.
		points.textA = text("PalletsText", points.transform, Vector3.zero);
		points.textB = text("PalletsGoalText", points.transform, Vector3.zero);
		points.textC = text("PointsText", points.transform, new Vector3(0, -.15f, 0));

		// The game controller
		GameObject controller = new GameObject("GameController");
		controller.tag = "GameController";
		Game game = controller.AddComponent<Game>();
		game.SandboxObjects = sandbox;
		game.palletDestroyedPrefab = destroyedFx;
		game.forklift = forklift;
		game.palletExit = exit;
		game.PalletPrefabs = pallets;
		game.wantedPalletDirectionIndicator = arrow;
		game.messageTextPrefab = message;
		game.deliveredPanelPrefab = delivered;
		game.optionsPanelPrefab = options;
		game.pointsPanel = points;
		// InputHandler gets the forklift, fork, camera pivot, HUD controls, game and buttons.
		InputHandler input = controller.AddComponent<InputHandler>();
		input.forklift = truck;
		input.fork = fork;
		// The follower is fetched from the pivot here because the reference made at construction
		// was not kept.
		input.camFollower = pivot.GetComponent<SimpleFollower>();
		input.throttleJoystick = throttle;
		input.forkJoystick = forkStick;
		input.controlWheel = controlWheel;
		// The same ControlWheel fills both controlWheel and steeringWheel.
		input.steeringWheel = controlWheel;
		input.gameController = game;
		input.camLeftBtn = camLeft;
		input.camRightBtn = camRight;
		input.brakeBtn = brake;
		input.optionsBtn = optionsButton;
	}
}
