// This file is generated. Do not modify by hand.
// XML resource file path: res/values/games-ids.xml

public static class GPGSIds
{
	/// <summary>
	/// Leaderboard ids come first, then achievements. Each trailing comment gives the console name
	/// of that entry.
	/// </summary>
	public const string leaderboard_max_combo = "YOUR_LEADERBOARD_MAX_COMBO_ID"; //Max_Combo
	public const string leaderboard_high_score = "YOUR_LEADERBOARD_HIGH_SCORE_ID"; //High_Score	
	public const string achievement_vehicle_mania = "YOUR_ACHIEVEMENT_VEHICLE_MANIA_ID"; //Vehicle__Mania
	/// <summary>
	/// Numbered entries are separate achievements in one series. Each has its own id.
	/// </summary>
	public const string achievement_vehicle_upgrades_1 = "YOUR_ACHIEVEMENT_VEHICLE_UPGRADES_1_ID"; //Vehicle_Upgrades_1
	public const string achievement_vehicle_upgrades_2 = "YOUR_ACHIEVEMENT_VEHICLE_UPGRADES_2_ID"; //Vehicle_Upgrades_2
	public const string achievement_combo_master_1 = "YOUR_ACHIEVEMENT_COMBO_MASTER_1_ID"; //Combo_Master_1
	public const string achievement_combo_master_2 = "YOUR_ACHIEVEMENT_COMBO_MASTER_2_ID"; //Combo_Master_2
	public const string achievement_combo_master_3 = "YOUR_ACHIEVEMENT_COMBO_MASTER_3_ID"; //Combo_Master_3
	public const string achievement_combo_master_4 = "YOUR_ACHIEVEMENT_COMBO_MASTER_4_ID"; //Combo_Master_4
	public const string achievement_save_point_1 = "YOUR_ACHIEVEMENT_SAVE_POINT_1_ID"; //Save_Point_1
	public const string achievement_save_point_2 = "YOUR_ACHIEVEMENT_SAVE_POINT_2_ID"; //Save_Point_2
	public const string achievement_save_point_3 = "YOUR_ACHIEVEMENT_SAVE_POINT_3_ID"; //Save_Point_3
}
