/*
 * Runs the game from standard input. Main sets the sandbox flag, loads the scene, then reads one
 * command per line, splits it on spaces and tabs, and passes the words to run until input ends or
 * Host.quit is set. Unknown commands and unreadable arguments print a message and the loop goes
 * on. find resolves pallet IDs before object names. show prints a line for each object that
 * displays something.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host's part: loads the scene and steps 60 frames a second on commands read from standard
/// input, one a line. "sandbox" as the argument starts a sandbox game.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// The flag is set before the scene is loaded.
		Persistent.isSandboxGame = args.Length > 0 && args[0] == "sandbox";
		Host.LoadScene(ForkliftScene.build);
		string line;
		// Reading stops at end of input or once Host.quit is set.
		while (!Host.quit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				// Blank lines split into no words and are skipped without a message.
				if (words.Length > 0 && !run(words)) Console.WriteLine("unknown command: " + line);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is NullReferenceException)
			{
				Console.WriteLine("cannot read: " + line);
			}
		}
		// When input runs out first, the app is quit once here.
		if (!Host.quit) Application.Quit();
		return 0;
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same in every locale.
	/// </summary>
	static float number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }
	/// <summary>
	/// Reads three numbers from consecutive words. In "move P0 1 0 2" the vector starts at index 2.
	/// </summary>
	static Vector3 vector(string[] words, int at) { return new Vector3(number(words[at]), number(words[at + 1]), number(words[at + 2])); }

	// An object's name, or a pallet's ID such as P0.
	static GameObject find(string name)
	{
		// Pallet IDs are checked first, so an ID wins over an object of the same name.
		// GameObject.Find returns null when nothing matches.
		foreach (Pallet pallet in UnityEngine.Object.FindObjectsOfType<Pallet>())
			if (pallet.getID() == name) return pallet.gameObject;
		return GameObject.Find(name);
	}

	static bool run(string[] words)
	{
		switch (words[0])
		{
			case "frames": Host.Frames(int.Parse(words[1])); return true;
			case "touch":
				Host.Touch(int.Parse(words[1]), (TouchPhase)Enum.Parse(typeof(TouchPhase), words[2], true), number(words[3]), number(words[4]));
				return true;
			case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); return true;
			case "move":
				Transform t = find(words[1]).transform;
				t.position = vector(words, 2);
				// A rotation needs eight words, such as "move P0 0 1 0 0 90 0": the Euler angles
				// are words 5 to 7.
				if (words.Length >= 8) t.rotation = Quaternion.Euler(vector(words, 5));
				return true;
			case "push": find(words[1]).rigidbody.velocity = vector(words, 2); return true;
			case "slip":
				WheelCollider wheel = find(words[1]).GetComponent<WheelCollider>();
				// Fakes a ground hit at the wheel's own position with an upward normal and the
				// given slips.
				wheel.groundHit = new WheelHit { point = wheel.transform.position, normal = Vector3.up, sidewaysSlip = number(words[2]), forwardSlip = number(words[3]) };
				return true;
			case "show": show(); return true;
			case "quit": Application.Quit(); return true;
		}
		return false;
	}

	// An angle that rounds to 0 or 360 reads as 0.
	static float angle(float a) { return a < .05f || a >= 359.95f ? 0 : a; }

	// A line for each active object that shows something.
	static void show()
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			GameObject g = t.gameObject;
			string s = "";
			TextMesh mesh = g.GetComponent<TextMesh>();
			GUIText guiText = g.GetComponent<GUIText>();
			WheelCollider wheel = g.GetComponent<WheelCollider>();
			Light light = g.GetComponent<Light>();
			Pallet pallet = g.GetComponent<Pallet>();
			Renderer renderer = g.GetComponent<Renderer>();
			Skidmarks skidmarks = g.GetComponent<Skidmarks>();
			Camera camera = g.GetComponent<Camera>();
			// Newlines are escaped so each object stays on one line.
			if (mesh != null && mesh.text != "") s += " text=\"" + mesh.text.Replace("\n", "\\n") + "\"";
			if (guiText != null && guiText.text != "") s += " text=\"" + guiText.text + "\"";
			foreach (AudioSource audio in g.GetComponents<AudioSource>())
				if (audio.isPlaying) s += string.Format(" sound volume={0:F2}", audio.volume);
			if (wheel != null) s += string.Format(" motor={0:F1} brake={1:F1} steer={2:F1}", wheel.motorTorque, wheel.brakeTorque, wheel.steerAngle);
			if (light != null) s += string.Format(" light={0:F2}", light.intensity);
			if (pallet != null) s += string.Format(" pallet={0} age={1:F1} damage={2}", pallet.getID(), pallet.age, pallet.damage);
			Vector2 offset = renderer != null ? renderer.material.mainTextureOffset : new Vector2();
			if (offset.x != 0 || offset.y != 0) s += string.Format(" offset=({0:F2}, {1:F2})", offset.x, offset.y);
			if (skidmarks != null) s += " skidmarks=" + skidmarks.count;
			if (camera != null) s += " camera looks=" + t.forward + (camera.enabled ? "" : " off");
			// Angles are snapped near 0 and 360, so 359.97 reads 0 and an upright object prints no
			// rotation.
			Vector3 e = t.rotation.eulerAngles, turn = new Vector3(angle(e.x), angle(e.y), angle(e.z));
			string turned = turn != Vector3.zero ? " rotation=" + turn : "";
			// An object is printed if it has any detail, an enabled renderer, a GUITexture or a
			// ParticleSystem.
			if (s != "" || (renderer != null && renderer.enabled) || g.GetComponent<GUITexture>() != null || g.GetComponent<ParticleSystem>() != null)
				Console.WriteLine(g.name + " " + t.position + turned + s);
		}
	}
}
