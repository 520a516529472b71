namespace WhackAMole
{
	/// <summary>
	/// Where the game loop is, which decides what a click does.
	/// </summary>
	public enum GameState
	{
		NotStarted,
		TrainingMode,
		GameMode,
		GameOver
	}
}
