using DarkTonic.MasterAudio;
using DG.Tweening;
using GoogleMobileAds.Api;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Common;

public class GameUIManager : MonoBehaviour
{
    public enum POPUP { NONE, UPGRADE, SETTING, RESULT, SYSTEM, PAUSE, GOOGLE, REVIEW }

    public static GameUIManager instance_ = null;

    [SerializeField]
    GameObject ingameTop_;      // 인게임 콤보 UI
    [SerializeField]
    HPGagebar hpbarUI_;         // HP UI
    [SerializeField]
    Animator comboAni_;         // 콤보 UI
    [SerializeField]
    Text comboCounter_;         // 콤보값
    [SerializeField]
    Text ScoreText_;            // 점수 텍스트
    [SerializeField]
    Text ScroreBonusText_;      // 보너스 텍스트
    [SerializeField]
    GameObject ScoreBonusObj_;  // 보너스 스코어 표시
    [SerializeField]
    Text ScoreBonusText_;       // 보너스 점수
    [SerializeField]
    GameObject ComboBonusStart_;// 콤보 보너스 100콤보 달성
    // 컨트롤러
    [SerializeField]
    GameObject controllerObject_;
    // 음악파일 이름
    [SerializeField]
    GameObject musicNameGroup_;
    [SerializeField]
    Text musicTitle_;           // 노래 이름
    [SerializeField]
    Text artistName_;           // 아티스트 이름
    // 마그네틱 UI
    [SerializeField]
    GameObject magneticUI_;     // 전체 마그네틱 UI
    [SerializeField]
    Image imgMagnetic_;         // 남은시간
    // 로비 정보
    [SerializeField]
    GameObject LobbyGroup_;     // 로비 UI
    [SerializeField]
    GameObject LobbyTopGroup_;  // 로비 탑 UI
    [SerializeField]
    CarInfomation carInfo_;     // 차량 정보
    [SerializeField]
    Text currentPoint_;         // 보유 포인트
    // 팝업창
    [SerializeField]
    GameObject[] btnGoogleNApple_;  // 앱스토어 구글 앱플 버튼
    [SerializeField]
    GameObject popupBack_;      // 팝업UI 배경
    [SerializeField]
    ResultPopup resultPopup_;   // 결과화면 팝업
    [SerializeField]
    SettingPopup settingPopup_; // 설정화면 팝업
    [SerializeField]
    UpgradePopup upgradePopup_; // 업그레이드 팝업
    [SerializeField]
    SystemPopup systemPopup_;   // 확인 팝업
    [SerializeField]
    GameObject ResumePopup_;    // 게임 중 퍼즈 컨텐츠
    [SerializeField]
    GooglePopup GooglePopup_;   // 구글 업적
    [SerializeField]
    ReviewPopup reviewPopup_;   // 리뷰 창


    POPUP eCurrentPopup_;       // 현재 창 상태
    int getObjectCnt_;          // 먹은 오브젝트 갯수
    int ComboCnt_;              // 콤보 갯수
    int maxComboCnt_;           // 최대 콤보 갯수
    float fTime_;               // 시간체크
    float MagneticTime_;        // 마그네틱 아이템 시간

    /// <summary>
    /// 최대 콤보갯수 접근자
    /// </summary>
    public int MaxComboCount
    {
        get { return maxComboCnt_; }
    }

    /// <summary>
    /// 획득 오브젝트 갯수 접근자
    /// </summary>
    public int GetObjectCount
    {
        get { return getObjectCnt_; }
    }

    public SystemPopup SystemPopup { get { return systemPopup_; } }

    public POPUP CurrentPopup { get { return eCurrentPopup_; } }

    /// <summary>
    /// 초기설정
    /// </summary>
    void Awake()
    {
        // 싱글턴화
        instance_ = this;
        // 해상도 확인하여 UI위치 조정시키기
        float fWidthRatio = (float)Screen.width / Screen.height;
        if (fWidthRatio < .5f)
        {
            Vector3 vPos = ingameTop_.transform.localPosition;
            vPos.y -= 85f;
            ingameTop_.transform.localPosition = vPos;
            vPos = LobbyTopGroup_.transform.localPosition;
            vPos.y -= 85f;
            LobbyTopGroup_.transform.localPosition = vPos;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 초기실행
    /// </summary>
    void Start()
    {
        bool isGooglePlatform = false;
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            isGooglePlatform = true;
        }
        btnGoogleNApple_[0].SetActive(isGooglePlatform);
        btnGoogleNApple_[1].SetActive(!isGooglePlatform);
    }

    /// <summary>
    /// UI 초기화
    /// </summary>
    public void ResetUI()
    {
        StopCoroutine("MusicTitleVisible");
        musicNameGroup_.transform.localPosition = new Vector3(370f, musicNameGroup_.transform.localPosition.y, musicNameGroup_.transform.localPosition.z);
        ComboBonusStart_.SetActive(false);
        magneticUI_.SetActive(false);
        if(gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
        // 오브젝트 갯수 초기화
        getObjectCnt_ = maxComboCnt_ = 0;
        ComboCountReset(0);
        ScoreText_.text = "0";
        // 싱글 UI 초기화
        UpdateLobbyUI();
        // HP Bar 초기화
        hpbarUI_.ResetHPBar();
        // 현재 팝업상태 초기화
        eCurrentPopup_ = POPUP.NONE;
        // 진동 시간 초기화
        fTime_ = Time.time;
        // 차량정보 업데이트
        carInfo_.SetCarInformation();
        controllerObject_.SetActive(false);
        ScoreBonusObj_.SetActive(false);
        StopCoroutine("ShowComboBonus");
    }

    /// <summary>
    /// 로비 UI 업데이트
    /// </summary>
    public void UpdateLobbyUI()
    {
        // 포인트체크
        if (GameManager.instance_.PlayerData.currentPoint_ > 1000 || GameManager.instance_.PlayerData.currentPoint_ < -1000)
        {
            currentPoint_.text = string.Format("{0:0,000}", GameManager.instance_.PlayerData.currentPoint_);
        }
        else
        {
            currentPoint_.text = GameManager.instance_.PlayerData.currentPoint_.ToString();
        }
        carInfo_.SetCarInformation();
    }

    /// <summary>
    /// 콤보값 리셋
    /// </summary>
    /// <param name="_dropPoint">HP 감소량</param>
    public void ComboCountReset(float _dropPoint)
    {
        if(ComboCnt_ >= 10)
        {
            StartCoroutine("ShowComboBonus", (int)(ComboCnt_ * 0.14f));
        }
        ComboBonusStart_.SetActive(false);
        ComboCnt_ = 0;
        GameManager.instance_.CharacterHPDrop(_dropPoint);
        GameManager.instance_.ComboEffect(false);
    }

    /// <summary>
    /// 콤보값 보여주기
    /// </summary>
    IEnumerator ShowComboBonus(int _bonus)
    {
        ScoreBonusObj_.SetActive(false);
        yield return null;
        if(_bonus > 0)
        {
            ScoreBonusText_.text = string.Format("+{0}", _bonus);
            ScoreBonusObj_.SetActive(true);
            getObjectCnt_ += _bonus;
            ScoreText_.text = string.Format("{0:0}", getObjectCnt_);
            yield return new WaitForSeconds(1.5f);
            ScoreBonusObj_.SetActive(false);
        }
    }

    /// <summary>
    /// 콤보값 변경
    /// </summary>
    /// <param name="_combo">변경할 콤보값</param>
    /// <returns>변경된 콤보값</returns>
    public int SetCombo(int _combo)
    {
        ComboCnt_ += _combo;
        comboCounter_.text = ComboCnt_.ToString();
        if (maxComboCnt_ <= ComboCnt_)
        {
            maxComboCnt_ = ComboCnt_;
        }
        if(ComboCnt_ == 10)
        {
            GameManager.instance_.ComboEffect(true);
            ComboBonusStart_.SetActive(true);
        }
        if (ComboCnt_ % 50 == 0)
        {
            GameManager.instance_.CharacterIsMagnetic = true;
            MagneticTime_ = Time.time;
        }
        // 랭크 획득
        getObjectCnt_++;
        // 텍스트 표현
        ScoreText_.text = string.Format("{0:0}", getObjectCnt_);
        // 애니메이션
        comboAni_.gameObject.SetActive(true);
        comboAni_.Play(0);
#if !UNITY_EDITOR
        if(GOS_Helper.Instance.isLoginGPGS_AGC)
        {
            if (ComboCnt_ >= 50)
            {
                GOS_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_COMBO_50_ID", 100f);
            }
            if (ComboCnt_ >= 100)
            {
                GOS_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_COMBO_100_ID", 100f);
            }
            if (ComboCnt_ >= 150)
            {
                GOS_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_COMBO_150_ID", 100f);
            }
            if (ComboCnt_ >= 200)
            {
                GOS_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_COMBO_200_ID", 100f);
            }
        }
#endif
        return ComboCnt_;
    }

    private void FixedUpdate()
    {
        // 진동 시간 체크하여 HP 감소 처리
        if (GameManager.instance_.CurrentGameState == GameManager.GAME_STATE.PLAYING &&
            Time.time - fTime_ > 1.0f)
        {
            GameManager.instance_.CharacterHPDrop(-TerrainManager.instance_.NoteCount * 0.05f);
            fTime_ = Time.time;
        }
    }

    /// <summary>
    /// UI 업데이트
    /// </summary>
    void Update()
    {
        if (!GameManager.instance_.IsInit)  return;

        // 마그네틱 상태 체크
        if (GameManager.instance_.CharacterIsMagnetic)
        {
            // 캐릭터의 위치를 받아서 해당 위치에 타이머를 설정하여 작동시킨다.
            Vector3 screenPos = GameManager.instance_.MainCamera.WorldToScreenPoint(GameManager.instance_.CharacterTransform.position);
            screenPos.x -= 8f;
            screenPos.y -= 15f;
            magneticUI_.transform.position = screenPos;
            if (magneticUI_.activeSelf == false)    magneticUI_.SetActive(true);
            // 마그네틱 체크
            float myTime = Time.time - (MagneticTime_ - GameManager.instance_.ResumeKeepTime);
            imgMagnetic_.fillAmount = (Defines.MAGNETIC_KEEP_TIME - myTime) / Defines.MAGNETIC_KEEP_TIME;
            if (myTime > Defines.MAGNETIC_KEEP_TIME)
            {
                GameManager.instance_.CharacterIsMagnetic = false;
                magneticUI_.SetActive(false);
            }
        }
        // HP Bar
        float hpbar = GameManager.instance_.GetCharacterHP() / GameManager.instance_.GetCharacterMaxHP() * 100f;
        hpbarUI_.UpdateHPGage(hpbar);
    }

    /// <summary>
    /// 결과창 버튼 비활성화
    /// </summary>
    public void ResultDisableBtn()
    {
        resultPopup_.AllVisibleBtn(false);
    }

    /// <summary>
    /// 모든 팝업 창 닫기
    /// </summary>
    public void AllClosePopup()
    {
        eCurrentPopup_ = POPUP.NONE;
        popupBack_.SetActive(false);
        resultPopup_.gameObject.SetActive(false);
        settingPopup_.gameObject.SetActive(false);
        upgradePopup_.gameObject.SetActive(false);
        ResumePopup_.SetActive(false);
        GooglePopup_.gameObject.SetActive(false);
        reviewPopup_.gameObject.SetActive(false);
    }

    /// <summary>
    /// 팝업창 표시
    /// </summary>
    /// <param name="ePopup">타입</param>
    void PopupUI(POPUP ePopup)
    {
        // 타입 체크
        eCurrentPopup_ = ePopup;
        if (ePopup == POPUP.NONE)
        {
            AllClosePopup();
            return;
        }

        // 팝업창 켜기
        popupBack_.SetActive(true);
        // 타입별 체크
        //      결과창
        if (ePopup == POPUP.RESULT)
        {
            resultPopup_.gameObject.SetActive(true);
            resultPopup_.ResultUpdate();
            return;
        }
        //      설정창
        if (ePopup == POPUP.SETTING)
        {
            settingPopup_.gameObject.SetActive(true);
            settingPopup_.OpenSetting();
            return;
        }
        // 일시정지창
        if (ePopup == POPUP.PAUSE)
        {
            ResumePopup_.SetActive(true);
            return;
        }
        // 구글
        if (ePopup == POPUP.GOOGLE)
        {
            GooglePopup_.gameObject.SetActive(true);
            return;
        }
        // 리뷰창
        if (ePopup == POPUP.REVIEW)
        {
            reviewPopup_.gameObject.SetActive(true);
            return;
        }
        //      업그레이드창
        XMLNeonRacingCarDataDataSetEntity carDefaultData = GameManager.instance_.GetSelectCarData;
        GameData.CAR_DATA cardt = GameManager.instance_.PlayerData.carDataList_.Find(c => c.carName_ == carDefaultData.cCarName);
        // 레벨이 10까지 업그레이드 가능 1보다 적은 레벨은 없음
        if (cardt.carLV_ < Defines.CAR_MAX_LEVEL)
        {
            upgradePopup_.gameObject.SetActive(true);
            upgradePopup_.UpdateUpgrade();
        }
        else
        {
            systemPopup_.SetDialog("Upgrade status is maximum.", true, true);
        }
    }

    /// <summary>
    /// 별점주기
    /// </summary>
    public void ReviewPopup()
    {
        PopupUI(POPUP.REVIEW);
    }
    // 별점주기 닫기
    public void ReviewPopupClose()
    {
        reviewPopup_.gameObject.SetActive(false);
        eCurrentPopup_ = POPUP.RESULT;
    }

    /// <summary>
    /// 로비UI
    /// </summary>
    public void LobbyUI()
    {
        LobbyGroup_.SetActive(true);
        LobbyTopGroup_.SetActive(true);
        ingameTop_.SetActive(false);
        PopupUI(POPUP.NONE);
    }

    /// <summary>
    /// 게임중 UI
    /// </summary>
    public void GameUI()
    {
        LobbyGroup_.SetActive(false);
        LobbyTopGroup_.SetActive(false);
        ingameTop_.SetActive(true);
        controllerObject_.SetActive(GameManager.instance_.PlayerData.controller_);
        PopupUI(POPUP.NONE);
    }

    /// <summary>
    /// 결과창 UI
    /// </summary>
    public void ResultUI()
    {
        PopupUI(POPUP.RESULT);
    }

    /// <summary>
    /// 콤보값 비활성화
    /// </summary>
    public void DisableCombo()
    {
        comboAni_.gameObject.SetActive(false);
    }

    /// <summary>
    /// 이전 차량 확인
    /// </summary>
    public void OnClickCarPrevSelect()
    {
        // 차량 변경 중이거나 0일 때는 return
        if (GameManager.instance_.SelectCar == 0 || GameManager.instance_.CarChangeLoad)
        {
            return;
        }
        GameManager.instance_.SelectCar--;
        carInfo_.SetCarInformation();
        GameManager.instance_.CarChangeDirection();
    }

    /// <summary>
    /// 다음 차량 확인
    /// </summary>
    public void OnClickCarNextSelect()
    {
        // 차량 변경 중이거나 최대 일 때는 return
        if (GameManager.instance_.SelectCar == GameManager.instance_.MaxCar - 1 || GameManager.instance_.CarChangeLoad)
        {
            return;
        }
        GameManager.instance_.SelectCar++;
        carInfo_.SetCarInformation();
        GameManager.instance_.CarChangeDirection();
    }

    /// <summary>
    /// 게임시작 클릭
    /// </summary>
    public void OnClickStart()
    {
        // 차 잠금시 확인창 출력
        if (carInfo_.IsCarLock)
        {
            SystemPopup.SetDialog(Defines.CAR_LOCK, true, true);
            return;
        }
        GameManager.instance_.GameStart();
    }

    /// <summary>
    /// 노래 명칭 표시하기
    /// </summary>
    public void TitleVisible()
    {
        musicTitle_.text = GameManager.instance_.SelectMusicName;
        artistName_.text = GameManager.instance_.ArtistName;
        StartCoroutine("MusicTitleVisible");
    }

    /// <summary>
    /// 명칭표시
    /// </summary>
    /// <returns></returns>
    IEnumerator MusicTitleVisible()
    {
        musicNameGroup_.transform.DOLocalMoveX(30f, 1.0f);
        yield return new WaitForSeconds(2.0f);
        musicNameGroup_.transform.DOLocalMoveX(370f, 1.0f);
    }

    /// <summary>
    /// 설정 버튼
    /// </summary>
    public void OnClickSetting()
    {
        PopupUI(POPUP.SETTING);
    }

    /// <summary>
    /// 업그레이드 버튼
    /// </summary>
    public void OnClickUpgrade()
    {
        PopupUI(POPUP.UPGRADE);
    }

    /// <summary>
    /// 게임 재개
    /// </summary>
    public void OnClickResume()
    {
        GameManager.instance_.CurrentState(GameManager.GAME_STATE.RESUME);
        if (GameManager.instance_.IsResume)
        {
            PopupUI(POPUP.PAUSE);
        }
        else
        {
#if !UNITY_EDITOR
            GOS_Helper.Instance.FA_LogEvent( Defines.PAUSE_SELECT, Defines.PAUSE_SELECT_PNAME, Defines.PAUSE_RESUME );
#endif
            PopupUI(POPUP.NONE);
        }
    }

    /// <summary>
    /// 결과창에서 홈으로 나가기
    /// </summary>
    public void OnClickHome()
    {
#if !UNITY_EDITOR
        GOS_Helper.Instance.FA_LogEvent( Defines.PAUSE_SELECT, Defines.PAUSE_SELECT_PNAME, Defines.PAUSE_HOME );
#endif
        GameManager.instance_.CurrentState(GameManager.GAME_STATE.READY);
    }

    /// <summary>
    /// 구글 팝업
    /// </summary>
    public void OnClickGoogleAchive()
    {
        PopupUI(POPUP.GOOGLE);
    }

    /// <summary>
    /// 설정, 업그레이드, 구글 업적UI 닫기
    /// </summary>
    public void OnClickBackground()
    {
        if (eCurrentPopup_ == POPUP.SETTING || eCurrentPopup_ == POPUP.UPGRADE || eCurrentPopup_ == POPUP.GOOGLE)
            PopupUI(POPUP.NONE);
    }

    /// <summary>
    /// 왼쪽으로 이동
    /// </summary>
    public void OnClickLeftCar()
    {
        if(GameManager.instance_.MainChar != null)
            GameManager.instance_.MainChar.CarMove(true);
    }

    /// <summary>
    /// 오른쪽으로 이동
    /// </summary>
    public void OnClickRightCar()
    {
        if (GameManager.instance_.MainChar != null)
            GameManager.instance_.MainChar.CarMove(false);
    }

    /// <summary>
    /// 결과창 업그레이드 효과 비활성화
    /// </summary>
    public void ResultPopupUpgradeEffectDisable()
    {
        resultPopup_.UpgradeEffectDisable();
    }
}
