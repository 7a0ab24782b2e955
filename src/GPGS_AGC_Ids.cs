/// <summary>
/// Constant IDs for two leaderboards and ten achievements, holding the same values as the matching
/// GPGSIds fields under differently cased names, so code can use either class and get the same
/// string. Because they are const, each value is copied into calling assemblies at compile time, so
/// editing one here means rebuilding its callers too.
/// </summary>
public static class GPGS_AGC_Ids
{
	public const string Leaderboard_Maxcombo = "YOUR_LEADERBOARD_MAX_COMBO_ID"; //Max_Combo
	public const string Leaderboard_Highscore = "YOUR_LEADERBOARD_HIGH_SCORE_ID"; 	
	public const string Achievement_Vehiclemania = "YOUR_ACHIEVEMENT_VEHICLE_MANIA_ID"; //Vehicle__Mania
	public const string Achievement_Vehicle_Upgrade_1 = "YOUR_ACHIEVEMENT_VEHICLE_UPGRADES_1_ID"; //Vehicle_Upgrades_1
	public const string Achievement_Vehicle_Upgrade_2 = "YOUR_ACHIEVEMENT_VEHICLE_UPGRADES_2_ID"; //Vehicle_Upgrades_2
	public const string Achievement_Combo_Master_1 = "YOUR_ACHIEVEMENT_COMBO_MASTER_1_ID"; //Combo_Master_1
	public const string Achievement_Combo_Master_2 = "YOUR_ACHIEVEMENT_COMBO_MASTER_2_ID"; //Combo_Master_2
	public const string Achievement_Combo_Master_3 = "YOUR_ACHIEVEMENT_COMBO_MASTER_3_ID"; //Combo_Master_3
	public const string Achievement_Combo_Master_4 = "YOUR_ACHIEVEMENT_COMBO_MASTER_4_ID"; //Combo_Master_4
	public const string Achievement_Savepoint_1 = "YOUR_ACHIEVEMENT_SAVE_POINT_1_ID"; //Save_Point_1
	public const string Achievement_Savepoint_2 = "YOUR_ACHIEVEMENT_SAVE_POINT_2_ID"; //Save_Point_2
	public const string Achievement_Savepoint_3 = "YOUR_ACHIEVEMENT_SAVE_POINT_3_ID"; //Save_Point_3
}
