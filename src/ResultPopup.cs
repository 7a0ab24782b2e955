/*
 * Builds the end-of-run result screen and handles its buttons. ResultUpdate computes the score
 * from the pickup count, best combo and distance, records new bests and adds the score to the
 * player's points. It then refreshes the upgrade button through UpgradeUpdate, checks point
 * achievements and saves. The score stays in score_ so a completed rewarded ad can grant it a
 * second time. UpgradeUpdate is re-run after every change to points so the cost text and the
 * disabled state stay current.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

public class ResultPopup : MonoBehaviour
{
    [SerializeField]
    private Text totalScoreText_;
    [SerializeField]
    private GameObject[] bestScoreGroup_;

    [SerializeField]
    private Text getObjectCntText_;
    [SerializeField]
    private Text maxComboCntText_;
    [SerializeField]
    private Text adsDoublePoint_;
    [SerializeField]
    private Transform imgAdsPoint_;
    [SerializeField]
    private Text upgradePoint_;
    [SerializeField]
    private Transform imgUpgradePoint_;
    [SerializeField]
    private GameObject upgradeDisable_;
    [SerializeField]
    private GameObject upgradeEffect_;
    [SerializeField]
    private GameObject FreeDisable_;
    [SerializeField]
    private GameObject RestartDisable_;
    [SerializeField]
    private GameObject HomeDisable_;
    [SerializeField]
    private Text pointText_;

    /// <summary>
    /// Score of the last ResultUpdate; OnClickAds reuses it as the ad reward.
    /// </summary>
    private int score_;

    //use option on GameUIManager
    public void ResultUpdate()
    {
        TORREREN_Helper.Instance.FA_LogEvent("Game_Result");
        AllVisibleBtn(true);

        TORREREN_Helper.Instance.FA_LogEvent(Defines.PLAY_MUSIC_COUNT, Defines.PLAY_MUSIC_COUNT_PNAME, TerrainManager.instance_.MusicCount);

        int combo = GameUIManager.instance_.MaxComboCount;
        int boost = GameUIManager.instance_.GetObjectCount;
        int distance = (int)TerrainManager.instance_.CurrentDistance;

        // Distance counts in whole 100-unit steps because of integer division: 20 pickups, a combo
        // of 15 and a distance of 1250 give 20 + 15 * 12 = 200.
        score_ = boost + (combo * (distance / 100));
        // The selected car's bonus percentage is added and truncated: a bonus of "10" turns 200
        // into 220.
        score_ += (int)(score_ * (double.Parse(GameManager.instance_.GetSelectCarData.cAddScore) / 100f));

        //Score
        TORREREN_Helper.Instance.FA_LogEvent(Defines.SCORE, Defines.SCORE_PNAME, score_);

        // Set only when the previous best is beaten, so the best-score graphics stay hidden on a
        // tie.
        bool bestScoreOn = false;
        
        // Best Score Update
        if (GameManager.instance_.PlayerData.bestScore_ < score_)
        {
            GameManager.instance_.PlayerData.bestScore_ = score_;
            bestScoreOn = true;
            TORREREN_Helper.Instance.FA_LogEvent(Defines.BEST_SCORE, Defines.BEST_SCORE_PNAME, score_);

            // Leaderboard scores are sent only while signed in; the local best is updated either
            // way.
            if (TORREREN_Helper.Instance.isLoginGPGS_AGC)
            {
                TORREREN_Helper.Instance.GPGS_AGC_SendLeaderboardScore(score_, "<LEADERBOARD_SCORE_ID>");
            }
        }

        // Best Combo Update
        if (GameManager.instance_.PlayerData.bestMaxCombo_ < combo)
        {
            GameManager.instance_.PlayerData.bestMaxCombo_ = combo;
            TORREREN_Helper.Instance.FA_LogEvent(Defines.BEST_COMBO, Defines.BEST_COMBO_PNAME, combo);

            if (TORREREN_Helper.Instance.isLoginGPGS_AGC)
            {
                TORREREN_Helper.Instance.GPGS_AGC_SendLeaderboardScore(combo, "<LEADERBOARD_COMBO_ID>");
            }
        }

        // On/Off Best graphic
        for (int i = 0; i < bestScoreGroup_.Length; i++)
        {
            bestScoreGroup_[i].SetActive(bestScoreOn);
        }

        // Result graphic update
        totalScoreText_.text = score_.ToString();
        getObjectCntText_.text = boost.ToString();
        maxComboCntText_.text = combo.ToString();
        // Offers twice the score for watching an ad; a finished ad adds score_ once more on top of
        // the score already granted here, which makes up that doubled amount.
        adsDoublePoint_.text = (score_ * 2).ToString();

        // Right-aligns the coin icon against the number: its x is 180 minus the text's preferred
        // width, measured after the text above is set.
        imgAdsPoint_.localPosition = new Vector3(180f - adsDoublePoint_.preferredWidth,
                                                 imgAdsPoint_.transform.localPosition.y,
                                                 imgAdsPoint_.transform.localPosition.z);

        // Save current point system
        GameManager.instance_.PlayerData.currentPoint_ += score_;

        // Level Update
        UpgradeUpdate();

        //---------Gold Unlock Achievement------------------------
        if (TORREREN_Helper.Instance.isLoginGPGS_AGC)
        {
            // These checks run after the score has been added, and each threshold is tested on its
            // own, so one result can unlock several achievements.
            if (GameManager.instance_.PlayerData.currentPoint_ >= 10000)
            {
                TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("<ACHIEVEMENT_POINTS_10K_ID>", 100f);
            }

            if (GameManager.instance_.PlayerData.currentPoint_ >= 100000)
            {
                TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("<ACHIEVEMENT_POINTS_100K_ID>", 100f);
            }

            if (GameManager.instance_.PlayerData.currentPoint_ >= 1000000)
            {
                TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("<ACHIEVEMENT_POINTS_1M_ID>", 100f);
            }
        }       
        //---------Gold Unlock Achievement------------------------

        // Point update
        GameManager.instance_.SavePlayerData(false);

        // current Point display
        if (GameManager.instance_.PlayerData.currentPoint_ > 1000f || GameManager.instance_.PlayerData.currentPoint_ < -1000f)
        {
            // Above 1000 in size the "0,000" pattern inserts group separators, so 12345 shows as
            // 12,345; smaller values use plain ToString.
            pointText_.text = string.Format("{0:0,000}", GameManager.instance_.PlayerData.currentPoint_);
        }
        else
        {
            pointText_.text = GameManager.instance_.PlayerData.currentPoint_.ToString();
        }

        // Invoke finds the method by name, so renaming ReviewNMoregameNAds breaks this one-second
        // delayed call.
        Invoke("ReviewNMoregameNAds", 1f);
    }

    private void ReviewNMoregameNAds()
    {
        GameManager.instance_.CheckReviewNMoregameNAds();
    }

    public void AllVisibleBtn(bool _active)
    {
        FreeDisable_.SetActive(_active);
        RestartDisable_.SetActive(_active);
        HomeDisable_.SetActive(_active);
    }

    //use option on ResultPopup
    public void UpgradeUpdate()
    {
        // Finds the saved record of the currently selected car by name; its level decides the cost
        // and the MAX state.
        GameData.CAR_DATA carDT = GameManager.instance_.PlayerData.carDataList_.Find(c => c.carName_ == GameManager.instance_.GetSelectCarData.cCarName);

        // max level check
        if (carDT.carLV_ == Defines.CAR_MAX_LEVEL)
        {
            // At max level the button is disabled, the cost text reads MAX and the coin icon is
            // hidden.
            upgradeDisable_.SetActive(true);
            upgradePoint_.text = "MAX";
            imgUpgradePoint_.gameObject.SetActive(false);
        }
        else
        {
            imgUpgradePoint_.gameObject.SetActive(true);
            // Cost of the next level comes from the game manager, keyed by the current level.
            int cost = GameManager.instance_.UpgradeCost(carDT.carLV_);
            upgradePoint_.text = cost.ToString();

            imgUpgradePoint_.localPosition = new Vector3(180f - upgradePoint_.preferredWidth,
                                                         imgAdsPoint_.transform.localPosition.y,
                                                         imgAdsPoint_.transform.localPosition.z);

            // current coin check
            if (GameManager.instance_.PlayerData.currentPoint_ < cost)
            {
                // Disabled when points fall short of the cost; an equal balance leaves it enabled,
                // matching the >= check in OnClickUpgradeBtn.
                upgradeDisable_.SetActive(true);
            }
            else
            {
                upgradeDisable_.SetActive(false);
            }
        }

        // current Point display
        if (GameManager.instance_.PlayerData.currentPoint_ > 1000f || GameManager.instance_.PlayerData.currentPoint_ < -1000f)
        {
            // Repeats the point display because UpgradeUpdate also runs on its own after an
            // upgrade or an ad reward changes points.
            pointText_.text = string.Format("{0:0,000}", GameManager.instance_.PlayerData.currentPoint_);
        }
        else
        {
            pointText_.text = GameManager.instance_.PlayerData.currentPoint_.ToString();
        }
    }

    //use option on ResultPopup
    public void OnClickUpgradeBtn()
    {
        GameData.CAR_DATA carDT = GameManager.instance_.PlayerData.carDataList_.Find(c => c.carName_ == GameManager.instance_.GetSelectCarData.cCarName);

        if (GameManager.instance_.PlayerData.currentPoint_ >= GameManager.instance_.UpgradeCost(carDT.carLV_))
        {
            bool isLvUp = false;
            // The cost is taken before the level-up call; the scan then finds the selected car's
            // name and the break limits CarLevelUp to one call.
            GameManager.instance_.PlayerData.currentPoint_ -= GameManager.instance_.UpgradeCost(carDT.carLV_);
            for (int i = 0; i < GameManager.instance_.PlayerData.carDataList_.Count; i++)
            {
                if (GameManager.instance_.PlayerData.carDataList_[i].carName_ == carDT.carName_)
                {
                    isLvUp = GameManager.instance_.PlayerData.CarLevelUp(carDT.carName_);
                    GameUIManager.instance_.UpdateLobbyUI();
                    break;
                }
            }

            // The effect, the save and the refresh happen only when the level-up reported success.
            if (isLvUp)
            {
                upgradeEffect_.SetActive(true);
                GameManager.instance_.SavePlayerData(false);
                UpgradeUpdate();

                //------------------car upgrade achievement---------------------------
                if (TORREREN_Helper.Instance.isLoginGPGS_AGC && PlayerPrefs.HasKey("FirstUpgrade"))
                {
                    // Analytics and achievements here need sign-in and an existing FirstUpgrade
                    // preference key; without the key neither runs.
                    TORREREN_Helper.Instance.FA_LogEvent(Defines.UPGRADE, Defines.UPGRADE_PNAME, GameManager.instance_.DefineCarSelect());
                    // 0 means the first upgrade has not been rewarded yet; after unlocking, the
                    // key becomes 1, so later upgrades check whether every car has reached max
                    // level.
                    if (PlayerPrefs.GetInt("FirstUpgrade") == 0)
                    {
                        TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("<ACHIEVEMENT_FIRST_UPGRADE_ID>", 100f);
                        PlayerPrefs.SetInt("FirstUpgrade", 1);
                    }
                    else
                    {
                        var lvCheck = GameManager.instance_.PlayerData.carDataList_.FindAll(c => c.carLV_ == Defines.CAR_MAX_LEVEL);
                        if (lvCheck.Count == GameManager.instance_.PlayerData.carDataList_.Count)
                        {
                            TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("<ACHIEVEMENT_MAX_UPGRADE_ID>", 100f);
                        }
                    }
                }
                //------------------car upgrade achievement---------------------------
            }
        }
    }

    /// <summary>
    /// Only this method turns the upgrade effect off; OnClickUpgradeBtn only switches it on.
    /// </summary>
    public void UpgradeEffectDisable()
    {
        upgradeEffect_.SetActive(false);
    }

    public void OnClickLobby()
    {
        TORREREN_Helper.Instance.FA_LogEvent(Defines.RESULT_SELECT, Defines.RESULT_SELECT_PNAME, Defines.RESULT_LOBBY);
        // Going to the lobby and restarting are both state changes requested from the game
        // manager.
        GameManager.instance_.CurrentState(GameManager.GAME_STATE.READY);
    }

    public void OnClickRestart()
    {
        TORREREN_Helper.Instance.FA_LogEvent(Defines.RESULT_SELECT, Defines.RESULT_SELECT_PNAME, Defines.RESULT_RESTART);
        GameManager.instance_.CurrentState(GameManager.GAME_STATE.RESTART);
    }

    public void OnClickAds()
    {
        TORREREN_Helper.Instance.FA_LogEvent(Defines.RESULT_SELECT, Defines.RESULT_SELECT_PNAME, Defines.RESULT_ADS);
        // The loading overlay is shown first and ended on every path: at once when no video ad is
        // available, or else inside the ad callback whatever its result.
        LoadingManager.instance_.Loading();
        if (TORREREN_Helper.Instance.isVideoAdsAble)
        {
            TORREREN_Helper.Instance.ShowRewardedAds(delegate (bool _result) {

                if (_result == true)
                {
                    TORREREN_Helper.Instance.FA_LogEvent(Defines.ADS_COMPLETE);
                    // A completed ad grants the same score again, saves, and refreshes the upgrade
                    // state because points went up.
                    GameManager.instance_.PlayerData.currentPoint_ += score_;
                    GameManager.instance_.SavePlayerData(false);
                    UpgradeUpdate();
                    FreeDisable_.SetActive(true);
                }

                LoadingManager.instance_.LoadEnd();
            });
        }
        else
        {
            LoadingManager.instance_.LoadEnd();
        }
    }
}
