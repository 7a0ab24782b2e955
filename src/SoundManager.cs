/*
 * Caches audio clips by resource path and plays them. Background music runs on an AudioSource
 * attached to the camera and is started, faded and stopped from Update. Each effect spawns its own
 * SoundPlayer object, tracked by name. Clips must be registered with AddClip before PlayBGM,
 * PlayEffect or GetSoundTotalLength can find them, and Start must run before the first Update
 * because it sets _CamAudio.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cached clip plus the earliest Time.time at which PlayEffect may play it again.
/// </summary>
public class SoundClip
{
    public AudioClip _Clip;
    public float _startTime;
}

public class SoundManager : MonoBehaviour
{
    /********************************************************
    * member vars
    ********************************************************/
    public static SoundManager s_Inst;

    public static string s_SOUNDMGR_NAME = "AudioManager";
    public static string s_PATH_BUTTONSOUNDPATH = "Sound/Buttons/";
    public static float s_BGM_STOP_DELAY = 0.5f;
    public static float s_SOUND_EFFECT_DELAY = 0.5f;

    /// <summary>
    /// Path of the track Update should be playing; empty means none.
    /// </summary>
    [HideInInspector]
    public string _CurrBGM;

    [HideInInspector]
    public bool _IsLoopBGM;

    /// <summary>
    /// Number of times Update has started the current track. With looping off, once this is above 0
    /// Update will not restart the track, so a paused or finished track does not replay.
    /// </summary>
    [HideInInspector]
    public int _PlayCnt;

    [HideInInspector]
    public bool _IsMute;

    [HideInInspector]
    public Dictionary<string, SoundClip> _mapSoundClip = new Dictionary<string, SoundClip>();

    [HideInInspector]
    public Dictionary<string, SoundPlayer> _mapPlayingList = new Dictionary<string, SoundPlayer>();

    [HideInInspector]
    public AudioSource _CamAudio;

    [HideInInspector]
    public int _Idx;

    /// <summary>
    /// realtimeSinceStartup at which a fade-out ends; it is 0 when no fade is running.
    /// </summary>
    [HideInInspector]
    public float _BGMStopCompleteTime;



    private SoundManager()
    {
        s_Inst = this;
    }
    // Use this for initialization
    public void Start()
    {
        _Idx = 0;

        // Falls back to the first camera when none is tagged main, and adds an AudioSource to it
        // if it has none.
        Camera Cam = Camera.main;
        if (null == Cam)
        {
            Cam = Camera.allCameras[0];
        }

        if (null == Cam.GetComponent<AudioSource>())
        {
            _CamAudio = Cam.gameObject.AddComponent<AudioSource>();
        }
        _CamAudio = Cam.GetComponent<AudioSource>();
        _CamAudio.playOnAwake = true;


    }

    // Update is called once per frame
    void Update()
    {
        // Starts the current track when the source is idle. A new track set while the old one
        // fades starts only after the fade has stopped the source.
        if (!_CamAudio.isPlaying && string.Empty != _CurrBGM)
        {
            if (0 < _PlayCnt && !_IsLoopBGM)
                return;

            SoundClip SoundFx;
            if (_mapSoundClip.TryGetValue(_CurrBGM, out SoundFx))
            {
                if (!_IsMute)
                    _CamAudio.volume = 1f;
                _CamAudio.clip = SoundFx._Clip;
                _CamAudio.loop = _IsLoopBGM;
                _CamAudio.Play();
                _PlayCnt++;
            }
        }

        if (_BGMStopCompleteTime != 0f)
        {
            // Volume falls linearly over s_BGM_STOP_DELAY: with 0.5 s in total and 0.25 s left,
            // Alpha is 0.5. When Alpha reaches 0 the source stops and the fade ends.
            float Alpha = (_BGMStopCompleteTime - Time.realtimeSinceStartup) / SoundManager.s_BGM_STOP_DELAY;
            if (!_IsMute)
                _CamAudio.volume = Alpha;
            if (0f >= Alpha)
            {
                _CamAudio.Stop();
                _BGMStopCompleteTime = 0f;
            }
        }
    }

    void OnDestroy()
    {
        s_Inst = null;
    }

    // Add Clip
    public bool AddClip(string Sound)
    {
        // A path already cached returns true without reloading. The start time set to now lets the
        // first effect play at once.
        if (_mapSoundClip.ContainsKey(Sound))
            return true;

        SoundClip Clip = new SoundClip();
        Clip._Clip = Resources.Load(Sound) as AudioClip;
        Clip._startTime = Time.time;
        _mapSoundClip.Add(Sound, Clip);
        return true;
    }

    // Play BGM
    public void PlayBGM(string Sound, bool bReplay)
    {
        // Requesting the current track again is ignored, so repeated calls do not restart it.
        if (Sound == _CurrBGM)
            return;

        // Clearing or replacing a track fades out a playing source over s_BGM_STOP_DELAY, or stops
        // an idle one at once. Update then starts the new track.
        if (string.Empty == Sound || string.Empty != _CurrBGM)
        {
            if (_CamAudio.isPlaying)
                _BGMStopCompleteTime = SoundManager.s_BGM_STOP_DELAY + Time.realtimeSinceStartup;
            else
                _CamAudio.Stop();
        }

        _CurrBGM = Sound;
        _IsLoopBGM = bReplay;
        _PlayCnt = 0;
    }

    public void AllStopSound()
    {
        StopBGM();

        foreach (SoundPlayer SoundPlayer in _mapPlayingList.Values)
        {
            SoundPlayer.SetStop();
        }
        _mapPlayingList.Clear();
    }

    // Stop BGM
    public void StopBGM()
    {
        PlayBGM(string.Empty, false);
    }


    /// <summary>
    /// Returns the clip length in seconds, or 0 for a path that was never added.
    /// </summary>
    public float GetSoundTotalLength(string _Sound)
    {
        float _Value = 0f;
        SoundClip _clip;
        if (_mapSoundClip.TryGetValue(_Sound, out _clip))
        {
            _Value = _clip._Clip.length;
        }
        return _Value;
    }

    public bool IsPlaying(string Sound)
    {
        return _mapPlayingList.ContainsKey(Sound);
    }

    // Sound Effect Play
    public string PlayEffect(Vector3 Pos, string Sound)
    {
        return PlayEffect(Pos, Sound, false);
    }

    /// <summary>
    /// true pauses the music source and false plays it; GameManager passes true when the game
    /// pauses.
    /// </summary>
    public void SoundResume(bool resume = false)
    {
            if(resume == false)
                _CamAudio.Play();
            else
                _CamAudio.Pause();
    }

    /// <summary>
    /// Returns the name of the new player, or empty when muted, when the name is empty, when the
    /// clip is unknown, or when the clip is cooling down. Each clip can play at most once per
    /// s_SOUND_EFFECT_DELAY seconds.
    /// </summary>
    public string PlayEffect(Vector3 Pos, string Sound, bool bLoop)
    {
        if (_IsMute)
            return string.Empty;

        if (null == Sound || string.Empty == Sound)
            return string.Empty;

        SoundClip SoundFx = null;
        if (!_mapSoundClip.TryGetValue(Sound, out SoundFx))
            return string.Empty;

        if (SoundFx._startTime > Time.time)
            return string.Empty;

        SoundFx._startTime = Time.time + SoundManager.s_SOUND_EFFECT_DELAY;


        // Appending _Idx keeps names unique, so the fourth effect gets the path plus 3. That name
        // is the key in _mapPlayingList and the handle StopSound takes.
        GameObject SoundObj = new GameObject(Sound + _Idx);
        _Idx++;

        SoundPlayer Player = SoundObj.AddComponent<SoundPlayer>();
        Player._TargetClip = SoundFx._Clip;
        Player._bLoop = bLoop;
        _mapPlayingList.Add(SoundObj.name, Player);
        Player.transform.position = Pos;

        return SoundObj.name;
    }

    public void StopSound(string StopSoundName)
    {
        if (null == StopSoundName || string.Empty == StopSoundName)
            return;

        SoundPlayer SoundPlayer;
        if (_mapPlayingList.TryGetValue(StopSoundName, out SoundPlayer))
            SoundPlayer.SetStop();
        // The entry is removed even when no player was found.
        _mapPlayingList.Remove(StopSoundName);
    }

    public void SetMute(bool IsMute)
    {
        _IsMute = IsMute;

        // Muting stops and forgets all effects, silences the music source and cancels any fade.
        // The track itself keeps running, and Update leaves the volume alone while muted.
        if (_IsMute)
        {
            foreach (KeyValuePair<string, SoundPlayer> SoundPlayerPair in _mapPlayingList)
            {
                SoundPlayerPair.Value.SetStop();
            }
            _mapPlayingList.Clear();
            _CamAudio.volume = 0f;
            _BGMStopCompleteTime = 0f;
        }
        else
        {
            _CamAudio.volume = 1f;
        }
    }


}
