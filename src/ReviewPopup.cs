/*
 * Handles the review prompt's three answers. Declining or reviewing sets and saves the isReview_
 * flag. Later sets only reviewLater_ on the game manager and saves nothing.
 */
using UnityEngine;

public class ReviewPopup : MonoBehaviour
{
    public void OnClickNoBtn()
    {
        GameManager.instance_.PlayerData.isReview_ = true;
        GameManager.instance_.SavePlayerData(false);
        GameUIManager.instance_.ReviewPopupClose();
    }

    public void OnClickLaterBtn()
    {
        GameManager.instance_.reviewLater_ = true;
        GameUIManager.instance_.ReviewPopupClose();
    }

    public void OnClickReview()
    {
        GameUIManager.instance_.ReviewPopupClose();
        GameManager.instance_.PlayerData.isReview_ = true;
        GameManager.instance_.SavePlayerData(false);
        // The store page opens only after the flag is saved.
        Application.OpenURL("market://details?id=com.obberex.glowwheels");
    }
}
