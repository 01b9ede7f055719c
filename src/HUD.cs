/*
 * Turns match events into NGUI screen updates for the match logic. onInit must run first, because
 * it shows the HUD, resets the scoreboard and stores the team names that onMatchEnd later writes
 * on the summary screen. onGoal keeps both scores locally and rewrites the whole scoreboard from
 * them. Start, countdown, out and goal events flash text in the same splash container, and a
 * network error opens a localized dialog.
 */
using UnityEngine;

public class HUD : MonoBehaviour, HUDInterface {
	protected MatchManager matchManager ;
	
	void  Awake (){
		matchManager = (MatchManager) FindObjectOfType(typeof(MatchManager));	
	}
	
	void Start () {
	}
	
	/// <summary>
	/// Kept from onInit because onMatchEnd receives only the scores.
	/// </summary>
	string team0_Name;
	string team1_Name;

	public void onInit(string team0_Name, bool team0_isAI, Color team0_color,
						string team1_Name, bool team1_isAI, Color team1_color){
		this.team0_Name = team0_Name;
		this.team1_Name = team1_Name;
		
		GUITools.SetActiveState(GUIManager.Instance.GScreen_HUD, true, false);
		
		GUIHUD.Instance.LabelTeam0Name.text = team0_Name;
		GUIHUD.Instance.LabelTeam1Name.text = team1_Name;
		
		GUIHUD.Instance.LabelCounter.text = "0      0";
	}
	
	public void onMatchEnd(float matchTime, int team0_score, int team1_score){
		GUITools.SetActiveState(GUIManager.Instance.GScreen_Summary, true, false);
		 
		GUISummary.Instance.LabelCounter.text = team0_score + ":" + team1_score;

		GUISummary.Instance.LabelTeam0Name.text = team0_Name;
		GUISummary.Instance.LabelTeam1Name.text = team1_Name;
		
		bool team0_winner = false;
		// A tie counts as a team 0 win, so 2:2 passes true to SetWiner.
		if(team0_score >= team1_score)
			team0_winner = true;
		 
		GUISummary.Instance.SetWiner(team0_winner);
	}
	
	int team0_Score;
	int team1_Score;
	
	/// <summary>
	/// Any id other than 0 updates team 1, and the score passed in is that team's new total, not an
	/// increment.
	/// </summary>
	public void onGoal (int scoringTeam_id, int scoringTeam_score ){	
		
		// Atualiza score
		if( scoringTeam_id == 0)
			this.team0_Score = scoringTeam_score;
		else
			this.team1_Score = scoringTeam_score;
		
		// Mostra Splash text
		GUISplashText.Instance.Show("ContainerSplashText", "GOAL!", 1);

		// Muda valores do placar
		GUIHUD.Instance.LabelCounter.text = team0_Score + "      " + team1_Score;
	}
	
	public void onOut (){
		GUISplashText.Instance.Show("ContainerSplashText", "OUT", 1);
	}
	
	public void onMatchStart (){
		GUISplashText.Instance.Show("ContainerSplashText", "START", 1);
	}
	
	public void onCounter (int nr){
		GUISplashText.Instance.Show("ContainerSplashText", nr.ToString(), 1);
	}

    public void onNetworkError(MatchManager.NetworkErrorType errorType){
        // The key is built from the enum value's name, e.g. value X looks up NetworkError_X.
        string msg = Localization.instance.Get("NetworkError_" + errorType);
		
		GameObject dialogBoxInstance = new GameObject("DialogBoxInstance");			
		DialogBox dialogBox= dialogBoxInstance.AddComponent<DialogBox>();
		dialogBox.Aplly(msg,  this.OnNetworkErrorCallback); 
	}
	
	public void OnNetworkErrorCallback(){	
		// Leaves the match as the pause menu's Exit does, back to the main menu.
		GUIManager.Instance.SendMessage("OnExitGame");
	}
}
