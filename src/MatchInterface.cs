/// <summary>
/// What pawns, balls, gates, power-ups and menus ask of the match.
/// </summary>
public interface MatchInterface {
	bool isGameHost();
	bool isNetworkGame();
	string getNetworkPlayerID();
	TeamManager getTeamManager();
	BallManager getBallManager();
	FXManager getFXManager();
	void onGoal(GatePawn gatePawn, BallPawn ballPawn);
	void onOut();
	void pauseGame();
	void resumeGame();
	void onExitGame();
}
