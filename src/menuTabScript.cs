/*
 * Draws one IMGUI window, chosen by myType, while isVisible is set. menuCameraScript sets that
 * flag. The sounds page stores the master volume in PlayerPrefs. The graphics page changes the
 * quality level, the blood preference and advanced anti-aliasing, texture, vsync and anisotropic
 * settings, and saves these under the keys menuCameraScript reads at startup. The gameplay page
 * lists controls, and the stats page shows the Unity version and graphics hardware.
 */
using UnityEngine;

[ System.Serializable ]
public class menuTabScript : MonoBehaviour {
	public pageType myType = pageType.Undefined;
	public Rect PauseRect;
	public bool isVisible;
	
	[ HideInInspector ] public bool advanced = false;
	public string[] credits = new string[]{
		"Sylania MelviNix Games",
		"Developed by DalveVia",
		"Copyright (c) 2013-2014"
	};
	
	public virtual void Awake() {
		// The window fills the right two-thirds of the screen with 5-pixel margins. On 1200 by 900
		// this gives x 400, y 5, width 795 and height 890. It is computed once, so later
		// resolution changes are not reflected.
		PauseRect = new Rect(Screen.width / 3, 5, 2 * Screen.width / 3 - 5, Screen.height - 10);
	}
	
	public virtual void OnGUI() {
		if ( isVisible ) {
			switch( myType ) {
			case pageType.GameSound:
				// Every page uses window id 0, which works because each tab draws only its own
				// page.
				GUI.Window( 0, PauseRect, id => SoundsMenu(), "Sounds Menu" );
				break;

			case pageType.GameGraphics:
				GUI.Window( 0, PauseRect, id => GraphicsMenu(), "Graphics Menu" );
				break;

			case pageType.GameGameplay:
				GUI.Window( 0, PauseRect, id => GameplayMenu(), "Gameplay Menu" );
				break;

			case pageType.GameStats:
				GUI.Window( 0, PauseRect, id => StatsMenu(), "Stats Menu" );
				break;
			}
		}
	}
	
	public virtual void SoundsMenu () {
		GUILayout.Label ("Volume");
		// The slider starts from the saved volume, defaulting to 1, and writes the value back on
		// every GUI pass.
		AudioListener.volume = GUILayout.HorizontalSlider (PlayerPrefs.GetFloat ("MyVolume", 1), 0, 1);
		PlayerPrefs.SetFloat ("MyVolume", AudioListener.volume);
	}
	
	public virtual void GraphicsMenu() {
		GUILayout.Label("Current Quality: " + QualitySettings.names[QualitySettings.GetQualityLevel() ]);
		GUILayout.BeginHorizontal();
		if ( GUILayout.Button("Decrease") )
			QualitySettings.DecreaseLevel();
		if ( GUILayout.Button("Increase") )
			QualitySettings.IncreaseLevel();
		GUILayout.EndHorizontal();
		
		//bloodEfects
		int bloodEffects = PlayerPrefs.GetInt( "BloodEffects", 0 );
		
		GUILayout.Label("Use Blood effects?");
		bloodEffects = GUILayout.Toolbar( bloodEffects, new string[]{"Yes", "No"} );
		PlayerPrefs.SetInt( "BloodEffects", bloodEffects );
		
		if ( GUILayout.Button("Advanced Options") )
			advanced = !advanced;
		if ( advanced ) {
			GUILayout.Label("It is not recomended to use this feature!");
			
			GUILayout.Label("Anti Aliasing: ");
			int antialising = QualitySettings.antiAliasing;
			// Maps the anti-aliasing sample count to a toolbar index; for example, 4 samples gives
			// index 2. Any count other than 2, 4 or 8 shows as 0x.
			switch( antialising ) {
			case 2:
				antialising = 1;
				break;
			case 4:
				antialising = 2;
				break;
			case 8:
				antialising = 3;
				break;
			default:
				antialising = 0;
				break;
			}
			antialising = GUILayout.Toolbar(antialising,new string[]{ "0x", "2x", "4x", "8x"});
			// Converts the chosen index back to a sample count, so index 3 becomes 8.
			switch( antialising ) {
			case 1:
				antialising = 2;
				break;
			case 2:
				antialising = 4;
				break;
			case 3:
				antialising = 8;
				break;
			default:
				antialising = 0;
				break;
			}
			
			GUILayout.Label("Texture Quality: ");
			int tQuality = QualitySettings.masterTextureLimit;

			// The texture limit is used directly as the index: 0 is full resolution and 3 is an
			// eighth.
			tQuality = GUILayout.Toolbar(tQuality, new string[]{ "Full Res", "Half Res", "Quarter Res", "Eighth Res" });

			GUILayout.Label("VSync: ");
			int vsync = QualitySettings.vSyncCount;

			vsync = GUILayout.Toolbar(vsync, new string[]{ "Don't VSync", "Every VBlank", "Every Second VBlank" });
			
			GUILayout.Label("Anisotropic Filtering: ");
			int af = 0;
			switch( QualitySettings.anisotropicFiltering ) {
			case AnisotropicFiltering.Enable:
				af = 1;
				break;
			case AnisotropicFiltering.ForceEnable:
				af = 2;
				break;
			default:
				af = 0;
				break;
			}
			int afSet = GUILayout.Toolbar(af, new string[]{"Disable", "Enable", "Force Enable"});

			// Settings are applied and saved only when a value changed, not on every GUI pass. af
			// holds the state from before the toolbar, and afSet holds the choice.
			if ( QualitySettings.antiAliasing != antialising || QualitySettings.vSyncCount != vsync || 
				QualitySettings.masterTextureLimit != tQuality || af != afSet ) {
				QualitySettings.antiAliasing = antialising;
				QualitySettings.vSyncCount = vsync;
				QualitySettings.masterTextureLimit = tQuality;
				switch( afSet ) {
				case 1:
					QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
					break;
				case 2:
					QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
					break;
				default:
					QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
					break;
				}
				// These keys are the ones menuCameraScript reads back in Awake when quality is at
				// its highest level.
				PlayerPrefs.SetInt( "MySettingsAA", antialising );
				PlayerPrefs.SetInt( "MyVSync", vsync );
				PlayerPrefs.SetInt( "MyTextQuality", tQuality );
				PlayerPrefs.SetInt( "MyAnisotropic", afSet );
			}
		}
		
		GUILayout.Label("It is advised to restart application after changing");
	}
	
	public virtual void GameplayMenu() {
		GUILayout.Label("Current Keyboard/Mouse Controls");
		GUILayout.Label("W A S D to move");
		GUILayout.Label("Left Shift + move key to run");
		GUILayout.Label("With Gun: Mouse1 to Fire | Mouse2 to Aim");
		GUILayout.Label("With Melee Weapon: Mouse1 to Fire | Mouse2 to prepare to Throw");
		GUILayout.Label("E to Use and Pickup");
		GUILayout.Label("F to toggle flashlight ON/OFF");
		GUILayout.Label("Z to change to previous Weapon");
		GUILayout.Label("X to change to next Weapon");
		GUILayout.Label("It is possible to jump but it is not yet optimized. Please do not jump for best experience.");
	}
	
	public virtual void StatsMenu() {
		GUILayout.Label("Unity player version " + Application.unityVersion);
        GUILayout.Label("Graphics: " + SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsMemorySize + "MB\n"
                              + SystemInfo.graphicsDeviceVersion + "\n" + SystemInfo.graphicsDeviceVendor);
        GUILayout.Label("Shadows: " + SystemInfo.supportsShadows);
        GUILayout.Label("Image Effects: " + SystemInfo.supportsImageEffects);
        GUILayout.Label("Render Textures: " + SystemInfo.supportsRenderTextures);
	}
	
	public virtual void Main() {}
}
