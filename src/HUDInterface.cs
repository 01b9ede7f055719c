/*
 * Callbacks a match sends its heads-up display: both teams' names, AI flags and colours at setup,
 * then start, countdown, goals, outs, errors and final scores.
 */
using UnityEngine;

/// <summary>
/// What the match tells the heads-up display.
/// </summary>
public interface HUDInterface {
	void onInit(string team0_Name, bool team0_isAI, Color team0_color,
				string team1_Name, bool team1_isAI, Color team1_color);
	void onMatchEnd(float matchTime, int team0_score, int team1_score);
	void onGoal(int scoringTeam_id, int scoringTeam_score);
	void onOut();
	void onMatchStart();
	void onCounter(int nr);
	void onNetworkError(MatchManager.NetworkErrorType errorType);
}
