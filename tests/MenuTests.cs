/*
 * Checks the main-menu scripts: a camera that glides between five menu tabs, buttons that react to
 * mouse messages, and tab pages for sound, graphics, gameplay and stats. The constructor lays the
 * five tabs out along x and gives them to a tagged main camera with movDur 1. Tests refer to the
 * tabs by index in the order of pageType listed. Buttons are driven by sending OnMouseEnter,
 * OnMouseExit and OnMouseUp directly, and pages by GUI.Click and GUI.slider. Results are read from
 * Application, PlayerPrefs, QualitySettings and AudioListener.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	menuCameraScript menuCamera;
	Transform[] menus;

	public MenuTests()
	{
		menuCamera = Obj("Menu camera", Vector3.zero, "MainCamera").AddComponent<menuCameraScript>();
		menuCamera.movDur = 1;
		// Tab i sits at x = 10·i, so tab 1 is at x 10 and tab 3 at x 30.
		menus = new[] { pageType.GameMain, pageType.GameSound, pageType.GameGraphics, pageType.GameGameplay, pageType.GameStats }
			.Select((type, i) => { var tab = Obj(type.ToString(), new Vector3(10 * i, 0, 0)).AddComponent<menuTabScript>(); tab.myType = type; return tab.transform; }).ToArray();
		menuCamera.myMenus = menus;
	}

	/// <summary>
	/// The Renderer lets the hover colour be read from the material. menuId -1 is for buttons that
	/// target no tab.
	/// </summary>
	GameObject Button(ButtonType type, int menuId = -1)
	{
		var button = Obj(type.ToString(), Vector3.zero);
		button.AddComponent<Renderer>();
		var script = button.AddComponent<menuButtonScript>();
		script.myType = type;
		script.menuId = menuId;
		return button;
	}

	/// <summary>
	/// Sets a tab visible directly, so its page draws without a camera glide.
	/// </summary>
	menuTabScript Show(int menu) { var tab = menus[menu].GetComponent<menuTabScript>(); tab.isVisible = true; return tab; }

	[Fact]
	public void AMenuSwapperGlidesTheCameraToItsMenuAndFire1SkipsTheGlide()
	{
		var swapper = Button(ButtonType.MenuSwapper, 1);
		Engine.Step();
		// After five steps the camera is part-way between tab 0 at x 0 and tab 1 at x 10. After 55
		// steps it sits exactly on tab 1, tab 1 is visible and tab 0 is deactivated.
		swapper.SendMessage("OnMouseUp");
		Engine.Step(5);
		Assert.InRange(menuCamera.transform.position.x, 1, 9);
		Engine.Step(50);
		Assert.Equal(menus[1].position, menuCamera.transform.position);
		Assert.True(menus[1].GetComponent<menuTabScript>().isVisible);
		Assert.False(menus[0].gameObject.activeSelf);
		// Holding Fire1 during a glide jumps straight to tab 3 and swaps which tab is active.
		menuCamera.MoveTo(3);
		Input.SetButton("Fire1", true);
		Engine.Step();
		Assert.Equal(menus[3].position, menuCamera.transform.position);
		Assert.False(menus[1].gameObject.activeSelf);
		Assert.True(menus[3].gameObject.activeSelf);
		Input.SetButton("Fire1", false);
		// Tab 4 shares tab 3's position but is turned 90 degrees, so this glide only rotates the
		// camera.
		menus[4].position = menus[3].position;
		menus[4].rotation = Quaternion.Euler(0, 90, 0);
		menuCamera.MoveTo(4);
		Engine.Step(60);
		Assert.Equal(90, menuCamera.transform.eulerAngles.y, 0);
		Assert.True(menus[4].GetComponent<menuTabScript>().isVisible);
	}

	[Fact]
	public void MenuButtonsStartContinueAndQuitTheGameAndLightUp()
	{
		var newGame = Button(ButtonType.NewGame);
		var exit = Button(ButtonType.GameExit);
		Engine.Step();
		// Hovering greys the button and leaving turns it white again.
		newGame.SendMessage("OnMouseEnter");
		Assert.Equal(Color.grey, newGame.renderer.material.color);
		newGame.SendMessage("OnMouseExit");
		Assert.Equal(Color.white, newGame.renderer.material.color);
		// currentLoadType is 1 beforehand to show that New Game resets it to 0 while requesting
		// level 1.
		PlayerPrefs.SetInt("currentLoadType", 1);
		newGame.SendMessage("OnMouseUp");
		Assert.Equal(new[] { 1, 0 }, new[] { Application.requestedLevel, PlayerPrefs.GetInt("currentLoadType") });
		// Continue requests the saved level 3 and sets currentLoadType back to 1.
		PlayerPrefs.SetInt("currentLevel", 3);
		Button(ButtonType.ContinueGame).SendMessage("OnMouseUp");
		Assert.Equal(new[] { 3, 1 }, new[] { Application.requestedLevel, PlayerPrefs.GetInt("currentLoadType") });
		exit.SendMessage("OnMouseUp");
		Assert.True(Application.quitRequested);
		Application.quitRequested = false;
		// Escape on the menu also quits.
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void ContinueWithNoSavedLevelStartsANewGame()
	{
		// With no currentLevel saved, Continue acts as New Game: it requests level 1 and sets load
		// type 0.
		PlayerPrefs.SetInt("currentLoadType", 1);
		Button(ButtonType.ContinueGame).SendMessage("OnMouseUp");
		Assert.Equal(new[] { 1, 0 }, new[] { Application.requestedLevel, PlayerPrefs.GetInt("currentLoadType") });
	}

	[Fact]
	public void TheSoundSliderSetsAndSavesTheVolume()
	{
		Show(1);
		Engine.Step();
		// Volume starts at 1, follows the slider and is saved as MyVolume.
		Assert.Equal(1, AudioListener.volume);
		GUI.slider = 0.3f;
		Engine.Step();
		Assert.Equal(0.3f, AudioListener.volume);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MyVolume"));
	}

	[Fact]
	public void TheGraphicsPageSetsQualityBloodAndAdvancedOptionsThatTheMenuAppliesAtTheTopLevel()
	{
		Show(2);
		Engine.Step();
		// The clicks come in two frames, so the second set reaches options that appear once
		// "Advanced Options" has been clicked.
		foreach (var text in new[] { "Decrease", "No", "Advanced Options" }) GUI.Click(text);
		Engine.Step();
		foreach (var text in new[] { "4x", "Half Res", "Every VBlank", "Force Enable" }) GUI.Click(text);
		Engine.Step();
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Assert.Equal(1, PlayerPrefs.GetInt("BloodEffects"));
		Assert.Equal(new[] { 4, 1, 1, 2 }, new[] { "MySettingsAA", "MyTextQuality", "MyVSync", "MyAnisotropic" }.Select(key => PlayerPrefs.GetInt(key)));
		Assert.Contains("Current Quality: Beautiful", GUI.shown);
		// The live settings are cleared and the quality is raised. A new menu camera must then put
		// back the saved antialiasing, texture limit, vsync and anisotropic values when it starts.
		QualitySettings.antiAliasing = QualitySettings.masterTextureLimit = QualitySettings.vSyncCount = 0;
		QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
		QualitySettings.IncreaseLevel();
		Obj("Camera", Vector3.zero).AddComponent<menuCameraScript>().myMenus = menus;
		Engine.Step();
		Assert.Equal(new[] { 4, 1, 1 }, new[] { QualitySettings.antiAliasing, QualitySettings.masterTextureLimit, QualitySettings.vSyncCount });
		Assert.Equal(AnisotropicFiltering.ForceEnable, QualitySettings.anisotropicFiltering);
	}

	[Fact]
	public void TheGameplayAndStatsPagesShowTheControlsAndTheSystem()
	{
		// Both pages are visible at once, so one step draws the text of both.
		Show(3);
		Show(4);
		Engine.Step();
		Assert.Contains("W A S D to move", GUI.shown);
		Assert.Contains("Unity player version " + Application.unityVersion, GUI.shown);
	}
}
