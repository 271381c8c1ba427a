public static class GPGSIds {
	/// <summary>
	/// Google Play Games leaderboard IDs, one for score and one for level.
	/// </summary>
	public const string leaderboard_brain_puzzle_plumber_pipes_connect_score_ranking = "YOUR_SCORE_LEADERBOARD_ID"; //Score Rank BRAIN PUZZLE: PLUMBER - Pipes Connect
	public const string leaderboard_brain_puzzle_plumber_pipes_connect_level_ranking = "YOUR_LEVEL_LEADERBOARD_ID"; //Level Rank BRAIN PUZZLE: PLUMBER - Pipes Connect
}
