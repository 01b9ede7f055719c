/*
 * Drives the menus and in-match screens. Start subscribes every menu, HUD, pause, summary,
 * introduction and demo button to OnClickEvent, which compares the clicked object with these
 * fields and then switches screens, changes GameConfig or loads a level. Screen switches go
 * through GUITools.SetActiveState: the three-argument form with false hides every UIPanel before
 * showing the target, while the two-argument form overlays without touching the rest. Pause,
 * resume and exit are forwarded to the MatchManager found in Awake.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour {
	public GameObject GMenu_Main;
	public GameObject GMenu_Main_ButtonTraining;
	public GameObject GMenu_Main_ButtonMatch;
	public GameObject GMenu_Main_ButtonSettings;
	public GameObject GMenu_Main_ButtonCredits;
	public GameObject GMenu_Main_Facebook;

	public GameObject GMenu_Credits;
	public GameObject GMenu_Credits_ButtonBack;

	public GameObject GMenu_SettingsHardware;
	public GameObject GMenu_SettingsHardware_ButtonBack;
	public GameObject GMenu_SettingsHardware_Calibration;

	public GameObject GMenu_SelectMap;
	public GameObject GMenu_SelectMap_ButtonBack;

	public GameObject GScreen_HUD;
	public GameObject GScreen_HUD_ButtonPause;
	
	public GameObject GScreen_HUDPause;
	public GameObject GScreen_HUDPause_ButtonBack;
	public GameObject GScreen_HUDPause_ButtonGameExit;
	public GameObject GScreen_HUDPause_ButtonSettings;

	public GameObject GScreen_Summary;
	public GameObject GScreen_Summary_ButtonExit;

	public GameObject GScreen_Calibration;

	public GameObject GScreen_Demo;
	public GameObject GScreen_DemoGoogle;
	public GameObject GScreen_DemoAmazon;
	public GameObject GScreen_DemoBack;
	public GameObject GScreen_DemoTelvalin;

	public GameObject GPanelContainer;

	public GameObject GScreen_FPS;

	public GameObject GScreen_Story;

	public GameObject GScreenLoading;
	
	public GameObject GScreenIntroduction;
	public GameObject GScreenIntroduction_ButtonExit;

	protected MainMenuNGUI mainMenuNGUI;
	/// <summary>
	/// FindObjectOfType gives null when the scene has no MatchManager, so every forwarder checks it
	/// first.
	/// </summary>
	protected MatchManager matchManager;

	/// <summary>
	/// Lazy singleton: the first access looks for an existing active GUIManager and, only if none
	/// is found, creates a new GameObject with a bare component whose screen fields are unassigned.
	/// </summary>
	private static GUIManager instance = null;
	public static GUIManager Instance {
		get {
			if(instance == null) {
				instance = (GUIManager) FindObjectOfType(typeof(GUIManager));
				if (instance == null) {
					instance = new GameObject("GUIManager").AddComponent<GUIManager>();
				}
			}
			
			return instance;
		}
	}

	/// <summary>
	/// Saves the settings when the app quits or goes to the background, and forwards application
	/// lifecycle events to Flurry so analytics sessions close and pause with the app.
	/// </summary>
	void OnApplicationQuit() {
		GameConfig.savePrefs();
		Flurry.OnApplicationQuit();
	}
	
	/// <summary>
	/// Settings are written only when going to the background (pause true); on return Flurry alone
	/// is notified.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (pause)
			GameConfig.savePrefs();
		Flurry.OnApplicationPause(pause);
	}
	
	/// <summary>
	/// All buttons share one handler that tells them apart by reference, so a new button needs both
	/// a subscription here and a branch in OnClickEvent.
	/// </summary>
	void Start() {
		UIEventListener.Get(GMenu_Main_ButtonTraining).onClick 			+= OnClickEvent;
		UIEventListener.Get(GMenu_Main_ButtonMatch).onClick 			+= OnClickEvent;  
		UIEventListener.Get(GMenu_Main_ButtonSettings).onClick 			+= OnClickEvent;
		UIEventListener.Get(GMenu_Main_ButtonCredits).onClick 			+= OnClickEvent;
		UIEventListener.Get(GMenu_Main_Facebook).onClick 				+= OnClickEvent;
		UIEventListener.Get(GMenu_Credits_ButtonBack).onClick 			+= OnClickEvent;
		UIEventListener.Get(GMenu_SelectMap_ButtonBack).onClick 		+= OnClickEvent;
		UIEventListener.Get(GMenu_SettingsHardware_ButtonBack).onClick 	+= OnClickEvent;
		UIEventListener.Get(GMenu_SettingsHardware_Calibration).onClick += OnClickEvent;		
		UIEventListener.Get(GScreen_HUD_ButtonPause).onClick 			+= OnClickEvent;
		UIEventListener.Get(GScreen_HUDPause_ButtonBack).onClick 		+= OnClickEvent;
		UIEventListener.Get(GScreen_HUDPause_ButtonGameExit).onClick 	+= OnClickEvent;
		UIEventListener.Get(GScreen_HUDPause_ButtonSettings).onClick 	+= OnClickEvent;
		UIEventListener.Get(GScreen_Summary_ButtonExit).onClick 		+= OnClickEvent;
		UIEventListener.Get(GScreenIntroduction_ButtonExit).onClick 	+= OnClickEvent;

		UIEventListener.Get(GScreen_DemoGoogle).onClick 				+= OnClickEvent;
		UIEventListener.Get(GScreen_DemoAmazon).onClick 				+= OnClickEvent;
		UIEventListener.Get(GScreen_DemoBack).onClick 					+= OnClickEvent;
		UIEventListener.Get(GScreen_DemoTelvalin).onClick 				+= OnClickEvent;
	}

	void OnCalibration() {
	}

	/// <summary>
	/// Training always pits human team 0 against computer team 1 on the farm map, with the loading
	/// screen shown alone before the level loads.
	/// </summary>
	void StartTraining() {
		GameConfig.statusGameType = GameStatus.InTraining;
		GameConfig.ai_team0 = false;
		GameConfig.ai_team1 = true;
		Flurry.LogTraining();
		GUITools.SetActiveState(GUIManager.Instance.GScreenLoading,true,false);
		Application.LoadLevel("Map_Farm");
	}

	/// <summary>
	/// The level name is built from the map name, e.g. "Ice" loads "Map_Ice"; the AI flags stay as
	/// the match button and the stadium panel left them.
	/// </summary>
	public void StartMatch(string map) {
		GameConfig.statusGameType = GameStatus.InMatch;
		Flurry.LogMatch(map);
		GUITools.SetActiveState(GUIManager.Instance.GScreenLoading,true,false);
		Application.LoadLevel("Map_" + map);
	}

	void OnPauseGame() {
		if (matchManager != null){
			matchManager.pauseGame();
		}
	}

	void OnResumeGame() {
		if (matchManager != null){
			matchManager.resumeGame();
		}
	}

	/// <summary>
	/// The match is notified first, then any network session is closed, and the main menu loads
	/// behind the loading screen.
	/// </summary>
	void OnExitGame() {
		if (matchManager != null){
			matchManager.onExitGame();
		}
		
		// Only a connected server or client gets here; it disconnects and removes its host entry
		// from the master server.
		if (Network.peerType != NetworkPeerType.Disconnected) {
			Network.Disconnect();
			MasterServer.UnregisterHost();
		}

		GUITools.SetActiveState(GUIManager.Instance.GScreenLoading,true,false);
		Application.LoadLevel("MainMenu");
	
	} 

	/// <summary>
	/// Caches the menu and match components present when this loads, and keeps the singleton across
	/// level loads.
	/// </summary>
	void Awake() {
		mainMenuNGUI = (MainMenuNGUI) FindObjectOfType(typeof(MainMenuNGUI));
		matchManager = (MatchManager) FindObjectOfType(typeof(MatchManager));
		DontDestroyOnLoad(instance);
	}

	public void ShowDemoPanel(){
		GUITools.SetActiveState(GScreen_Demo,true,false);
	}

	/// <summary>
	/// The first button that matches the clicked object by reference wins; a click from any other
	/// object does nothing.
	/// </summary>
	public void OnClickEvent(GameObject go) {
		if(go == GMenu_Main_ButtonTraining) {
			StartTraining();
		} else if(go == GMenu_Main_ButtonMatch) {
			// Both teams start as human; the stadium screen's computer toggle can switch team 1 to
			// AI before a map is chosen.
			GameConfig.ai_team0 = false;
			GameConfig.ai_team1 = false;
			GUITools.SetActiveState(GMenu_SelectMap,true,false);		
		} else if(go == GMenu_Main_ButtonSettings) {
			// Marks the main-menu route, which decides where the settings back button returns.
			GameConfig.statusSettingsHardwareInGame = false;
			GUITools.SetActiveState(GMenu_SettingsHardware,true,false);		
		} else if(go == GMenu_Main_ButtonCredits) {
			GUITools.SetActiveState(GMenu_Credits,true,false);		
		} else if(go == GMenu_Main_Facebook) {
			// Each external link logs a named event to Flurry before the page opens.
			Flurry.LogExternal("Facebook");
			Application.OpenURL("https://www.facebook.com/gettheegg");		
		} else if(go == GMenu_Credits_ButtonBack) {
			GUITools.SetActiveState(GMenu_Main,true,false);		
		} else if(go == GMenu_SelectMap_ButtonBack) {
			GUITools.SetActiveState(GMenu_Main,true,false);		
		} else if(go == GMenu_SettingsHardware_ButtonBack) {
			// From the main menu, back shows the main menu alone; from the pause overlay, only the
			// settings screen is hidden and the pause overlay restored, leaving the match screens
			// untouched.
			if(!GameConfig.statusSettingsHardwareInGame) {
				GUITools.SetActiveState(GMenu_Main,true,false);		
			} else {
				GUITools.SetActiveState(GMenu_SettingsHardware,false);		
				GUITools.SetActiveState(GScreen_HUDPause,true);		
			}
		} else if(go == GMenu_SettingsHardware_Calibration) {
			GUITools.SetActiveState(GScreen_Calibration,true);
		}else if(go == GScreen_HUD_ButtonPause) {
			// The two-argument form overlays the pause screen while the HUD stays up, then the
			// match is paused.
			GUITools.SetActiveState(GScreen_HUDPause,true);		
			OnPauseGame();
		} else if(go == GScreen_HUDPause_ButtonBack) {
			GUITools.SetActiveState(GScreen_HUDPause,false);		
			OnResumeGame();
		} else if(go == GScreen_HUDPause_ButtonGameExit) {
			OnExitGame();
		} else if(go == GScreen_HUDPause_ButtonSettings) {
			// Marks the in-game route so that settings back returns to the pause overlay instead
			// of the main menu.
			GameConfig.statusSettingsHardwareInGame = true;
			GUITools.SetActiveState(GScreen_HUDPause,false);		
			GUITools.SetActiveState(GMenu_SettingsHardware,true);		
		} else if(go == GScreen_Summary_ButtonExit) {
			OnExitGame();
		} else if(go == GScreenIntroduction_ButtonExit) {
			// Resumes the match that GUIHUD paused when it opened the introduction, then hides the
			// introduction.
			OnResumeGame();
			GUITools.SetActiveState(GScreenIntroduction, false);
		} else if(go == GScreen_DemoAmazon) {
			Flurry.LogExternal("Amazon");
			Application.OpenURL("http://www.amazon.com/DRABEFEN-Get-Egg-Foosball-game/dp/B00AIJP9BS");
		} else if(go == GScreen_DemoGoogle) {
			Flurry.LogExternal("GooglePlay");
			Application.OpenURL("http://play.google.com/store/apps/details?id=com.telvalin.gettheegg");
		} else if(go == GScreen_DemoBack) {
			GUITools.SetActiveState(GMenu_SelectMap, true, false);
		} else if(go == GScreen_DemoTelvalin) {
			Flurry.LogExternal("Telvalin");
			Application.OpenURL("http://www.gamestudio.example");
		}
	}
}
