/*
 * Self-destroying sound object. Start attaches it under the main camera, or the first camera if
 * there is none, builds an AudioSource from the public fields and plays it. After SetStop, Update
 * fades the volume out; once playback ends, it removes its name from SoundManager's playing list
 * and destroys the object.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    public static float s_SOUNDSTOP_INTERVAL = 0.1f;
    public static float s_EFFECTSOUND_VOL = 0.6f;

    public AudioSource _Audio;
    public AudioClip _TargetClip;
    public bool _bLoop = false;

    public float _StopCompleteTime;

    ~SoundPlayer()
    {
    }

    // Use this for initialization
    void Start()
    {
        Camera cam = Camera.main;
        if (null == cam)
        {
            cam = Camera.allCameras[0];
        }
        // 메인 카메라 오브젝트 하위오브젝트로 들어 가게 한다.
        this.transform.parent = cam.transform;

        _Audio = gameObject.AddComponent<AudioSource>();
        _Audio.loop         = _bLoop;
        _Audio.playOnAwake  = false;
        _Audio.clip         = _TargetClip;
        _Audio.volume       = s_EFFECTSOUND_VOL;
        
        // 이펙트 사운드 플레이 !
        _Audio.Play();
    }

    void Update()
    {
        if (_StopCompleteTime != 0)
        {
            // Time.realtimeSinceStartup ignores time scale, so the fade also runs while the game
            // is paused. Example: SetStop at 10.0 ends at 10.1; at 10.05 the ratio is 0.5 and the
            // volume 0.3.
            float fRatio = (_StopCompleteTime - Time.realtimeSinceStartup) / s_SOUNDSTOP_INTERVAL;
            _Audio.volume = fRatio * s_EFFECTSOUND_VOL;
            if (0 >= fRatio)
            {
                _Audio.Stop();
            }
        }

        if (_Audio.isPlaying == false)
        {
            // 플레이중인 사운드 리스트에서 자신을 제거 
            SoundManager.s_Inst._mapPlayingList.Remove(this.name);
            
            // 자신 파괴 
            Destroy(gameObject);
        }
    }

    public void SetStop()
    {
        _StopCompleteTime = Time.realtimeSinceStartup + s_SOUNDSTOP_INTERVAL;
    }
}
