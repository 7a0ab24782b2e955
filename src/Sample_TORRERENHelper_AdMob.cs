using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Sample_TORRERENHelper_AdMob : MonoBehaviour
{
    /// <summary>
    /// The three-second wait does not confirm that any ad finished loading, so each show method
    /// checks the helper's ready flags first.
    /// </summary>
    IEnumerator Start()
    {
        // 광고 매니저 초기화
        TORREREN_Helper.Instance.Init_AdMobRewardAds();
        TORREREN_Helper.Instance.Init_AdMobInterstitialAds();
        TORREREN_Helper.Instance.Init_AdMobBannerAds(AdSize.SmartBanner, AdPosition.Bottom);

        // 광고 로딩 대기(로딩 전엔 광고표시 불가능)
        yield return new WaitForSeconds(3.0f);
    }

    // 리워드광고 표시 예제
    public void ShowRewardAds()
    {
        // The reward belongs only in the branch where the callback passes true.
        if(TORREREN_Helper.Instance.isVideoAdsAble)
            TORREREN_Helper.Instance.ShowRewardedAds((_result) => {
                if(_result)
                {
                    // 광고 시청 성공시 처리
                }
            });
    }

    // 전면광고 표시 예제
    public void ShowInterstitialAds()
    {
        if(TORREREN_Helper.Instance.isViewInterAdsAble)
            TORREREN_Helper.Instance.ShowInterAds();
    }

    // 배너광고 표시 예제
    public void ShowBannerAds()
    {
        // This only reveals a banner that is already loaded; it does not request a new one.
        if(TORREREN_Helper.Instance.isBannerLoaded)
            TORREREN_Helper.Instance.SetVisibleBannerAds(true);
    }
}
