/// <summary>
/// Where the player is: the menus, a training game or a match.
/// </summary>
public enum GameStatus {
	InMainMenu,
	InTraining,
	InMatch
}
