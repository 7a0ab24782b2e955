/*
 * Starts the helper, then logs in, loads the more-games popup and recovers unfinished in-app
 * purchases, all keyed off the NowUseLogin choice set in the inspector. Start passes a callback to
 * InitHelper, and everything else runs only after that callback fires. The callback starts
 * LoadGameProcess, which logs in, loads the popup and hands unfinished purchases to
 * Check_UnFinishedPurchase. That method then finishes them one per frame in
 * UnFinishedPurchase_Consume. ShowMoreGame, BuyItem and SendCS_Mail are public entry points that
 * forward to the helper singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TORRERENHelper.MiniJSON;

public class Sample_TORRERENHelper : MonoBehaviour
{
    public enum UseLogin
    {
        NotUse = 0,
        SNS_Guest,
        GamePlay_Guest
    }

    public UseLogin NowUseLogin;

    void Start()
    {
        TORREREN_Helper.Instance.InitHelper(() => {
            Debug.Log("TORREREN_Helper Init Complete!");

            // Only GamePlay_Guest passes true; NotUse and SNS_Guest both pass false.
            if(NowUseLogin == UseLogin.GamePlay_Guest)
                TORREREN_Helper.Instance.PPPlug_Init(true);
            else
                TORREREN_Helper.Instance.PPPlug_Init(false);
            
            // Starting the coroutine here, not in Start, ensures login and purchase recovery never
            // run before helper init completes.
            StartCoroutine(LoadGameProcess());
        });
    }

    IEnumerator LoadGameProcess()
    {
        // Waits 0.1 seconds of scaled game time before the login call.
        yield return new WaitForSeconds(0.1f);

        // NotUse matches neither branch, so no login call is made, but the popup load and purchase
        // retry still run.
        if(NowUseLogin == UseLogin.SNS_Guest)
            TORREREN_Helper.Instance.PPPlug_LoginGuest();
        else if(NowUseLogin == UseLogin.GamePlay_Guest)
            TORREREN_Helper.Instance.PPPlugin_LoginGameCenter();

        TORREREN_Helper.Instance.Init_MoreGame(600.0f);

        // The retry result and the list of unfinished purchases arrive at
        // Check_UnFinishedPurchase.
        TORREREN_Helper.Instance.IAP_RetryPurchase(new System.Action<bool, List<object>>(Check_UnFinishedPurchase));
    }

    public void ShowMoreGame()
    {
        if(TORREREN_Helper.Instance.isLoadedMoreGame)
        {
            TORREREN_Helper.Instance.ShowPopup_MoreGame();
        }
    }

    #region IAP CLASS
    // 아이템 구매 예제 코드
    private void Check_UnFinishedPurchase(bool _ckResult, List<object> _listUnFinish)
    {
        // A false result or an empty list starts nothing.
        if(_ckResult)
        {
            if(_listUnFinish.Count > 0)
                StartCoroutine(UnFinishedPurchase_Consume(_listUnFinish));
        }
    }

    IEnumerator UnFinishedPurchase_Consume(List<object> _listUnFinish)
    {
        int finishedCnt = 0;

        // One purchase is finished per frame, so three entries take three frames. Each entry must
        // be a dictionary with pay_id and transaction_id keys, since the indexer throws on a
        // missing key.
        while(finishedCnt < _listUnFinish.Count)
        {
            int ckIdx = finishedCnt;
            var _data = _listUnFinish[finishedCnt] as Dictionary<string, object>;

            Debug.Log($"UnFinishedPurchase Info\n{Json.Serialize(_data)}");
            finishedCnt++;
            
            string payId = _data["pay_id"].ToString();
            string transactionId = _data["transaction_id"].ToString();

            TORREREN_Helper.Instance.IAP_FinishPurchase(transactionId, payId);

            yield return null;
        }
    }

    public void BuyItem(string _itemID)
    {
        TORREREN_Helper.Instance.IAP_PurchaseItem(_itemID, (_iapResult, _data) => {
            // On success the current purchase is consumed; the failure branch does nothing.
            if(_iapResult)
            {
                Debug.Log($"UnFinishedPurchase Info\n{Json.Serialize(_data)}");

                string payId = _data["developer_payload"].ToString();
                string transactionId = _data["purchase_token"].ToString();

                // 인앱 구매 무사 완료 처리
                TORREREN_Helper.Instance.IAP_Consume_NowPurchase();
            }
            else
            {
                // 인앱 구매 실패 처리
            }
        });
    }
    #endregion

    public void SendCS_Mail()
    {
        TORREREN_Helper.Instance.TORREREN_MailCS("게임이름", "유저id", "앱버전");
    }
}
