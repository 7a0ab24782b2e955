/*
 * Button handlers that open the platform's achievements and leaderboards screens through the
 * helper.
 */
using UnityEngine;

public class GooglePopup : MonoBehaviour
{
    public void OnClickAchive()
    {
        TORREREN_Helper.Instance.GPGS_AGC_ShowAchievementUI();
    }

    public void OnClickLeader()
    {
        TORREREN_Helper.Instance.GPGS_AGC_ShowLeaderboardUI(string.Empty);
    }
}
