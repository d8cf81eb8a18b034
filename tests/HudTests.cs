/*
 * Drives the HUD, the pause screen, the FPS counter and the dialog scripts on a scene that
 * SceneTest builds, with a fresh engine and a player rig standing one unit above the origin. Each
 * test sets Input, PlayerPrefs or rig fields, advances with Engine.Step, and then reads GUI.drawn,
 * GUI.shown, Time.timeScale or the components. Most tests step once after building objects and
 * before acting on them, so the new components have run before their fields are changed or pickups
 * are handed over.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests : SceneTest
{
	Rig rig;
	public HudTests() { rig = Player(new Vector3(0, 1, 0)); }

	[Fact]
	public void TheHudLaysOutItsButtonsAndShowsUseFlashHpAndTheWeapon()
	{
		// The torch has no HUD texture, so the Flash button checks below rely only on flash_on.
		var flash = Flashlight("Torch", 0, Vector3.zero);
		flash.GetComponent<pickup_script>().hud_texture = null;
		var gun = Weapon("Pistol", 2, Vector3.zero);
		Engine.Step();
		// The expected x is (1024 - 5 - 64) / 1024 = 955 / 1024 ≈ 0.9326 and y is 5 / 768 ≈
		// 0.0065. In normalised screen coordinates, Fire_2 sits 5 pixels in from the right edge
		// after its 64-pixel inset, and 5 pixels up.
		Assert.Equal((1024 - 5 - 64) / 1024f, rig.hud.Fire_2.transform.position.x, 4);
		Assert.Equal(5 / 768f, rig.hud.Fire_2.transform.position.y, 4);
		// Use is hidden until isNearUse is set.
		Assert.False(rig.hud.Use.enabled);
		rig.hud.isNearUse = true;
		rig.hud.flash_on = new Texture("on");
		rig.input.pickupFlash(flash.gameObject);
		rig.input.pickupWeapon(gun);
		rig.data.hp = 50;
		Engine.Step();
		Assert.True(rig.hud.Use.enabled);
		Assert.True(rig.hud.Flash.enabled);
		Assert.Same(rig.hud.flash_on, rig.hud.Flash.texture);
		// At hp 50 the current-hp texture must be drawn exactly once, 256 pixels wide.
		Assert.Equal(256, GUI.drawn.Single(d => d.Value == rig.hud.hp_curr).Key.width);
		// The held pistol's texture must be drawn once, in WeapRect.
		Assert.Equal(rig.hud.WeapRect, GUI.drawn.Single(d => d.Value == gun.GetComponent<pickup_script>().hud_texture).Key);
	}

	[Fact]
	public void TouchingButtonsPressesThemAndALeftHalfDragMovesAndSprints()
	{
		// This uses the same note position that PlayerTests picks up with the Use key: two units
		// ahead at eye height, with the player on a floor.
		Floor();
		rig.hud.isNearUse = true;
		var note = Pickup("Note", 0, new Vector3(0, 1.6f, 2));
		Engine.Step();
		var use2 = rig.hud.Use2.screenRect;
		// A Began touch one pixel inside Use2's screen rect counts as a tap, and clearing the
		// touches on the next step ends it.
		Input.SetTouches(new Touch { position = new Vector2(use2.x + 1, use2.y + 1), phase = TouchPhase.Began });
		Engine.Step();
		Input.SetTouches();
		Engine.Step();
		Assert.Same(note.gameObject, rig.data.inventory[0]);
		// A second pickup at the same spot is not taken once the touch is gone, so slot 1 stays
		// empty.
		Pickup("Map", 0, new Vector3(0, 1.6f, 2));
		Engine.Step(3);
		Assert.Null(rig.data.inventory[1]);
		var fire = rig.hud.Fire_1.screenRect;
		Input.SetTouches(new Touch { position = new Vector2(fire.x + 1, fire.y + 1), phase = TouchPhase.Began });
		Engine.Step();
		Assert.True(rig.hud.fire_1_pressed);
		// x 100 is in the left half of the screen, and the upward delta of 100 becomes
		// move_direction (0, 0, 100).
		Input.SetTouches(new Touch { position = new Vector2(100, 300), deltaPosition = new Vector2(0, 100), phase = TouchPhase.Moved });
		Engine.Step();
		Assert.Equal(new Vector3(0, 0, 100), rig.hud.move_direction);
		// Sprinting starts on the second step of the held drag, not the first, and the motor
		// reports running one step later.
		Assert.False(rig.hud.isSprinting);
		Engine.Step();
		Assert.True(rig.hud.isSprinting);
		Engine.Step();
		Assert.True(rig.motor.isRunning);
	}

	[Fact]
	public void TheBagSlowsTimeHidesTheFireButtonsAndShowsTheInventory()
	{
		var note = Pickup("Note", 0, Vector3.zero);
		Engine.Step();
		rig.input.pickupItem(note.gameObject);
		Input.SetButton("Escape Key", true);
		Engine.Step();
		Assert.True(rig.hud.isBagOpen);
		// The bag slows time to 0.0001 rather than stopping it.
		Assert.Equal(0.0001f, Time.timeScale);
		Assert.False(rig.hud.Fire_1.enabled || rig.hud.Fire_2.enabled);
		Assert.Contains("Pause Menu", GUI.shown);
		// With only the note taken, four slots are labelled empty and the note's texture is drawn.
		Assert.Equal(4, GUI.shown.Count(text => text == "empty slot"));
		Assert.Contains(GUI.drawn, d => d.Value == note.hud_texture);
	}

	[Fact]
	public void ThePauseMenuResumesGoesToTheMenuRestartsAndQuits()
	{
		// Level 2 is loaded so that Restart, which requests level 2, can be told apart from Main
		// Menu, which requests level 0.
		Application.loadedLevel = 2;
		Engine.Step();
		rig.hud.UseBag();
		GUI.Click("Resume");
		Engine.Step();
		Assert.False(rig.hud.isBagOpen);
		Assert.Equal(1, Time.timeScale);
		// Every menu choice must also restore a timeScale of 1.
		foreach (var (button, level) in new[] { ("Main Menu", 0), ("Restart", 2) })
		{
			// isBagOpen is cleared before each UseBag call, so every pass opens the pause menu
			// again.
			rig.hud.isBagOpen = false;
			rig.hud.UseBag();
			GUI.Click(button);
			Engine.Step();
			Assert.Equal(level, Application.requestedLevel);
			Assert.Equal(1, Time.timeScale);
		}
		GUI.Click("Quit");
		Engine.Step();
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void EscapePausesTimeAndEverySoundAndEscapeAgainResumes()
	{
		var pause = Obj("Pause", Vector3.zero).AddComponent<game_pause>();
		pause.pauseGUI = Obj("Pause picture", Vector3.zero).AddComponent<GUITexture>();
		var music = Obj("Music", Vector3.zero).AddComponent<AudioSource>();
		music.clip = new AudioClip("music", 100);
		Engine.Step();
		music.Play();
		Assert.False(pause.pauseGUI.enabled);
		// The first press shows pauseGUI, sets timeScale to 0 and stops the music. The second
		// press hides it, sets 1 and resumes the music. Releasing the key and stepping five more
		// times turns each press into one edge.
		for (int press = 0; press < 2; press++)
		{
			Input.SetKey(KeyCode.Escape, true);
			Engine.Step();
			Input.SetKey(KeyCode.Escape, false);
			Engine.Step(5);
			Assert.Equal(press == 0, pause.pauseGUI.enabled);
			Assert.Equal(press == 0 ? 0 : 1, Time.timeScale);
			Assert.Equal(press == 1, music.isPlaying);
		}
	}

	[Fact]
	public void TheFpsCounterShowsTheMeanFrameRateOnlyWhileShowFpsIs1()
	{
		var text = Obj("FPS", Vector3.zero).AddComponent<GUIText>();
		text.gameObject.AddComponent<FPS_TEST>();
		// With ShowFPS at 1, the counter reads "50.00" after 30 steps. Setting it to 0 disables
		// the text.
		PlayerPrefs.SetInt("ShowFPS", 1);
		Engine.Step(30);
		Assert.Equal("50.00", text.text);
		PlayerPrefs.SetInt("ShowFPS", 0);
		Engine.Step();
		Assert.False(text.enabled);
	}

	[Fact]
	public void ADialogShowsItsMessageAndHidesItAfterItsTime()
	{
		rig.dialog.startUpMessage = "Where am I?";
		Engine.Step();
		Assert.Equal("Where am I?", rig.dialog.guiText.text);
		// A new dialog is still shown 240 steps later and is hidden within 15 more.
		rig.dialog.newDialog("Run.");
		Engine.Step(240);
		Assert.Equal("Run.", rig.dialog.guiText.text);
		Assert.True(rig.dialog.guiText.enabled);
		Engine.Step(15);
		Assert.False(rig.dialog.guiText.enabled);
		// A dialog_system_script without a GUIText logs this error and disables itself.
		var bare = new GameObject("Dialog").AddComponent<dialog_system_script>();
		Engine.Step();
		Assert.Contains("Dialog needs a GUIText component!", Debug.logged);
		Assert.False(bare.enabled);
	}

	[Fact]
	public void WithShowDialogs1NoDialogIsShown()
	{
		// ShowDialogs 1 turns dialogs off: neither the start-up message nor newDialog reaches
		// currentMessage or the text.
		PlayerPrefs.SetInt("ShowDialogs", 1);
		rig.dialog.startUpMessage = "Where am I?";
		Engine.Step();
		rig.dialog.newDialog("Run.");
		Engine.Step();
		Assert.Equal("", rig.dialog.currentMessage);
		Assert.Equal("", rig.dialog.guiText.text);
	}
}
