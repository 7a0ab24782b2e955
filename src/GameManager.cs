/*
 * Runs the game loop as a persistent singleton. GameSceneLoad loads car data, the save file and
 * remote settings, registers the music clips, then enters READY. CurrentState performs the entry
 * actions of each GAME_STATE, while Update and LateUpdate drive the transitions: START or RESTART
 * to LOADING, LOADING to PLAYING after a delay, PLAYING back to LOADING when the track runs out,
 * and PLAYING to RESULT when the car falls. ResetGame instantiates every car once, and
 * CarChangeDirection with ChangeDirectionUpdate swaps them. Other managers reach it through
 * instance_.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using GOSHelper;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;
using Common;

public class GameManager : MonoBehaviour
{
	#region Game State

	/// <summary>
	/// START and RESTART last a single frame, since Update turns both into LOADING. RESUME is
	/// entered through CurrentState, which toggles the pause on each call.
	/// </summary>
	public enum GAME_STATE
	{
		READY, RESTART, START, PLAYING, LOADING, RESULT, RESUME
	}

	#endregion

	// ======================================================================
	// ■ Inspector variable
	// ======================================================================

	#region Inspector

	[SerializeField] private GameObject CharacterNode;
	[SerializeField] private GameObject DummyCarNode;

	[SerializeField] private Camera mainCamera;
	[SerializeField] private Animator cameraAnimator_;

	#endregion


	// ======================================================================
	
	private GAME_STATE eCurrentState_;
	public Camera MainCamera { get { return mainCamera; } }
	/// <summary>
	/// Forwards to the current car. Like the other car accessors, it needs charObj_, which stays
	/// null until the first ResetGame.
	/// </summary>
	public bool CharacterIsMagnetic { get { return charObj_.IsMagnetic; } set { charObj_.IsMagnetic = value; } }

	// ======================================================================
	// ■ Private variable
	// ======================================================================

	#region Private
	
	private CharacterObj charObj_;
	public Transform CharacterTransform { get { return charObj_.transform; } }
	public int CurrentCharLine { get { return charObj_.CurrentLine; } }
	public CharacterObj MainChar { get { return this.charObj_; } } 

	/// <summary>
	/// Holds the music list that MusicChangeFunction draws random tracks from, so GameSceneLoad
	/// must load it before the first LOADING.
	/// </summary>
	private JSONMusicListJsonLoader musicLoader;
	private string musicName_ = string.Empty;
	private string artistName_ = string.Empty;
	public GAME_STATE CurrentGameState { get { return eCurrentState_; } }
	public string SelectMusicName { get { return this.musicName_; } }
	public string ArtistName { get { return artistName_; } }

	/// <summary>
	/// Car z position captured when PLAYING begins. ResetGame sets it to 0, and LOADING reads 0 as
	/// a fresh run and starts the car at speed 0 rather than 0.7.
	/// </summary>
	private float addDistance_ = 0.0f;
	/// <summary>
	/// When true, LateUpdate keeps the camera behind the car; when false, LateUpdate runs the
	/// car-change drive instead.
	/// </summary>
	private bool cameraDirection_ = false;
	/// <summary>
	/// Time.time of the last lane change that is still waiting for a camera move, or 0 when none is
	/// pending.
	/// </summary>
	private float fMoveCamera_= 0.0f;
	private int prevCharLine_ = 0;

	private float playTime_ = 0.0f;
	private float playStartTime_ = 0.0f;
	/// <summary>
	/// Time.time from which the current track is timed; LOADING and PLAYING both reset it.
	/// </summary>
	private float musicStartTime_ = 0.0f;
	/// <summary>
	/// Seconds the current track may run, read from the clip at LOADING and lengthened by each
	/// pause. Update compares elapsed time against it.
	/// </summary>
	private float musicCurrentTime_ = 0.0f;
    private float loadStartTime_ = 0.0f;

    public float MusicPlayTime { get { return musicStartTime_; } }
	public float GamePlayTime { get { return playTime_; } }

	/// <summary>
	/// Time.time when the pause began, used to add the paused span to musicCurrentTime_; it is 0
	/// when not paused.
	/// </summary>
	private float resumeKeepTime_ = 0.0f;
	public float ResumeKeepTime { get { return resumeKeepTime_; } }
	public float MusicTime { get { return this.musicCurrentTime_; } }

	public float CharVelocity { get { return charObj_.BoatVelocity; } }
	public float AddPlayDistance { get { return addDistance_; } }

	private XMLNeonRacingCarData xmlCarData_;
	private int selectCar_ = 0;
	public int SelectCar { get { return selectCar_; } set { selectCar_ = value; } }
	public int MaxCar { get { return xmlCarData_.GetSize(); } }
	/// <summary>
	/// Car table entry for selectCar_. UpgradeCost and DefineCarSelect read the selected car
	/// through it.
	/// </summary>
	public XMLNeonRacingCarDataDataSetEntity GetSelectCarData { get { return xmlCarData_.Get(selectCar_); } }

	private GameData.PlayerData playerData_;
	public GameData.PlayerData PlayerData { get { return playerData_; } }

	/// <summary>
	/// True once ResetGame has assigned the current car, which first happens when GameSceneLoad
	/// enters READY.
	/// </summary>
	public bool IsInit { get { if(null == charObj_) { return false; } return true; } }

	private bool restart_ = false;
	private bool resume_ = false;
	public bool IsResume { get { return resume_; } }


	[SerializeField]
	private BloomOptimized bloomEffect_;

	[HideInInspector]
	public bool reviewLater_ = false;

	[System.NonSerialized] 
	public int PlayCount_ = 0; // 플레이 횟수

	[System.NonSerialized]
	public string NowServer = Defines.constServerName.Live;

	/// <summary>
	/// Picks the development settings address when NowServer equals the Dev name, otherwise the
	/// live one. GameSceneLoad requests it once at startup.
	/// </summary>
	public string URL_appConfig
	{
		get
		{
			if (NowServer.Equals(Defines.constServerName.Dev))
				return "https://config.example/GlowWheels/DEV/config.json";
			else
				return "https://config.example/GlowWheels/LIVE/config.json";
		}
	}
	#endregion


	// ======================================================================
	// ■ Initialize
	// ======================================================================

	public static GameManager instance_ = null;

	/// <summary>
	/// Every car instance in car-table order, built once by ResetGame and searched by name in
	/// CarChangeDirection.
	/// </summary>
	private List<CharacterObj> charObjList_ = new List<CharacterObj>();
	/// <summary>
	/// Publishes the singleton and keeps it across scene loads, so other managers can reach it
	/// through instance_.
	/// </summary>
	private void Awake()
	{
		instance_ = this;
		DontDestroyOnLoad(this);
		Application.targetFrameRate = 60;
	}

	/// <summary>
	/// Writes playerData_ to PlayerData.dat with BinaryFormatter. With _init, it first builds fresh
	/// data holding one CAR_DATA per car table entry, so xmlCarData_ must already be loaded.
	/// </summary>
	public void SavePlayerData(bool _init = false)
	{
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create truncates an existing save, so each call replaces the whole file.
		FileStream file = File.Create(Application.persistentDataPath + "/PlayerData.dat");
		if(_init) 
		{
			playerData_ = new GameData.PlayerData();
			for(int i = 0; i < xmlCarData_.GetSize(); i++) 
			{
				GameData.CAR_DATA data = new GameData.CAR_DATA();
				data.carName_ = xmlCarData_.Get(i).cCarName;
				// The first car starts at level 1; the others keep the CAR_DATA defaults.
				if(i == 0) { data.carLV_ = 1;}
				playerData_.carDataList_.Add(data);
			}
		}

		bf.Serialize(file, playerData_);
		file.Close();
	}

	/// <summary>
	/// Replaces playerData_ with the saved data. FileMode.Open throws when the file is missing, so
	/// GameSceneLoad calls this only after the FirstStart key shows a save was written.
	/// </summary>
	private void LoadPlayerData()
	{
		BinaryFormatter bf = new BinaryFormatter();
		using FileStream file = File.Open(Application.persistentDataPath + "/PlayerData.dat", FileMode.Open);

		// An empty file leaves playerData_ as it was instead of reaching Deserialize.
		if(null != file && 0 < file.Length) 
		{
			playerData_ = (GameData.PlayerData)bf.Deserialize(file);
		}
		
        file.Close();
	}

	void Start () 
	{
		Input.multiTouchEnabled = false;
		StartCoroutine("GameSceneLoad");
	}

	/// <summary>
	/// Startup sequence launched from Start. The yields spread work over frames, and the order
	/// matters: the save, the READY reset and the music lookups all depend on data loaded earlier
	/// in this routine.
	/// </summary>
	IEnumerator GameSceneLoad()
	{
		yield return new WaitForSeconds(0.05f);

		// 캐릭터 정보 로딩
        xmlCarData_ = new XMLNeonRacingCarData();
        // Loaded before the save step, because SavePlayerData(true) and ResetGame iterate this
        // table.
        xmlCarData_.Load();
        yield return null;

        // The FirstStart key marks that a save has been created. On first run the keys are set and
        // a new save with default car data is written.
        if (PlayerPrefs.HasKey("FirstStart")) {
			LoadPlayerData();
		} else {
            PlayerPrefs.SetInt("FirstStart", 0);
            PlayerPrefs.SetInt("FirstUpgrade", 0);
			SavePlayerData(true);
		}

		bool bAppconfig = false;
		// Requests remote settings that fix after how many plays the review, more-game and
		// interstitial ad prompts appear. The callback parses these from the first entry of the
		// JSON response.
		GOS_Helper.Instance.NetRequestUrl(URL_appConfig, null, (_result, _data) => {
			if (_result)
			{
				string param = GOSHelper.MiniJSON.Json.Serialize(_data);
				var configData = SimpleJSON.JSON.Parse(param);
				playerData_.moreGame_ = int.Parse(configData[0]["moregame"].Value);
				playerData_.Review_ = int.Parse(configData[0]["Review"].Value);
				playerData_.interad_ = int.Parse(configData[0]["interad"].Value);
				bAppconfig = true;
			}
			else
			{
				bAppconfig = false;
			}
		});

		GOS_Helper.Instance.FA_LogEvent("Account_Pemission", "Success", bAppconfig.ToString());
		if (!bAppconfig)
		{
			// These fallbacks mean a review prompt every 5 plays, the more-game view every 3 and
			// an ad every 2 in CheckReviewNMoregameNAds.
			playerData_.moreGame_ = 3;
			playerData_.Review_ = 5;
			playerData_.interad_ = 2;
		}

		// Mutes the sound manager when the saved sound setting is off.
		SoundManager.s_Inst.SetMute(!instance_.PlayerData.sound_);
		PlayCount_ = 0;

		// 차량 선택
		selectCar_ = playerData_.selectCar_;

		// 음악 추가 로딩
		musicLoader = new JSONMusicListJsonLoader();
		musicLoader.LoadAndCache();
		// Registers each track's clip under SOUND_FILE_PATH plus its name, one per frame. PlayBGM
		// and GetSoundTotalLength look tracks up by that same key.
		for(int i = 0; i < musicLoader.JsonData_.Count; i++)
		{
			string soundName = musicLoader.GetMusicName(i);
			SoundManager.s_Inst.AddClip(Defines.SOUND_FILE_PATH + soundName);
			yield return null;
		}

		TerrainManager.instance_.InitializeTerrain();
		// Entering READY runs ResetGame, which instantiates the cars for the first time and sets
		// charObj_.
		CurrentState(GAME_STATE.READY);
		
		if(Application.isMobilePlatform) { LoadingManager.instance_.LoadEnd(); }	// 로딩씬 종료

		GOS_Helper.Instance.PPPlugin_LoginGameCenter();

        yield return null;
	}

	/// <summary>
	/// Clears timers and flags, builds the car instances on first use, and resets the camera, car,
	/// UI and terrain. READY and RESTART both call it.
	/// </summary>
	private void ResetGame()
	{
		playStartTime_ = 0.0f;
		playTime_ = 0.0f;
		addDistance_ = 0.0f;

		musicStartTime_ = 0.0f;
		musicCurrentTime_ = 0.0f;

        resumeKeepTime_ = 0.0f;
        resume_ = false;
        restart_ = false;

        // Cars are created once. The selected one goes under CharacterNode; the rest are
        // initialised, parked at local z -10 under DummyCarNode and hidden until
        // CarChangeDirection shows one.
        if (0 == charObjList_.Count) {
            for(int i = 0; i < xmlCarData_.GetSize(); i++) {
                GameObject objChar = Resources.Load(Defines.PREFAB_RESOURCE_PATH + xmlCarData_.Get(i).cCarName) as GameObject;
                CharacterObj newChar =  Instantiate(objChar).GetComponent<CharacterObj>();
                // Naming each instance after its car name lets CarChangeDirection find it with
                // List.Find.
                newChar.transform.name = xmlCarData_.Get(i).cCarName;
                charObjList_.Add(newChar);
                
                if (i == selectCar_) {
                    charObj_ = newChar;
                    charObj_.transform.SetParent(CharacterNode.transform);
                }else {
                    newChar.InitBoat();
                    newChar.transform.SetParent(DummyCarNode.transform);
                    newChar.transform.localPosition = new Vector3(0,0,-10);
                    newChar.gameObject.SetActive(false);
                }
            }
        }
        // Only the camera's local z is reset; x and y keep their values.
        mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, mainCamera.transform.localPosition.y, 0.0f);

        charObj_.InitBoat();
        
        GameUIManager.instance_.ResetUI();
		TerrainManager.instance_.ResetTerrain(true, true);

        if (GOS_Helper.Instance.isBannerLoaded)
        {
            GOS_Helper.Instance.SetVisibleBannerAds(true);
        }
	}

	// 인게임 상태 설정
	public void CurrentState(GAME_STATE eState)
	{
		// The state is stored before the entry actions run, so a nested CurrentState call inside a
		// case overrides it.
		eCurrentState_ = eState;

		switch (eState)
		{
			case GAME_STATE.READY:
				ResetGame();
				cameraAnimator_.SetTrigger("GoLobby");
				break;

			// RESTART skips the lobby camera trigger and sets restart_. Update uses that flag on
			// the first PLAYING frame to clear terrain objects and turn on camera follow.
			case GAME_STATE.RESTART:
				ResetGame();
				playStartTime_ = Time.time;
                charObj_.SetHP();
                charObj_.CarTrail(true);
                GameUIManager.instance_.GameUI();
				restart_ = true;
				break;

			case GAME_STATE.START:
				// START times the run from now and triggers the game camera animation; Update
				// moves on to LOADING on the next frame.
				playStartTime_ = Time.time;
				cameraAnimator_.SetTrigger("GoGame");
                charObj_.SetHP();
                GameUIManager.instance_.GameUI();
                charObj_.CarTrail(true);
                GOS_Helper.Instance.FA_LogEvent(Defines.GAME_START, Defines.GAME_START_PNAME, DefineCarSelect());
				break;

			case GAME_STATE.LOADING:
				// An addDistance_ of 0 means no PLAYING has begun since the last reset, so the car
				// starts at speed 0. Otherwise a new track is beginning mid-run and the speed is
				// 0.7.
				if(0.0f == addDistance_) { charObj_.BoatSpeedUP(0.0f); }
                else { charObj_.BoatSpeedUP(.7f); }

                // Marks a track change in progress, so leaving a pause during it enters PLAYING
                // through CurrentState.
                bDataLoading = true;
                // Stops the current track and picks a new random one; the new track starts only
                // when PLAYING calls PlayBGM.
                MusicChangeFunction();
				TerrainManager.instance_.ResetTerrain(false, false);
                loadStartTime_ = Time.time;
                musicStartTime_ = Time.time;
                // Looks up the new clip's length. SoundManager returns 0 for a clip that was never
                // added.
                musicCurrentTime_ = SoundManager.s_Inst.GetSoundTotalLength(Defines.SOUND_FILE_PATH + musicName_);
				break;

			case GAME_STATE.PLAYING:
                bDataLoading = false;
                // Played without replay, so the elapsed-time check in Update decides when the
                // track is over and LOADING picks the next one.
                SoundManager.s_Inst.PlayBGM(Defines.SOUND_FILE_PATH + musicName_, false);
                GameUIManager.instance_.TitleVisible();
                musicStartTime_ = Time.time;
                // Recording the car's z here makes addDistance_ non-zero after the first track,
                // which changes the LOADING speed.
                addDistance_ = charObj_.transform.position.z;
				break;

			// RESULT counts the finished play before showing the result UI;
			// CheckReviewNMoregameNAds reads PlayCount_ later.
			case GAME_STATE.RESULT:
				SoundManager.s_Inst.StopBGM(); // 배경사운드 끄기
                PlayCount_++; // 플레이횟수 증가
                GameUIManager.instance_.ResultUI();
				charObj_.CharDead();
                break;

			case GAME_STATE.RESUME:
				// Each RESUME call toggles the pause. While paused the stored state is RESUME, so
				// Update stops advancing the car and terrain.
				resume_ = !resume_;

				if(resume_) 
				{
					resumeKeepTime_ = Time.time;
                    SoundManager.s_Inst.SoundResume(true);
				}
				else
				{
					SoundManager.s_Inst.SoundResume();
					// The paused span is added to the track length so the elapsed-time check
					// ignores it. For example, a 180 s track paused for 10 s may run until 190 s
					// after musicStartTime_.
					musicCurrentTime_ += (Time.time - resumeKeepTime_);

                    // A pause during LOADING ends by entering PLAYING fully, which starts the new
                    // track. A pause during PLAYING only restores the state, so the paused track
                    // carries on.
                    if (bDataLoading) {
						CurrentState(GAME_STATE.PLAYING);
					}else {
						this.eCurrentState_ = GAME_STATE.PLAYING;
					}
					resumeKeepTime_ = 0.0f;
				}

				TerrainManager.instance_.BlockResume(resume_);
				charObj_.Resume(resume_);

				break;
		}
	}


	// ======================================================================
	// ■ Update function
	// ======================================================================
	
	private void Update()
	{
		// Escape is handled before the null check, so the exit dialog works while the game is
		// still loading.
		ApplicationQuit();
		// charObj_ stays null until GameSceneLoad reaches READY, so nothing below runs before
		// then.
		if(null == charObj_) return;

		ComboEffectUpdate();

		// Elapsed time since playStartTime_, which START and RESTART set and ResetGame clears.
		playTime_ = Time.time - playStartTime_;

		// The car and terrain advance only in PLAYING and LOADING, so READY, RESULT and a pause
		// freeze them.
		if(GAME_STATE.PLAYING == eCurrentState_ || GAME_STATE.LOADING == eCurrentState_) 
		{
			charObj_.CharacterUpdate();
			TerrainManager.instance_.TerrainUpdate(charObj_.transform.position);
		}


		// START and RESTART are transient: on the frame after either one, the game enters LOADING.
		if(GAME_STATE.START == eCurrentState_ || GAME_STATE.RESTART == eCurrentState_) 
		{
			CurrentState(GAME_STATE.LOADING);
		}
		else if(GAME_STATE.PLAYING == eCurrentState_) 
		{
			// On the first PLAYING frame after a RESTART, leftover terrain objects are cleared and
			// camera follow is turned on once.
			if(restart_) 
			{
				TerrainManager.instance_.ResetObjectDisable();
				CameraDirection(restart_);
				restart_ = false;
			}

			// When the track's time, including paused spans, has elapsed, the game returns to
			// LOADING for the next random track.
			if(Time.time - musicStartTime_ > musicCurrentTime_) 
			{
				CurrentState(GAME_STATE.LOADING);
				return;
			}

			// Falling below y -7 ends the run.
			if(charObj_.transform.position.y < -7) 
			{
                GOS_Helper.Instance.FA_LogEvent(Defines.GAMEOVER_REASON, Defines.GAMEOVER_REASON_PNAME, Defines.REASON_FAIL);
                CurrentState(GAME_STATE.RESULT);
				return;
			}

		}
		else if(GAME_STATE.LOADING == eCurrentState_) 
		{
			// LOADING waits MUSIC_LOAD_DELAYTIME seconds before PLAYING; GameStart can cut this
			// wait short.
			if(Time.time - loadStartTime_ > Defines.MUSIC_LOAD_DELAYTIME) 
			{
				CurrentState(GAME_STATE.PLAYING);
			}
		}

	}

	/// <summary>
	/// Runs camera follow during play, and otherwise the car-change drive used in the lobby.
	/// </summary>
	private void LateUpdate()
	{
		if(cameraDirection_ && GAME_STATE.READY != eCurrentState_)
		{
			// A lane change restarts a 0.5 s wait before the camera's x follows, so quick lane
			// switches cause a single move.
			if(this.charObj_.CurrentLine != prevCharLine_)
			{
				fMoveCamera_ = Time.time;
				prevCharLine_ = this.charObj_.CurrentLine;
			}

			float zPos = 4.3f;
			// The target x is 4.3 plus 0.5 per lane, so lane 2 gives 5.3, tweened over 1 second.
			// Clearing fMoveCamera_ makes the move fire once per change.
			if(0 != fMoveCamera_ && Time.time - fMoveCamera_ > .5f)
			{
                zPos += .5f * this.charObj_.CurrentLine;
                mainCamera.transform.DOMoveX(zPos, 1f);
				fMoveCamera_ = 0;
			}

			// Every frame the camera is placed 12.25 above and 8 behind the car in local space,
			// keeping its x for the tween.
			mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, this.charObj_.transform.localPosition.y + 12.25f, this.charObj_.transform.localPosition.z - 8);
		}
		else 
		{
			ChangeDirectionUpdate();
		}
	}


	// ======================================================================
	// ■ Public function
	// ======================================================================
	
	// gem 먹을 시 World Bloom 효과 하이
	private bool comboEffect_ = false;
	private bool effectVinetteReserve_ = false;
	/// <summary>
	/// Turns the bloom ramp on or off and lengthens the car trail while it is on. ComboEffectUpdate
	/// eases the intensity toward the new target each frame.
	/// </summary>
	public void ComboEffect(bool _activeBloom)
	{
		comboEffect_ = _activeBloom;
        if (comboEffect_) {
            charObj_.CarTrailTime(.3f);
        }else {
            charObj_.CarTrailTime(.2f);
        }
	}

	// Bloom 효과 update
	private void ComboEffectUpdate()
	{
		// Intensity moves by 0.02 per frame, rising to 1.0 while the combo lasts and falling back
		// to about 0.3 afterwards. Going from 0.3 to 1.0 takes 35 frames, about 0.6 s at 60 fps.
		if(comboEffect_) 
		{
			if(bloomEffect_.intensity < 1.0f) {
				bloomEffect_.intensity += 0.02f;
			}
		}
		else if(bloomEffect_.intensity > 0.3) {
			bloomEffect_.intensity -= 0.02f;
		}
	}

	// 게임시작함수
	public void GameStart()
	{
		// In READY this starts a run. In LOADING it skips the remaining delay and starts the track
		// at once.
		if (GAME_STATE.READY == eCurrentState_) 
		{
			CurrentState(GAME_STATE.START);
		}
		else if(GAME_STATE.LOADING == eCurrentState_) 
		{
			CurrentState(GAME_STATE.PLAYING);
		}
	}


	// 배경음악 변경함수
	private bool bDataLoading = false;
	/// <summary>
	/// Stops the current track and draws a random track with its artist. StopBGM clears the current
	/// name first, so PlayBGM still accepts the same track if it is drawn again.
	/// </summary>
	private void MusicChangeFunction()
	{
		SoundManager.s_Inst.StopBGM();
		
		int RndMusc = Random.Range(0, musicLoader.JsonData_.Count);
		musicName_ = musicLoader.GetMusicName(RndMusc);
		artistName_ = musicLoader.GetArtistName(RndMusc);
	}

	// Esc로 게임 종료
	private void ApplicationQuit() 
	{
		// Each press closes one layer, in priority order: more-game view, system popup, pause
		// toggle during play, result back to READY, review popup, any other popup, and finally an
		// exit confirmation.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
            if (GOS_Helper.Instance.isShowMoreGame) { 
                GOS_Helper.Instance.Close_MoreGame();
            } else if (GameUIManager.instance_.SystemPopup.gameObject.activeSelf) {
                GameUIManager.instance_.SystemPopup.DisableSystemPopup();
            } else if (eCurrentState_ == GAME_STATE.PLAYING || eCurrentState_ == GAME_STATE.LOADING || eCurrentState_ == GAME_STATE.RESUME) {
                GameUIManager.instance_.OnClickResume();
            } else if (GameUIManager.instance_.CurrentPopup == GameUIManager.POPUP.RESULT) {
                CurrentState(GAME_STATE.READY);
            } else if (GameUIManager.instance_.CurrentPopup == GameUIManager.POPUP.REVIEW) {
                GameUIManager.instance_.ReviewPopupClose();
            } else if (!GameUIManager.POPUP.NONE.Equals(GameUIManager.instance_.CurrentPopup)) {
                GameUIManager.instance_.AllClosePopup();
            } else {
                GameUIManager.instance_.SystemPopup.SetDialog(Defines.APP_EXIT, false, true, () =>
                {
                    Application.Quit();
                });
            }
        }
	}

	void OnApplicationQuit() {
		GOS_Helper.Instance.FA_LogEvent(Defines.APPCLOSE);
    }

	/// <summary>
	/// Turns camera follow on or off; turning it on also marks the car as playing.
	/// </summary>
	public void CameraDirection(bool _active) 
	{
		cameraDirection_ = _active;
		if(cameraDirection_) 
		{
            charObj_.IsPlaying = true;
		}
	}




	// Hit Point ----------------
	public void CharacterHPDrop(float _drop) { charObj_.AddHitPoint += _drop; charObj_.CurrentHitPoint += _drop; }
	public float GetCurrentHP() { return charObj_.CurrentHitPoint; }
	public float GetCharacterHP() { return charObj_.HitPoint; }
	public float GetCharacterMaxHP() { return charObj_.MaxHitPoint; }

    // Car 변경 ///////////
    private bool bCarChangeLoad_ = false;
    public bool CarChangeLoad { get { return bCarChangeLoad_; } }

    private CharacterObj dummyObj_ = null;
    /// <summary>
    /// Starts the lobby car swap. It stores selectCar_ in the save data and shows the parked
    /// instance of the chosen car. ChangeDirectionUpdate then drives both cars until the swap
    /// completes and is saved.
    /// </summary>
    public void CarChangeDirection() {
        bCarChangeLoad_ = true;
        PlayerData.selectCar_ = selectCar_;

        string nextCarName = xmlCarData_.Get(PlayerData.selectCar_).cCarName;
        dummyObj_ = charObjList_.Find(c => c.name == nextCarName);
        dummyObj_.gameObject.SetActive(true);
    }

    /// <summary>
    /// Maps the selected car name to a label for the logged START event; unknown names fall back to
    /// VEHICLE_1.
    /// </summary>
    public string DefineCarSelect() {
        switch(GetSelectCarData.cCarName) {
            case "N330 GT": return Defines.VEHICLE_1;
            case "N350 GT": return Defines.VEHICLE_2;
            case "N370 GT": return Defines.VEHICLE_3;
        }
        return Defines.VEHICLE_1;
    }

    private float movingPos_ = 0f;
    /// <summary>
    /// Runs from LateUpdate outside camera follow. While a swap is pending, it moves both cars
    /// forward each frame by their own velocity.
    /// </summary>
    private void ChangeDirectionUpdate() {
        if(false == bCarChangeLoad_ && null == dummyObj_) { return; }
        charObj_.CarTrail(true);
        dummyObj_.CarTrail(true);
        // movingPos_ tracks how far the current car has moved. At 20 units per second, the 10-unit
        // limit is reached after 0.5 s.
        movingPos_ +=  Time.deltaTime * charObj_.BoatVelocity;

        Vector3 pos = charObj_.transform.localPosition;
        pos.z += Time.deltaTime * charObj_.BoatVelocity;
        charObj_.transform.localPosition = pos;

        pos = dummyObj_.transform.localPosition;
        pos.z +=  Time.deltaTime * dummyObj_.BoatVelocity;
        dummyObj_.transform.localPosition = pos;


        // After 10 units, the old car is parked and hidden under DummyCarNode. The new car takes
        // its place at the CharacterNode origin, becomes charObj_, and the save is written.
        if(10f < movingPos_) {
            movingPos_ = 0;
            bCarChangeLoad_ = false;

            charObj_.transform.SetParent(DummyCarNode.transform);
            charObj_.transform.localPosition = new Vector3(0,0,-10);
            charObj_.gameObject.SetActive(false);

            dummyObj_.transform.SetParent(CharacterNode.transform);
            dummyObj_.transform.localPosition = Vector3.zero;

            charObj_ = dummyObj_;

            charObj_.SetHP();
            charObj_.CarTrail(false);
            dummyObj_.CarTrail(false);
            dummyObj_ = null;

            SavePlayerData();
        }
    }

    /// 업그레이드///////
    public void CarUpgradeEffect() {
        charObj_.CarEffectUpdate();
    }

    /// <summary>
    /// Returns the cost of going from _level to the next level, read from field cLV(_level+1) of
    /// the selected car; for example, 3 reads cLV4. Levels outside 1 to 9 cost 0, and the parsed
    /// double is truncated to int.
    /// </summary>
    public int UpgradeCost(int _level) {
        double result = 0;
		switch(_level) {
            case 1: result = double.Parse(GetSelectCarData.cLV2); break;
            case 2: result = double.Parse(GetSelectCarData.cLV3); break;
            case 3: result = double.Parse(GetSelectCarData.cLV4); break;
            case 4: result = double.Parse(GetSelectCarData.cLV5); break;
            case 5: result = double.Parse(GetSelectCarData.cLV6); break;
            case 6: result = double.Parse(GetSelectCarData.cLV7); break;
            case 7: result = double.Parse(GetSelectCarData.cLV8); break;
            case 8: result = double.Parse(GetSelectCarData.cLV9); break;
            case 9: result = double.Parse(GetSelectCarData.cLV10); break;
        }
        return ((int)result);
    }
    
    /// <summary>
    /// When the app goes to the background during PLAYING or LOADING, this runs the same resume
    /// handler as Escape.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause) {
            if (CurrentGameState == GAME_STATE.PLAYING || CurrentGameState == GAME_STATE.LOADING) // 게임중일때
            {
                GameUIManager.instance_.OnClickResume();
            }
        
        }
    }
    
    
    /// <summary>
    /// Chooses at most one post-result action from PlayCount_: review first, then more-game, then
    /// an interstitial ad, each when the play count is a multiple of its interval. A zero interval
    /// disables that action. With the fallback intervals 5, 3 and 2, play 10 shows the review
    /// unless it was already done or deferred, play 6 the more-game view, and play 4 an ad.
    /// </summary>
    public void CheckReviewNMoregameNAds()
    {
        if(playerData_.Review_ !=0 && PlayCount_ % playerData_.Review_ == 0 && playerData_.isReview_ == false && reviewLater_ == false) // 리뷰
        {
            GameUIManager.instance_.ReviewPopup();
            GameUIManager.instance_.ResultDisableBtn();
            return;
        }

        if (playerData_.moreGame_ != 0 && PlayCount_ % playerData_.moreGame_ == 0) // 모어게임
        {
            if (GOS_Helper.Instance.isLoadedMoreGame)
            {
                GOS_Helper.Instance.FA_LogEvent("View_MoreGame");
                GOS_Helper.Instance.ShowPopup_MoreGame();
            }
            GameUIManager.instance_.ResultDisableBtn();

            return;
        }

        if (playerData_.interad_ != 0 && PlayCount_ % playerData_.interad_ == 0) // 전면광고
        {
            if (GOS_Helper.Instance.isViewInterAdsAble)
            {
                GOS_Helper.Instance.FA_LogEvent("View_InterAds");
                GOS_Helper.Instance.ShowInterAds();
            }
            GameUIManager.instance_.ResultDisableBtn();

            return;
        }
        // ResultDisableBtn is called on every path, including when no prompt applies.
        GameUIManager.instance_.ResultDisableBtn();

    }
}
