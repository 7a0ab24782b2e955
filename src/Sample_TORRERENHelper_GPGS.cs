/*
 * Sets up Google sign-in, waits a fixed three seconds for it, then asks for the user's nickname
 * and picture through callbacks. The public methods forward leaderboard scores, achievement
 * unlocks and sign-out to the helper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Sample_TORRERENHelper_GPGS : MonoBehaviour
{
    IEnumerator Start()
    {
        // 구글 인증 초기화
        TORREREN_Helper.Instance.Init_GPGS_AGC_WithoutNEON();

        // 인증 대기 코르틴
        yield return new WaitForSeconds(3.0f);

        // 인증 절차 완료 후 유저정보 취득 방법
        string nickName = string.Empty;
        TORREREN_Helper.Instance.GPGS_AGC_GetUserNickName((_result) => {
            // A null or empty nickname leaves nickName as string.Empty.
            if(!string.IsNullOrEmpty(_result))
            {
                nickName = _result;
            }
        });

        Sprite userPic = null;
        TORREREN_Helper.Instance.GPGS_AGC_GetUserPic((_result) => {
            // A null picture leaves userPic null.
            if(_result != null)
            {
                userPic = _result;
            }
        });
    }

    // 리더보드 스코어 등록
    public void SendLeaderBoardScore(long _score, string _leaderBoardID)
    {
        TORREREN_Helper.Instance.GPGS_AGC_SendLeaderboardScore(_score, _leaderBoardID);
    }

    // 업적 달성 등록
    public void UnLockAchievment(string _achievementID)
    {
        TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement(_achievementID);
    }

    // GPGS 로그아웃
    public void SignOut_GPGS()
    {
        TORREREN_Helper.Instance.GPGS_SignOut();
    }
}
