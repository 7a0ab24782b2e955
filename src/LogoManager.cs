/*
 * Runs the startup screen: a logo fades in and out, GOS_Helper is started, then the title fades
 * in. Entry is gated on the "AgreePolicy" key in PlayerPrefs. When the key exists, the checkbox
 * buttons are hidden and the game is entered one second after the title fade. Otherwise both the
 * privacy and EULA toggles must be on, and each toggle retries the gate. Entering shows the
 * loading overlay, stores first-time agreement and loads the "Running" scene asynchronously.
 */
using DarkTonic.MasterAudio;
using GoogleMobileAds.Api.Mediation.Vungle;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Common;

public class LogoManager : MonoBehaviour
{
    [SerializeField]
    CanvasGroup logoIntro_;         // 로고 인트로
    [SerializeField]
    CanvasGroup titleIntro_;        // 제목 인트로
    [SerializeField]
    Transform bottomGroup_;         // 하단 UI
    [SerializeField]
    GameObject[] btnGroup_;         // 버튼 그룹
    [SerializeField]
    Image[] btnImage_;              // 버튼 이미지
    [SerializeField]
    Sprite[] btnCheck_;             // 버튼 체크 이미지

    /// <summary>
    /// Set only when the title fade finishes; until then the toggles ignore clicks and the entry
    /// gate stays shut.
    /// </summary>
    bool introLoadComplete_;        // 인트로 로딩
    /// <summary>
    /// Both toggle flags start false on every launch and are flipped by their buttons; entry needs
    /// both to be true.
    /// </summary>
    bool checkPrivacy_;             // 사생활 체크 버튼
    bool checkEULA_;                // EULA 체크 버튼


    private void Start()
    {
        // AppsFlyer 초기화
        if(Application.isMobilePlatform)
        {
            // The AppsFlyer calls run only on mobile platforms, with IMEI and Android ID
            // collection turned off before init.
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setCollectIMEI(false);
            AppsFlyer.setCollectAndroidID(false);
            AppsFlyer.setAppID("YOUR_APP_ID");
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        }
        // 인트로 실행
        StartCoroutine("LogoIntro");
        // 해상도 확인하여 UI위치 조정시키기
        float fWidthRatio = (float)Screen.width / Screen.height;
        // A width/height ratio below 0.5 means a tall screen, e.g. 1080x2340 gives about 0.46, so
        // the bottom group is raised by 50 units.
        if (fWidthRatio < .5f)
        {
            Vector3 vPos = bottomGroup_.transform.localPosition;
            vPos.y += 50f;
            bottomGroup_.transform.localPosition = vPos;
        }
        // 약관 동의 여부 확인
        if (PlayerPrefs.HasKey("AgreePolicy"))
        {
            // Agreement is already stored, so the checkbox buttons are hidden and LogoIntro enters
            // the game without them.
            for (int i = 0; i < btnGroup_.Length; i++)
            {
                btnGroup_[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 로고 인트로 실행
    /// </summary>
    IEnumerator LogoIntro()
    {
        // CanvasGroup.alpha is clamped to 0..1, so adding 0.03 per frame lands on exactly 1 after
        // 34 frames (33 steps give about 0.99) and the loop ends; the fade-out ends at 0 the same
        // way.
        while (logoIntro_.alpha != 1f)
        {
            logoIntro_.alpha += 0.03f;
            yield return null;
        }
        yield return new WaitForSeconds(1f);

        while (logoIntro_.alpha != 0f)
        {
            logoIntro_.alpha -= 0.03f;
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        logoIntro_.gameObject.SetActive(false);
        // GOS Helper 초기화
        GOS_Helper.Instance.InitHelper(CompleteGOSHelper);
      
        // 타이틀 인트로 출력
        while (titleIntro_.alpha != 1f)
        {
            // At 0.02 per frame the title needs 50 frames. The GOS_Helper init started just before
            // is not awaited and finishes through CompleteGOSHelper.
            titleIntro_.alpha += 0.02f;
            yield return null;
        }
        introLoadComplete_ = true;
        GOS_Helper.Instance.FA_LogEvent("Agree_Policy");

        // 사생활 동의를 했을 경우 다음화면으로 진행
        if (PlayerPrefs.HasKey("AgreePolicy"))
        {
            // Returning players skip the toggles: after one second the overlay is shown and
            // EnterGame starts directly.
            yield return new WaitForSeconds(1f);
            LoadingManager.instance_.Loading();
            StartCoroutine("EnterGame");
        }
        yield return null;
    }

    /// <summary>
    /// 헬퍼 로딩이 끝나면 처리
    /// </summary>
    void CompleteGOSHelper()
    {
        // Called back by GOS_Helper.InitHelper. Its FA, PPPlug and MoreGame setups run first, then
        // the ad mediation extras are built per platform and passed to Init_AdMob, with a smart
        // banner at the bottom.
        GOS_Helper.Instance.FA_Init();
        GOS_Helper.Instance.PPPlug_Init(true);
        GOS_Helper.Instance.Init_MoreGame(600f);
        VungleRewardedVideoMediationExtras extras = new VungleRewardedVideoMediationExtras();
        // Placements are set only for Android and iPhone; on other platforms the extras reach
        // Init_AdMob without any.
        if (Application.platform == RuntimePlatform.Android)
        {
            extras.SetAllPlacements(new[] { "YOUR_VUNGLE_ANDROID_PLACEMENT_ID" });
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            extras.SetAllPlacements(new[] { "YOUR_VUNGLE_IOS_PLACEMENT_ID" });
        }

        GOS_Helper.Instance.Init_AdMob(string.Empty, extras);
        GOS_Helper.Instance.Init_AdMobBannerAds(GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
        if (GOS_Helper.Instance.PP_GuestID.Length > 0)
            GOS_Helper.Instance.FA_SetUserId(GOS_Helper.Instance.PP_GuestID);
        GOS_Helper.Instance.FA_LogEvent(Defines.APPOPEN);
        
    }

    /// <summary>
    /// 버튼을 선택하여 게임 시작
    /// </summary>
    public void OnClickGameScene()
    {
        // 동의 체크박스를 체크하지 않았을 때에는 리턴
        if (titleIntro_.alpha != 1f || !introLoadComplete_ || !checkPrivacy_ || !checkEULA_)
        {
            // Any unmet condition leaves the screen unchanged. The toggles call this after every
            // change, so checking the second box starts the game at once.
            return;
        }

        // 로딩창 실행
        LoadingManager.instance_.Loading();
        StartCoroutine("EnterGame");
    }

    /// <summary>
    /// 게임 실행
    /// </summary>
    IEnumerator EnterGame()
    {
        // Waits half a second after the overlay is shown before writing PlayerPrefs and loading
        // the scene.
        yield return new WaitForSeconds(0.5f);

        // 처음 입장시 세이브가 되지 않은 상태
        if (!PlayerPrefs.HasKey("AgreePolicy"))
        {
            // The key's presence marks agreement, not its value. It is written only on first
            // entry, so later launches take the Existing branch and the auto-enter path in
            // LogoIntro.
            PlayerPrefs.SetInt("AgreePolicy", 0);
            GOS_Helper.Instance.PPPlugin_AgreePolicy();
            GOS_Helper.Instance.FA_LogEvent("Account_Check", "Success", "New");
        }
        else
        {
            GOS_Helper.Instance.FA_LogEvent("Account_Check", "Success", "Existing");
        }
        // LoadingManager stays visible across this asynchronous load because it is marked
        // DontDestroyOnLoad.
        SceneManager.LoadSceneAsync("Running");
    }

    /// <summary>
    /// Privacy 누를 때
    /// </summary>
    public void OnClickPriacyPolicy()
    {
        if (!introLoadComplete_)    return;
        checkPrivacy_ = !checkPrivacy_;
        // 전체 선택이 되었을 때
        if (checkPrivacy_)
        {
            // Sprite 1 is the checked image and sprite 0 the unchecked one; image 0 belongs to
            // privacy, image 1 to EULA.
            btnImage_[0].sprite = btnCheck_[1];
        }
        else// 선택 해제 상태
        {
            btnImage_[0].sprite = btnCheck_[0];
        }
        OnClickGameScene();
    }

    /// <summary>
    /// Privacy Policy Text 클릭시
    /// </summary>
    public void OnClickPolicyText()
    {
        // A Korean system language opens the Korean page; every other language opens the English
        // one.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            Application.OpenURL("https://docs.example/privacy-policy/ko");
        }
        else
        {
            Application.OpenURL("https://docs.example/privacy-policy/en");
        }
    }

    /// <summary>
    /// EULA Text 클릭시
    /// </summary>
    public void OnClickEULAText()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            Application.OpenURL("https://docs.example/eula/ko");
        }
        else
        {
            Application.OpenURL("https://docs.example/eula/en");
        }
        
    }

    /// <summary>
    /// EULA 버튼 클릭시
    /// </summary>
    public void OnClickEULA()
    {
        if (!introLoadComplete_)    return;
        checkEULA_ = !checkEULA_;
        // 전체 선택이 되었을 때
        if (checkEULA_)
        {
            btnImage_[1].sprite = btnCheck_[1];
        }
        else// 선택 해제 상태
        {
            btnImage_[1].sprite = btnCheck_[0];
        }
        // Retries the entry gate, so checking EULA last starts the game.
        OnClickGameScene();
    }
}
