/*
 * In-match HUD. Every frame it formats MatchManager.clientTime as a zero-padded mm:ss timer. Start
 * opens the introduction screen and pauses the match in training or on first play. Awake finds the
 * match and resets the time scale.
 */
using UnityEngine;

public class GUIHUD : MonoBehaviour {
	public UILabel	LabelTeam0Name;
	public UILabel 	LabelTeam1Name;
	public UILabel 	LabelCounter;
	public UILabel 	LabelTimer;

	protected MatchManager matchManager;

	private static GUIHUD instance = null;
	public static GUIHUD Instance {
		get {
			if(instance == null) {
				instance = (GUIHUD) FindObjectOfType(typeof(GUIHUD));
				if (instance == null) {
					instance = new GameObject("GUIHUD").AddComponent<GUIHUD>();
				}
			}
			return instance;
		}
	}

	void Update () {
		if (MatchManager.clientTime > 0) {
			// The cast drops fractions, e.g. 59.9 shows as 00:59, and while clientTime is zero or
			// below the label keeps its last text.
			uint localSec =(uint) MatchManager.clientTime;
			uint localMin = 0;
			uint localMinConst = 60;

			// From 60 seconds on, minutes split off, e.g. 60 gives 1 and 0, shown as "01:00", and
			// 135 gives 2 and 15, shown as "02:15".
			if (localSec >= localMinConst) {
				localMin = localSec/localMinConst;
				localSec -= localMin*localMinConst;
			}

			// Pads to two digits, e.g. 7 becomes "07"; minutes of 100 or more print all their
			// digits.
			string strMin = (localMin < 10 ? "0" : string.Empty) + localMin.ToString();
			string strSec = (localSec < 10 ? "0" : string.Empty) + localSec.ToString();

			LabelTimer.text = strMin + ":" + strSec;
		}
	}

	void Start () {
		// The saved flag makes the introduction appear only once outside training but every time
		// in training; GUIManager resumes the match when the introduction's exit button is
		// pressed.
		if (GameConfig.statusGameType == GameStatus.InTraining || PlayerPrefs.GetInt("introductionSeen", 0) == 0) {
			if (matchManager != null){
				matchManager.pauseGame();
			}
			GUITools.SetActiveState(GUIManager.Instance.GScreenIntroduction , true);
			PlayerPrefs.SetInt("introductionSeen", 1);
			PlayerPrefs.Save();		
		}
	}

	void Awake () {
		matchManager = (MatchManager) FindObjectOfType(typeof(MatchManager));
		// Restores normal speed, since GUISummary.SetWiner leaves timeScale at 0.
		Time.timeScale = 1.0f;
	}

}
