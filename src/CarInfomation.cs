/*
 * Shows the selected car's name, HP and lock state, and lets the player buy a locked car with
 * points. SetCarInformation takes the selected car's static entry from the game manager and the
 * player's saved record for the same car. UpdateCarInfo then works out the shown HP and the lock
 * flag from that record's level, and LockInfo shows or hides the price panel. OnClickBuyCar spends
 * points, raises the car's level, saves, and re-runs SetCarInformation so this view and the lobby
 * show the purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

public class CarInfomation : MonoBehaviour
{
    [SerializeField]
    private Text carName_;
    [SerializeField]
    private Text hpGage_;
    [SerializeField]
    private GameObject lockInfo_;
    [SerializeField]
    private Transform lockPoint_;
    [SerializeField]
    private Text lockGold_;

    /// <summary>
    /// Static car entry read on each refresh; its numeric fields are strings parsed with
    /// double.Parse.
    /// </summary>
    private XMLNeonRacingCarDataDataSetEntity carInfo_;
    /// <summary>
    /// The player's saved record for the same car, matched by name; its level drives the HP shown
    /// and the lock flag.
    /// </summary>
    private GameData.CAR_DATA carData_;
    /// <summary>
    /// True while the matched car's level is 0; other managers read it through IsCarLock.
    /// </summary>
    private bool carLock_;

    //use on SelectManager, UpgradeManager
    public bool IsCarLock
    {
        get { return carLock_; }
    }

    //use on SelectManager
    public void SetCarInformation()
    {
        carInfo_ = GameManager.instance_.GetSelectCarData;
        carData_ = GameManager.instance_.PlayerData.carDataList_.Find(c => c.carName_ == carInfo_.cCarName);
        UpdateCarInfo();
    }

    private void UpdateCarInfo(bool _lock = false)
    {
        // Before SetCarInformation has run, carInfo_ is null and nothing is drawn.
        if(carInfo_ == null)
        {
            return;
        }

        carName_.text = carInfo_.cCarName;

        //--------upgrade plus value---------------------------
        int upgradeVal = 0;
        if (carData_.carLV_ > 1)
        {
            // Each level above 1 adds the per-level HP, truncated to an int before multiplying:
            // default "100", upgrade "5.7" and level 3 give 2 * 5 = 10, so the gauge shows 110.
            upgradeVal = (carData_.carLV_ - 1) * (int)double.Parse(carInfo_.cUpgradeHP);
        }
        //--------upgrade plus value---------------------------

        hpGage_.text = string.Format("{0:0}", ((int)double.Parse(carInfo_.cDefaultHP) + upgradeVal));
        
        // Level 0 is the locked state; any level of 1 or more counts as owned.
        if(carData_.carLV_ == 0)
        {
            carLock_ = true;
        }
        else
        {
            carLock_ = false;
        }

        LockInfo(carLock_);
    }

    private void LockInfo(bool _active)
    {
        lockInfo_.SetActive(_active);
        lockGold_.text = ((int)double.Parse(carInfo_.cBuyPrice)).ToString();

        Vector3 tempPos = lockPoint_.transform.localPosition;
        // Offsets the lock icon by half the price text's width: preferredWidth is measured from
        // the text set just above, so a 60-unit price puts the icon at x = -27.5. Setting the text
        // after this line would use the old width.
        tempPos.x = -(lockGold_.preferredWidth / 2f) + 2.5f;
        lockPoint_.transform.localPosition = tempPos;
    }

    public void OnClickBuyCar()
    {
        float carPrice = (float)double.Parse(carInfo_.cBuyPrice);

        // The comparison is strict, so a balance exactly equal to the price opens the
        // not-enough-points dialog.
        if (GameManager.instance_.PlayerData.currentPoint_ > carPrice)
        {
            // Buying is a level-up from 0 to 1; points are taken only when the level-up reports
            // success.
            bool isLvUp = GameManager.instance_.PlayerData.CarLevelUp(carInfo_.cCarName);

            if (isLvUp)
            {
                GameManager.instance_.PlayerData.currentPoint_ -= carPrice;
                GameManager.instance_.SavePlayerData(false);
                SetCarInformation();
                GameUIManager.instance_.UpdateLobbyUI();

                if (TORREREN_Helper.Instance.isLoginGPGS_AGC)
                {
                    TORREREN_Helper.Instance.FA_LogEvent(Defines.VEHICLE_BUY, Defines.VEHICLE_BUY_PNAME, GameManager.instance_.DefineCarSelect());

                    //---------All car Unlock Achievement------------------------
                    var lvCheck = GameManager.instance_.PlayerData.carDataList_.FindAll(c => c.carLV_ > 0);

                    // The achievement is sent when exactly two cars in the player's list have a
                    // level above 0.
                    if (lvCheck.Count == 2)
                    {
                        TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("<ACHIEVEMENT_ALL_CARS_ID>", 100f);
                    }
                    //---------All car Unlock Achievement------------------------
                }
            }
        }
        else
        {
            // The true argument picks the single-button layout of the system popup.
            GameUIManager.instance_.SystemPopup.SetDialog(Defines.POINT_ENOUGH, true);
        }
    }
}
