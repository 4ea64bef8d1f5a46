/*
 * Drives the forklift scene end to end through the Play helpers. Each test clears the saved
 * preferences with fresh and may then write keys such as points, pallets or pallets_delivered. It
 * then loads the scene with start, which fixes Random.seed at 7 so the pallets it draws repeat
 * from run to run. Time moves only through run and seconds, the latter turning seconds into whole
 * frames at 60 a second, and each run fails the test if the host logged an error. Results are read
 * back from named scene objects, their TextMesh or GUIText strings and PlayerPrefs, so renaming a
 * scene object breaks these checks.
 */
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>One test a job, through the example's scene, then the rules the jobs rest on.</summary>
public class GameTests
{
	/// <summary>
	/// With seed 7 the single pallet P0 lands on PalletPosA, a place of difficulty -1 or lower. Its
	/// exit is another place, marked and shown by PalletExit at the same position. The HUD starts
	/// at zero with a goal of 10 at 1x pay.
	/// </summary>
	[Fact]
	public void aSessionStartsWithAPalletOnAnEasyPlaceAndItsExitLitElsewhere()
	{
		fresh();
		start();
		Pallet p = Assert.Single(pallets());
		Assert.Equal("P0", p.getID());
		Assert.Equal(find("PalletPosA").transform.position, p.transform.position);
		Assert.True(find("PalletPosA").GetComponent<PalletPos>().difficulty <= -1);
		Assert.NotEqual(find("PalletPosA"), p.getWantedExit());
		Assert.Equal(p.getWantedExit().transform.position, find("PalletExit").transform.position);
		Assert.True(find("PalletExit").renderer.enabled);
		Assert.Single(messages("New pallet arrived"));
		Assert.Equal("0", text("PalletsText"));
		Assert.Equal("/10 Pallets 1x", text("PalletsGoalText"));
		Assert.Equal("$0", text("PointsText"));
		Assert.Equal(find("ResetPos").transform.position, find("Forklift").transform.position);
	}

	[Fact]
	public void theWantedPalletInItsExitIsPaidAndANewOneComesLater()
	{
		fresh();
		start();
		Pallet first = pallets()[0];
		first.transform.position = find("PalletPosD").transform.position;   // not its exit: nothing
		run(2);
		Assert.Equal("0", text("PalletsText"));
		// Only a few frames have passed, so this delivery pays $100 base plus a $50 time bonus
		// minus $0 damages.
		deliver(first);
		Assert.Equal("$100", guiText("basePay"));
		Assert.Equal("+ $50", guiText("timeBonus"));
		Assert.Equal("- $0", guiText("damages"));
		Assert.Equal("$150", guiText("total"));
		Assert.Equal("$150", text("PointsText"));
		Assert.Equal("1", text("PalletsText"));
		Assert.Empty(pallets());
		// seconds(2.7f) runs 162 frames and seconds(.2f) 12 more, so the next pallet arrives
		// between 2.7 and 2.9 seconds after the delivery.
		seconds(2.7f);
		Assert.Empty(pallets());
		seconds(.2f);
		Pallet next = Assert.Single(pallets());
		Assert.Equal("P1", next.getID());
		// By the time P1 is out, points and the pallet list are already in PlayerPrefs, with P1's
		// record first.
		Assert.Equal(150, PlayerPrefs.GetInt("points"));
		Assert.StartsWith("P1;", PlayerPrefs.GetString("pallets"));
		deliver(next);
		Assert.Equal("2", text("PalletsText"));
	}

	/// <summary>
	/// Points start at 300 so that the $200 charged for the first break shows as $100.
	/// </summary>
	[Fact]
	public void aPalletHitHardTwiceBreaksOnceAndCostsTwoHundred()
	{
		fresh();
		PlayerPrefs.SetInt("points", 300);
		start();
		Pallet p = pallets()[0];
		p.transform.position = new Vector3(0, 0, 17);
		// Set at z 17 and pushed along +z at 6, the pallet takes a hit within a second: damage
		// reaches 6, but nothing is charged until it breaks.
		p.rigidbody.velocity = new Vector3(0, 0, 6);
		seconds(1);
		Assert.Equal(6, p.damage);
		Assert.Equal("$300", text("PointsText"));
		// The second hard hit, moving back along -z, breaks it within half a second. It gives one
		// message, takes $200 off and leaves a PalletDestroyedFx clone that is gone a second
		// later.
		p.rigidbody.velocity = new Vector3(0, 0, -6);
		seconds(.5f);
		Assert.Single(messages("Pallet destroyed!"));
		Assert.Equal("$100", text("PointsText"));
		Assert.NotNull(find("PalletDestroyedFx(Clone)"));
		seconds(1);
		Assert.Null(find("PalletDestroyedFx(Clone)"));
		// The only pallet was wanted: a new one comes, on any place once no easy one is left.
		Pallet next = Assert.Single(pallets());
		Assert.Equal("P1", next.getID());
		hitWallTwice(next);
		Assert.Equal("$0", text("PointsText"));
	}

	[Fact]
	public void aBrokenWantedPalletPassesTheRoleToTheOldestLeft()
	{
		fresh();
		// Two saved records of 11 semicolon-ended fields each: id, exit name, type, then further
		// fields; P0 is the record marked True.
		PlayerPrefs.SetString("pallets", "P0;pos_-12_0_8;0;True;5;0;5;0;0;0;1;P1;pos_12_0_-8;1;False;-5;0;5;0;0;0;1;");
		start();
		hitWallTwice(pallet("P0"));
		Pallet left = Assert.Single(pallets());
		Assert.Equal("P1", left.getID());
		deliver(left);
		Assert.Equal("1", text("PalletsText"));
	}

	[Fact]
	public void quittingSavesTheSessionAndTheNextStartRestoresIt()
	{
		fresh();
		start();
		deliver(pallets()[0]);
		// Three seconds cover the 2.7 to 2.9 second wait for the next pallet, which is the one
		// saved below.
		seconds(3);
		Pallet p = pallets()[0];
		GameObject forklift = find("Forklift");
		forklift.transform.position = new Vector3(3, 0, 4);
		forklift.transform.rotation = Quaternion.Euler(0, 45, 0);
		forklift.transform.Find("fork").localPosition = new Vector3(0, 1.2f, 1.38f);
		string id = p.getID(), exit = p.getWantedExit().name;
		int type = p.getTypeID();
		Vector3 at = p.transform.position;
		Application.Quit();
		Assert.True(Host.quit);
		PlayerPrefs.path = PlayerPrefs.path;   // read back from the file, as a new run does
		start();
		forklift = find("Forklift");
		Assert.Equal(new Vector3(3, 0, 4), forklift.transform.position);
		// eulerAngles is rebuilt from the quaternion, so the yaw is compared rounded to 2 decimals
		// and the fork height to 3.
		Assert.Equal(45, forklift.transform.rotation.eulerAngles.y, 2);
		Assert.Equal(1.2f, forklift.transform.Find("fork").localPosition.y, 3);
		Pallet back = Assert.Single(pallets());
		Assert.Equal(id, back.getID());
		Assert.Equal(type, back.getTypeID());
		Assert.Equal(exit, back.getWantedExit().name);
		Assert.Equal(at, back.transform.position);
		Assert.Equal("$150", text("PointsText"));
		Assert.Equal("1", text("PalletsText"));
		deliver(back);   // still the wanted one
		Assert.Equal("2", text("PalletsText"));
	}

	[Fact]
	public void aSavedPalletWithAnUnknownExitIsDroppedAndOneThatDoesNotParseIsSkipped()
	{
		fresh();
		// P0 names pos_99_0_99 as its exit and P1 has x where the type number goes, so only P2, of
		// type 4, is loaded.
		PlayerPrefs.SetString("pallets", "P0;pos_99_0_99;0;True;1;0;1;0;0;0;1;P1;pos_-12_0_8;x;False;1;0;1;0;0;0;1;P2;pos_10_0_12;4;True;5;0;5;0;0;0;1;");
		start();
		Pallet p = Assert.Single(pallets());
		Assert.Equal("P2", p.getID());
		Assert.Equal(4, p.getTypeID());
	}

	/// <summary>
	/// Fingers 1, 2 and 3 hold throttle, wheel and brake at once; a throttle drag of 72 px up or
	/// down gives forward or reverse motor torque.
	/// </summary>
	[Fact]
	public void touchesDriveTheForklift()
	{
		fresh();
		start();
		WheelCollider wheel = find("WheelFL").GetComponent<WheelCollider>();
		touch(TouchPhase.Began, Throttle, 1);
		touch(TouchPhase.Moved, Throttle + new Vector2(0, 72), 1);
		// The wheel is grabbed 100 px above its centre and dragged to 100 px right of it, a
		// quarter turn, which steers to about 30 degrees.
		touch(TouchPhase.Began, Wheel + new Vector2(0, 100), 2);
		touch(TouchPhase.Moved, Wheel + new Vector2(100, 0), 2);
		seconds(1);
		Assert.True(wheel.motorTorque > 5);
		Assert.InRange(wheel.steerAngle, 28, 30.01f);   // half a lock of 60
		Assert.Equal(10, wheel.brakeTorque);   // rolling
		touch(TouchPhase.Moved, Throttle - new Vector2(0, 72), 1);
		// Once the wheel is let go, the steer angle comes back within 3 degrees of centre inside a
		// second.
		touch(TouchPhase.Ended, Wheel + new Vector2(100, 0), 2);
		seconds(1);
		Assert.True(wheel.motorTorque < -5);
		Assert.True(Mathf.Abs(wheel.steerAngle) < 3);
		touch(TouchPhase.Ended, Throttle, 1);
		touch(TouchPhase.Began, Brake, 3);
		run(2);
		Assert.Equal(100, wheel.brakeTorque);
		touch(TouchPhase.Ended, Brake, 3);
		seconds(.5f);
		Assert.Equal(50, wheel.brakeTorque);   // standing
	}

	/// <summary>
	/// The forklift is rolled 90 degrees about Z at (5,0,5). After 234 frames it is still in place,
	/// and by 246 frames it has been moved to ResetPos and stood upright.
	/// </summary>
	[Fact]
	public void aTippedForkliftIsResetAfterFourSeconds()
	{
		fresh();
		start();
		Transform forklift = find("Forklift").transform;
		forklift.position = new Vector3(5, 0, 5);
		forklift.rotation = Quaternion.Euler(0, 0, 90);
		seconds(3.9f);
		Assert.Equal(new Vector3(5, 0, 5), forklift.position);
		seconds(.2f);
		Assert.Equal(find("ResetPos").transform.position, forklift.position);
		Assert.True(forklift.up.y > .99f);
	}

	/// <summary>
	/// Sideways slip of 1 on the rear-left wheel lays marks. The first mark opens a strip with
	/// lastIndex -1 and the next links back to index 0.
	/// </summary>
	[Fact]
	public void slippingWheelsLeaveSkidMarksThatContinueTheirStrip()
	{
		fresh();
		start();
		WheelCollider wheel = find("WheelRL").GetComponent<WheelCollider>();
		WheelHit hit = new WheelHit();
		hit.sidewaysSlip = 1;
		wheel.groundHit = hit;
		seconds(.5f);
		Skidmarks marks = find("Skidmarks").GetComponent<Skidmarks>();
		Assert.True(marks.count >= 3);
		Assert.Equal(-1, marks.marks[0].lastIndex);
		Assert.Equal(0, marks.marks[1].lastIndex);
		Assert.Equal(1, marks.marks[0].intensity, 3);
		hit.sidewaysSlip = .2f;   // under the threshold: the strip ends
		wheel.groundHit = hit;
		seconds(.2f);
		// count is read after the strip has ended, so the mark at that index must open a new
		// strip.
		int count = marks.count;
		hit.sidewaysSlip = 1;
		wheel.groundHit = hit;
		seconds(.2f);
		Assert.Equal(-1, marks.marks[count].lastIndex);
	}

	[Fact]
	public void theForkJoystickLiftsWithinItsRangeAndTheIndicatorAnimatesOnlyWhenLinedUp()
	{
		fresh();
		start();
		Transform fork = find("fork").transform;
		GameObject indicator = find("ForkIndicator");
		Pallet p = pallets()[0];
		// Putting the pallet under the fork in x and at AimPoint in z lines it up, which turns on
		// the indicator's UVAnimator; its texture offset then moves.
		p.transform.position = new Vector3(fork.position.x, 0, find("AimPoint").transform.position.z);
		run(2);
		Assert.True(indicator.GetComponent<UVAnimator>().enabled);
		Vector2 offset = indicator.renderer.material.mainTextureOffset;
		run(10);
		Assert.NotEqual(offset.y, indicator.renderer.material.mainTextureOffset.y);
		touch(TouchPhase.Began, ForkStick);
		// A 72 px stick drag up raises the fork to between 1.95 and 2 within three seconds and
		// turns the indicator off; 72 px down lowers it to between .1 and .15.
		touch(TouchPhase.Moved, ForkStick + new Vector2(0, 72));
		seconds(3);
		Assert.InRange(fork.localPosition.y, 1.95f, 2f);
		Assert.False(indicator.GetComponent<UVAnimator>().enabled);
		touch(TouchPhase.Moved, ForkStick - new Vector2(0, 72));
		seconds(3);
		Assert.InRange(fork.localPosition.y, .1f, .15f);
	}

	[Fact]
	public void theCameraButtonsAndASwipeTurnTheCameraAQuarter()
	{
		fresh();
		start();
		Transform pivot = find("CameraPivot").transform;
		tap(CamLeft);
		Assert.Equal(new Vector3(1, 0, 0), pivot.forward);
		// The main camera eases to its point on the turned pivot and looks at the forklift, raised.
		seconds(4);
		Transform camera = Camera.main.transform;
		Assert.True(Vector3.Distance(new Vector3(-7, 4, 0), camera.position) < .1f);
		Vector3 target = find("Forklift").transform.position + SmoothCameraAdvanced.LookAtOffset;
		Assert.Equal((target - camera.position).normalized, camera.forward);
		Assert.Equal(2.2f, SmoothCameraAdvanced.LookAtOffset.y, 3);
		tap(CamRight);
		// Two CamRight taps reverse the pivot from +x to -x. The swipe of 160 px right and 10 px
		// up then turns it one more quarter, to +z.
		tap(CamRight);
		Assert.Equal(new Vector3(-1, 0, 0), pivot.forward);
		touch(TouchPhase.Began, new Vector2(640, 360));
		touch(TouchPhase.Ended, new Vector2(800, 370));
		run(1);
		Assert.Equal(new Vector3(0, 0, 1), pivot.forward);
	}

	[Fact]
	public void theOptionsPanelMutesMusicAndSoundAndCloses()
	{
		fresh();
		start();
		Camera gui = find("GUICamera").GetComponent<Camera>();
		// The options panel disables the GUI camera while open. Music stops only the global
		// object's audio, and Sfx stops the forklift and fork sounds. Escape reopens the panel
		// after Close.
		tap(Options);
		run(1);
		Assert.NotNull(find("OptionsPanel(Clone)"));
		Assert.False(gui.enabled);
		tap(Music);
		Assert.False(find("GlobalGameObject").audio.isPlaying);
		Assert.True(find("Forklift").audio.isPlaying);
		tap(Sfx);
		Assert.False(find("Forklift").audio.isPlaying);
		Assert.False(find("fork").audio.isPlaying);
		tap(Close);
		run(1);
		Assert.Null(find("OptionsPanel(Clone)"));
		Assert.True(gui.enabled);
		Host.Key(KeyCode.Escape);
		run(1);
		Assert.NotNull(find("OptionsPanel(Clone)"));
		tap(Music);
		Assert.True(find("GlobalGameObject").audio.isPlaying);
	}

	[Fact]
	public void aSandboxGameHasNoPallets()
	{
		fresh();
		// start's flag sets Persistent.isSandboxGame. The plain start below clears it again, so
		// SandboxObjects is gone after that reload.
		start(sandbox: true);
		run(10);
		Assert.Empty(pallets());
		Assert.Equal("(Sandbox Mode)", text("PointsText"));
		Assert.Equal("", text("PalletsText"));
		Assert.NotNull(find("SandboxObjects"));
		Assert.False(find("PalletExit").renderer.enabled);
		start();
		Assert.Null(find("SandboxObjects"));
	}

	[Fact]
	public void aPalletSaysALineOfItsPersonalityInABubbleThatFitsAndFades()
	{
		fresh();
		start();
		Pallet p = pallets()[0];
		seconds(p.speechInterval + .1f);
		SpeechBubble bubble = Assert.Single(Object.FindObjectsOfType<SpeechBubble>());
		string line = bubble.textMesh.text;
		HashSet<string> said = new HashSet<string>();
		// Sampling getSpeech 200 times collects the lines this personality can say on the ground;
		// the bubble's line must be one of them.
		for (int i = 0; i < 200; i++) said.Add(PalletSpeech.getSpeech(p.personality, Pallet.SpeechType.onground));
		Assert.Contains(line, said);
		seconds(.7f);
		string[] lines = line.Split('\n');
		int longest = 0;
		foreach (string l in lines) longest = Mathf.RoundToInt(Mathf.Max(longest, l.Length));
		// When the larger ratio exceeds 1 the text shrinks by it. For one line of 24 characters,
		// 24 × .15 / 1.8 = 2 against 1 × .15 × 1.5 / .6 = .375, so the scale is .5.
		float over = Mathf.Max(longest * .15f / 1.8f, lines.Length * .15f * 1.5f / .6f);
		Assert.Equal(over > 1 ? 1 / over : 1, bubble.textMesh.transform.localScale.x, 3);
		// A further 2.5 seconds starts the fade, and half a second after that the bubble is gone.
		seconds(2.5f);
		Assert.True(bubble.textMesh.renderer.material.color.a < 1);
		seconds(.5f);
		Assert.Empty(Object.FindObjectsOfType<SpeechBubble>());
	}

	[Fact]
	public void theHudLaysOutItsButtonsTextsAndShadows()
	{
		fresh();
		start();
		// "New pallet arrived" overlaps the start message: it waits half of what that has left.
		GameMessage waiting = messages("New pallet arrived")[0];
		Assert.False(waiting.Text.renderer.enabled);
		seconds(1);
		Assert.True(waiting.Text.renderer.enabled);
		Rect options = find("OptionsButton").GetComponent<GUITexture>().pixelInset;
		// 86.4 and 108 are 12 and 15 percent of the 720-pixel screen height; the CamLeft scale is
		// .08 times 720 / 1280.
		Assert.Equal(-86.4f, options.x, 2);
		Assert.Equal(-86.4f, options.y, 2);
		Assert.Equal(86.4f, options.width, 2);
		Rect brake = find("BrakeButton").GetComponent<GUITexture>().pixelInset;
		Assert.Equal(-brake.width / 2, brake.x, 2);
		Assert.Equal(108, brake.height, 2);
		Assert.Equal(.08f * 720 / 1280, find("CamLeftButton").transform.localScale.x, 4);
		// A 128 by 64 texture given DPIGUITexture keeps its 2:1 shape on screen: scale.x times
		// width over scale.y times height comes to 2.
		GUITexture wide = new GameObject("Wide").AddComponent<GUITexture>();
		wide.pixelInset = new Rect(0, 0, 128, 64);
		wide.gameObject.AddComponent<DPIGUITexture>();
		run(1);
		Vector3 scale = wide.transform.localScale;
		Assert.Equal(2, scale.x * Screen.width / (scale.y * Screen.height), 3);   // keeps the texture's shape
		Transform help = find("HelpText").transform;
		Assert.Equal(1, help.childCount);
		Assert.Equal(0, help.GetChild(0).childCount);   // a shadow makes no shadow of its own
		GUIText shadow = help.GetChild(0).GetComponent<GUIText>();
		Assert.Equal(new Vector2(2, -2), shadow.pixelOffset);
		Assert.NotNull(shadow.font);
		GUIText label = new GameObject("Label").AddComponent<GUIText>();
		List<GUIText> made = ShadowHelper.MakeShadows(new List<GUIText> { label }, shadow.font);
		Assert.Equal(label.transform, made[0].transform.parent);
		Assert.Equal(new Vector2(2, -2), made[0].pixelOffset);
		// Thousands are grouped with commas and the minus sign is kept; 999 has no group to split.
		Assert.Equal("-1,234,567", Helper.formatLargeNumber(-1234567));
		Assert.Equal("999", Helper.formatLargeNumber(999));
	}

	[Fact]
	public void theGlobalObjectKeepsOneCopyFollowsTheMusicMuteAndPausesForTheInterstitial()
	{
		fresh();
		// music_muted at 1 makes the global object start silent, and a copy made after the start
		// is gone after one frame.
		PlayerPrefs.SetInt("music_muted", 1);
		PlayerPrefs.SetInt("global_pallets_delivered", 3);
		start();
		GameObject global = find("GlobalGameObject");
		Assert.False(global.audio.isPlaying);
		Object.Instantiate(global);
		run(1);
		Assert.Single(GameObject.FindGameObjectsWithTag("GlobalGameObject"));
		// global_pallets_delivered at 3 makes the start slow time to .1. Stepping 19.9 keeps it
		// there and .2 more restores 1, so the pause ends between 19.9 and 20.1.
		Assert.Equal(.1f, Time.timeScale);
		Host.Step(19.9f);
		Assert.Equal(.1f, Time.timeScale);
		Host.Step(.2f);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void theForkliftLightsDimOverTheDarkHalfOfTheLightmap()
	{
		fresh();
		start();
		Light head = find("HeadLight").GetComponent<Light>();
		// At x -10 the head light drops to between .04 and .1, and at x +10 it rises to between .9
		// and .96, two seconds after each move.
		find("Forklift").transform.position = new Vector3(-10, 0, 0);
		seconds(2);
		Assert.InRange(head.intensity, .04f, .1f);
		find("Forklift").transform.position = new Vector3(10, 0, 0);
		seconds(2);
		Assert.InRange(head.intensity, .9f, .96f);
	}

	[Fact]
	public void anExperiencedPlayerGetsHardPalletsAndTheTenthDeliveryPaysDouble()
	{
		fresh();
		// Nine earlier deliveries give a pallet type of 6 to 8 and make this delivery the tenth.
		PlayerPrefs.SetInt("pallets_delivered", 9);
		start();
		Pallet p = pallets()[0];
		Assert.InRange(p.getTypeID(), 6, 8);
		p.age = 60;
		p.damage = 100;
		deliver(p);
		Assert.Equal("+ $80", guiText("timeBonus"));
		Assert.Equal("- $400", guiText("damages"));
		// Total is base plus bonus minus damages, so the base is -120 - 80 + 400 = 200, twice the
		// $100 of a 1x delivery.
		Assert.Equal("$-120", guiText("total"));
		Assert.Equal("$-120", text("PointsText"));
		Assert.Equal("/20 Pallets 2x", text("PalletsGoalText"));
		seconds(3);
		p = pallets()[0];
		// At age 150 the time bonus is $0, against $80 at age 60.
		p.age = 150;
		deliver(p);
		Assert.Equal("+ $0", guiText("timeBonus"));
	}
}
