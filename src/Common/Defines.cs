/*
 * Central constants shared across the game: resource path prefixes, shooting directions, server
 * names, object tags, tuning numbers, dialog texts, and event keys paired with their parameter
 * names and values. Everything here is const, so the literals are compiled into each caller and a
 * change needs those callers rebuilt.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Common
{
    public static class Defines
    {
        /// <summary>
        /// Prefixes end with a slash so an asset name can be appended directly.
        /// </summary>
        public const string PREFAB_RESOURCE_PATH = "Prefabs/";
        public const string SOUND_FILE_PATH = "Sound/";


        /// <summary>
        /// Values run left to right, upper row 0-2 then lower row 3-5, so value / 3 gives the row
        /// and value % 3 the column; LOWER_RIGHT (5) gives row 1, column 2.
        /// </summary>
        public enum SHOOTING_WAY : int
        {            
            UPPER_LEFT = 0,
            UPPER_CENTER = 1,
            UPPER_RIGHT = 2,
            LOWER_LEFT = 3,
            LOWER_CENTER = 4,
            LOWER_RIGHT = 5
        }

        /// <summary>
        /// Groups the server name strings; it holds only consts, so it never needs to be
        /// instantiated to reach them.
        /// </summary>
        public struct constServerName
        {
            public const string Dev = "dev";
            public const string QA = "qa";
            public const string Live = "live";
        }

        public const string RESOURCE_LAUNCH_OBJECT = "block";


        /// <summary>
        /// These must match the tag names set on GameObjects, case included, or tag comparisons
        /// will not succeed.
        /// </summary>
        public const string TAG_PLAYER = "Player";
        public const string TAG_ITEM_1 = "BOOST";
        public const string TAG_ITEM_2 = "D_BOOST";
        public const string TAG_OBSTACLES = "OBSTACLES01";
        public const string TAG_SCHANZE = "SCHANZE";

        public const float MAGNETIC_KEEP_TIME = 3.5f;

        public const float BACKGROUND_OBJ_DISTANCE = 60f;

        public const float ROAD_BLANK_DISTANCE = 3f;

        public const float MOVE_DISTANCE = 1.7f;

        public const float MUSIC_LOAD_DELAYTIME = 1f;

        public const float CHARACTER_START_NODE = 4f;
        
        public const float ROAD_BOTTOM_POSITION = -4.5f;

        public const float ITEM_VALUE = 1.5f;

        public const int CAR_MAX_LEVEL = 10;

        public const int COMBO_1 = 30;
        public const int COMBO_2 = 50;


        public const string POINT_ENOUGH = "There are not enough points.";
        public const string APP_EXIT = "Are you sure you want to quit the app?";
        public const string CAR_LOCK = "The car is locked and can not be played.";
        public const string ADS_LOOK_CANCEL = "못봐!";


        //  OPEN
        public const string POLICY = "AgreePolicy";
        /// <summary>
        /// From here on, each group pairs a key string with a _PNAME parameter-name string and,
        /// where given, the value strings that go with it, such as PAUSE_HOME and PAUSE_RESUME for
        /// PAUSE_SELECT.
        /// </summary>
        public const string APPOPEN = "App_Open";

        // First connect
        public const string ACCOUNT = "Account_Check";
        public const string ACCOUNT_PNAME = "Success";
        public const string ACCOUNT_EXISTING = "Existing";
        public const string ACCOUNT_NEW = "New";

        // Lobby
        public const string GAME_START = "Game_Start";
        public const string GAME_START_PNAME = "GameStart";
        public const string UPGRADE = "Vehicle_Upgrade";
        public const string UPGRADE_PNAME = "Upgrade";
        public const string VEHICLE_BUY = "Buy_Vehicle";
        public const string VEHICLE_BUY_PNAME = "BuyEquipments";
        public const string VEHICLE_1 = "vehicle1";
        public const string VEHICLE_2 = "vehicle2";
        public const string VEHICLE_3 = "vehicle3";

        public const string BEST_COMBO = "Highest_Combo";
        public const string BEST_COMBO_PNAME = "HighestCombo";
        public const string BEST_SCORE = "Highest_Score";
        public const string BEST_SCORE_PNAME = "HighestScore";
        

        //Pause
        public const string PAUSE_SELECT = "Pause_Choice";
        public const string PAUSE_SELECT_PNAME = "PauseChoice";
        public const string PAUSE_HOME = "Home";
        public const string PAUSE_RESUME = "Resume";

        // Gameover
        public const string GAMEOVER_REASON = "Gameover_Reason";
        public const string GAMEOVER_REASON_PNAME = "GameoverReason";
        public const string REASON_ZERO = "Zero";
        public const string REASON_FAIL = "Fail";

        // Result
        public const string RESULT_SELECT = "Result_Choice";
        public const string RESULT_SELECT_PNAME = "Choice";        
        public const string RESULT_LOBBY = "Lobby";
        public const string RESULT_RESTART = "Restart";
        public const string RESULT_ADS = "Advertisment";

        /// <summary>
        /// A key with no _PNAME or value constants of its own.
        /// </summary>
        public const string ADS_COMPLETE = "Double_Advertisment_Complete";

        // APP CLOSE
        public const string APPCLOSE = "App_Close";

        public const string SCORE = "Score";
        /// <summary>
        /// Unlike the other parameter names, this one ends with an underscore.
        /// </summary>
        public const string SCORE_PNAME = "Score_";

        public const string PLAY_MUSIC_COUNT = "Play_Music_Count";
        public const string PLAY_MUSIC_COUNT_PNAME = "Last_Stage";

    }
}
