using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: every test runs in one sequence.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scene and drives it through the host side, as a player would.</summary>
static class Play
{
	// Screen points of the HUD as the example lays it out on 1280 x 720.
	public static readonly Vector2 Throttle = new Vector2(1172, 216), ForkStick = new Vector2(1172, 504), Wheel = new Vector2(208, 252),
		CamLeft = new Vector2(537, 648), CamRight = new Vector2(742, 648), Brake = new Vector2(922, 86), Options = new Vector2(1240, 680),
		Music = new Vector2(640, 468), Sfx = new Vector2(640, 360), Close = new Vector2(640, 252);

	/// <summary>Starts from nothing saved.</summary>
	public static void fresh()
	{
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "forklift-tests-playerprefs.txt");
		PlayerPrefs.DeleteAll();
	}

	/// <summary>Loads the scene on what is saved and runs its first frame.</summary>
	public static void start(bool sandbox = false)
	{
		Persistent.isSandboxGame = sandbox;
		GlobalGameObject.lastInterstionAt = -100;
		Random.seed = 7;
		Host.LoadScene(ForkliftScene.build);
		run(1);
	}

	public static void run(int frames)
	{
		Host.Frames(frames);
		Assert.Empty(Host.errors);
	}
	public static void seconds(float s) { run((int)(s * 60)); }

	public static void touch(TouchPhase phase, Vector2 at, int finger = 0) { Host.Touch(finger, phase, at.x, at.y); }
	public static void tap(Vector2 at)
	{
		touch(TouchPhase.Began, at);
		touch(TouchPhase.Ended, at);
		run(1);
	}

	public static GameObject find(string name) { return GameObject.Find(name); }
	public static string text(string name) { return find(name).GetComponent<TextMesh>().text; }
	public static string guiText(string name) { return find(name).GetComponent<GUIText>().text; }
	public static Pallet[] pallets() { return Object.FindObjectsOfType<Pallet>(); }
	public static Pallet pallet(string id) { return System.Array.Find(pallets(), p => p.getID() == id); }

	public static List<GameMessage> messages(string text)
	{
		return new List<GameMessage>(System.Array.FindAll(Object.FindObjectsOfType<GameMessage>(), m => m.Text.text == text));
	}

	/// <summary>Pushes the pallet into the wall and back out again: two hard hits.</summary>
	public static void hitWallTwice(Pallet p)
	{
		p.transform.position = new Vector3(0, 0, 17);
		p.rigidbody.velocity = new Vector3(0, 0, 6);
		seconds(1);
		p.rigidbody.velocity = new Vector3(0, 0, -6);
		seconds(1);
	}

	/// <summary>Moves the pallet into its exit and runs a frame.</summary>
	public static void deliver(Pallet p)
	{
		p.transform.position = p.getWantedExit().transform.position;
		run(2);
	}
}
