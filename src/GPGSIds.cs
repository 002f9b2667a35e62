/// <summary>
/// Holds ten achievement identifiers and one leaderboard identifier as string constants. Const
/// values are copied into callers at compile time, so changing one means rebuilding every assembly
/// that reads it.
/// </summary>
public static class GPGSIds {
	public const string achievement_star_collector = "YOUR_ACHIEVEMENT_STAR_COLLECTOR_ID";
	public const string achievement_shapes = "YOUR_ACHIEVEMENT_SHAPES_ID";
	/// <summary>
	/// The only leaderboard entry; every other field is an achievement.
	/// </summary>
	public const string leaderboard_high_scores = "YOUR_LEADERBOARD_HIGH_SCORES_ID";
	public const string achievement_block_destroyer = "YOUR_ACHIEVEMENT_BLOCK_DESTROYER_ID";
	public const string achievement_not_bad = "YOUR_ACHIEVEMENT_NOT_BAD_ID";
	public const string achievement_play_different = "YOUR_ACHIEVEMENT_PLAY_DIFFERENT_ID";
	public const string achievement_no_way = "YOUR_ACHIEVEMENT_NO_WAY_ID";
	public const string achievement_billiard_lover = "YOUR_ACHIEVEMENT_BILLIARD_LOVER_ID";
	public const string achievement_collect_em_all = "YOUR_ACHIEVEMENT_COLLECT_EM_ALL_ID";
	public const string achievement_surprise = "YOUR_ACHIEVEMENT_SURPRISE_ID";
	public const string achievement_master_of_slingshot = "YOUR_ACHIEVEMENT_MASTER_OF_SLINGSHOT_ID";
}
