/*
 * Drives the player's car through CharacterUpdate, which an outside owner must call each frame: it
 * eases hit points toward a pending amount, ends the run at zero, reads swipes, slides x toward
 * the current lane and moves forward along z. Lanes are -1, 0 and 1, stepped by TurnAniEvent
 * whether the request comes from a swipe or CarMove. InitBoat and SetHP reset state and derive
 * maximum hit points and upgrade effects from the selected car's data in GameManager.
 */
using UnityEngine;
using Common;

public class CharacterObj : MonoBehaviour
{
    enum BOAT_MOTION
    {
        IDLE = 0,
        LEFT,
        RIGHT,
        DEAD
    }
    /// <summary>
    /// Only the first three values are used, as indices 0 to 2 into carUpgradeEffect_, so that
    /// array needs at least three entries.
    /// </summary>
    enum HP_STATE
    {
        OVER_70 = 0,
        OVER_30,
        OVER_END,
        UNDER_70,
        UNDER_30
    }

    private bool isTouch_;
    private Touch clickTouchPos_ = new Touch();

    private float boatVelocity_ = 20.0f;
    public float BoatVelocity { get  { return this.boatVelocity_; } }
    private BOAT_MOTION eBoatMotion_;
    private bool isPlaying_;
    public bool IsPlaying { get { return this.isPlaying_; } set { this.isPlaying_ = value; }}
    private bool isMove_;

    private int currentLine_;
    public int CurrentLine { get { return this.currentLine_; } }
    private float currentHitpoint_;
    private float maxhitPoint_ = 100;
    private float hitPoint_;
    public float HitPoint { get { return this.hitPoint_; } }
    public float CurrentHitPoint { get { return this.currentHitpoint_; }set { this.currentHitpoint_ = value; } }
    public float MaxHitPoint { get { return this.maxhitPoint_; } }

    /// <summary>
    /// Pending hit point change, negative for damage and positive for healing, applied gradually by
    /// CharacterUpdate.
    /// </summary>
    private float addHitPoint_;
    public float AddHitPoint { get { return this.addHitPoint_; } set { this.addHitPoint_ = value; } }

    /// <summary>
    /// Time.time when the current jump started; 0 means no jump is running.
    /// </summary>
    private float jumpTime_;

    [SerializeField] private Animator charAnimator_;
    [SerializeField] private Rigidbody rigidBody_;

    [SerializeField] private TrailRenderer[] carTrail_;
    [SerializeField] private GameObject[] carUpgradeEffect_;

    private bool magnetic_;
    public bool IsMagnetic { get { return this.magnetic_; } set { this.magnetic_ = value; } }
    public void InitBoat()
    {
        this.currentHitpoint_ = this.hitPoint_ = this.maxhitPoint_;
        this.addHitPoint_ = 0.0f;
        Common.Utils.InitTransform(this.transform);
        this.transform.localPosition = new Vector3(0.0f, 2.0f, 0.0f);
        this.boatVelocity_ = 20.0f;
        this.currentLine_ = 0;
        // Only vertical position is left free for physics; x and z are written directly by
        // CharacterUpdate.
        this.rigidBody_.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;

        this.isTouch_ = false;
        CarEffectUpdate();
        // Swipe threshold in pixels: Screen.dpi / 2.54 is pixels per centimetre, times 0.5 and 0.6
        // is 0.3 cm, about 37.8 pixels at 320 dpi.
        dragSize_ = 0.5f * Screen.dpi / 2.54f * 0.6f;
    }

    /// <summary>
    /// Passing 0 resets speed to the base 20; any other amount is added and capped at 25, so 24
    /// plus 3 gives 25.
    /// </summary>
    public void BoatSpeedUP(float _addSpeed = 0.0f)
    {
        if(_addSpeed == 0.0f)
        {
            this.boatVelocity_ = 20.0f;
        }
        this.boatVelocity_ += _addSpeed;
        if (this.boatVelocity_ > 25.0f)
        {
            this.boatVelocity_ = 25.0f;
        }

    }

    public void SetHP()
    {
        GameData.CAR_DATA carData = GameManager.instance_.PlayerData.carDataList_.Find(c => c.carName_ == GameManager.instance_.GetSelectCarData.cCarName);
        int defaultValue = (int)double.Parse(GameManager.instance_.GetSelectCarData.cDefaultHP);
        int upgradeValue = (int)double.Parse(GameManager.instance_.GetSelectCarData.cUpgradeHP);
        // Config values are parsed as double and truncated; default 100, upgrade 10 and level 3
        // give a maximum of 120.
        this.maxhitPoint_ = defaultValue + (carData.carLV_ - 1) * upgradeValue;
        this.currentHitpoint_ = this.hitPoint_ = this.maxhitPoint_;
        CarEffectUpdate();
    }


    public void CarEffectUpdate()
    {
        // Effects are cleared, then switched on cumulatively: level 2 shows effect 0, level 5 adds
        // effect 1, Defines.CAR_MAX_LEVEL adds effect 2.
        for (int i = 0; i < carUpgradeEffect_.Length; i++)
        {
            carUpgradeEffect_[i].SetActive(false);
        }

        GameData.CAR_DATA carData = GameManager.instance_.PlayerData.carDataList_.Find(c => c.carName_ == GameManager.instance_.GetSelectCarData.cCarName);

        if (carData.carLV_ >= 2)
            carUpgradeEffect_[(int)HP_STATE.OVER_70].SetActive(true);

        if(carData.carLV_ >= 5)
            carUpgradeEffect_[(int)HP_STATE.OVER_30].SetActive(true);
        if (carData.carLV_ >= Defines.CAR_MAX_LEVEL)
            carUpgradeEffect_[(int)HP_STATE.OVER_END].SetActive(true);
    }

    public void CharDead()
    {
        IsPlaying = false;
        this.rigidBody_.constraints = RigidbodyConstraints.FreezeAll;
        CarTrail(false);
    }

    public void Resume(bool _active)
    {
        if(_active == true)
        {
            IsPlaying = false;
            this.rigidBody_.constraints = RigidbodyConstraints.FreezeAll;
        }
        else
        {
            IsPlaying = true;
            this.rigidBody_.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        }

    }

    public void CarTrail(bool active = false)
    {
        for(int i = 0; i < carTrail_.Length; i++)
        {
            carTrail_[i].gameObject.SetActive(active);
        }
    }

    public void CarTrailTime(float _fTime)
    {
        for(int i = 0; i < carTrail_.Length; i++)
        {
            // Each later trail lasts 0.05 s longer, so a base of 0.5 gives 0.5, 0.55, 0.6.
            carTrail_[i].time = _fTime + (i * 0.05f);
        }
    }

    public void CharacterUpdate()
    {
        // Input is still read while not playing, so a swipe can already change currentLine_ and
        // set isMove_; the slide runs once play resumes.
        if (!this.isPlaying_ || eBoatMotion_ == BOAT_MOTION.DEAD)
        {
            InputProcess();
            return;
        }

        // The step is proportional to what is still pending, so the pending amount decays: with
        // -50 pending and a 0.02 s frame, 1 HP is removed and -49 remains.
        float tempAddHP = Time.deltaTime * Mathf.Abs(addHitPoint_);

        if (this.addHitPoint_ < 0.0f)
        {
            this.hitPoint_ -= tempAddHP;
            this.addHitPoint_ += tempAddHP;
            if (this.addHitPoint_ >= 0.0f)
            {
                this.addHitPoint_ = 0.0f;
            }
        }
        else if (this.addHitPoint_ > 0.0f)
        {
            this.hitPoint_ += tempAddHP;
            this.addHitPoint_ -= tempAddHP;
            if (this.addHitPoint_ <= 0.0f)
            {
                this.addHitPoint_ = 0.0f;
            }
        }

        // At or above the maximum, HP is clamped and any pending amount, damage included, is
        // discarded.
        if (this.hitPoint_ >= this.maxhitPoint_)
        {
            this.hitPoint_ = this.maxhitPoint_;
            this.addHitPoint_ = 0.0f;
        }

        // The run ends through GameManager; the rest of this frame, including movement, still
        // runs.
        if (this.hitPoint_ <= 0.0f)
        {
            GOS_Helper.Instance.FA_LogEvent(Defines.GAMEOVER_REASON, Defines.GAMEOVER_REASON_PNAME, Defines.REASON_ZERO);
            GameManager.instance_.CurrentState(GameManager.GAME_STATE.RESULT);
        }

        InputProcess();

        Vector3 _move = this.transform.localPosition;
        // Slides x toward currentLine_ times Defines.MOVE_DISTANCE at boatVelocity_ units per
        // second, snapping and clearing isMove_ once reached or passed; lane 0 targets x = 0.
        if (isMove_)
        {
            if (currentLine_ == 0)
            {
                if (turnLeft_)
                {
                    _move.x -= boatVelocity_ * Time.deltaTime;
                    if (_move.x < 0.0f)
                    {
                        _move.x = 0.0f;
                        isMove_ = false;
                    }
                }
                else
                {
                    _move.x += boatVelocity_ * Time.deltaTime;
                    if (_move.x > 0.0f)
                    {
                        _move.x = 0.0f;
                        isMove_ = false;
                    }
                }
            }
            else
            {
                if (turnLeft_)
                {
                    _move.x -= boatVelocity_ * Time.deltaTime;
                    if ((currentLine_ * Defines.MOVE_DISTANCE) >= _move.x)
                    {
                        _move.x = Defines.MOVE_DISTANCE * currentLine_;
                        isMove_ = false;
                    }
                }
                else
                {
                    _move.x += boatVelocity_ * Time.deltaTime;
                    if ((currentLine_ * Defines.MOVE_DISTANCE) <= _move.x)
                    {
                        _move.x = Defines.MOVE_DISTANCE * currentLine_;
                        isMove_ = false;
                    }
                }
            }
        }

        // Forward speed is the same value used for sideways sliding, so BoatSpeedUP also speeds up
        // lane changes.
        _move.z += boatVelocity_ * Time.deltaTime;
        _move = JumpingProcess(_move);
        this.transform.localPosition = _move;
    }

    /// <summary>
    /// While a jump runs, height rises at boatVelocity_ + 20 × elapsed seconds per second; at speed
    /// 20 that is about 6.9 units over 0.3 s, after which it ends once y is at least 1.
    /// </summary>
    Vector3 JumpingProcess(Vector3 _move)
    {
        if (jumpTime_ != 0.0f)
        {
            float tempJump = Time.time - jumpTime_;
            _move.y += (boatVelocity_ + (tempJump * 20)) * Time.deltaTime;
            if (Time.time - jumpTime_ >= 0.3f)
            {
                if (_move.y >= 1.0f)
                    jumpTime_ = 0.0f;
            }
        }

        return _move;
    }

    /// <summary>
    /// A TAG_SCHANZE hit starts a jump by recording the time; an obstacle hit only vibrates and
    /// plays the crash animation, changing no hit points here.
    /// </summary>
    private void OnCollisionEnter(Collision _other)
    {
        if (_other.gameObject.tag == Defines.TAG_SCHANZE)
        {
            jumpTime_ = Time.time;
            this.charAnimator_.SetTrigger("Jump");
        }

        if(_other.gameObject.tag == Defines.TAG_OBSTACLES)
        {
            if(GameManager.instance_.PlayerData.vibration_)
            {
                Handheld.Vibrate();
            }
            this.charAnimator_.SetTrigger("Crash");

        }
    }

    /// <summary>
    /// Lane-change triggers fire only if TurnAniEvent accepts the step, but eBoatMotion_ is
    /// recorded even when it is refused.
    /// </summary>
    void UpdateAnimation(BOAT_MOTION _eMotion)
    {
       switch(_eMotion)
        {
            case BOAT_MOTION.LEFT:
                {
                    if (TurnAniEvent(_left: true))
                    {
                        this.isMove_ = true;
                        this.charAnimator_.SetTrigger("Left");
                    }
                }
                break;
            case BOAT_MOTION.RIGHT:
                {
                    if(TurnAniEvent())
                    {
                        this.isMove_ = true;
                        this.charAnimator_.SetTrigger("Right");
                    }
                }
                break;
            case BOAT_MOTION.DEAD:
            default:
                {
                    this.charAnimator_.SetTrigger("Idle");
                }
                break;
        }
        eBoatMotion_ = _eMotion;
    }


    bool turnLeft_;
    private float dragSize_;

    public void CarMove(bool _left = false)
    {
        // Ignored while a slide runs; the swipe path through MovingObject has no such check, so a
        // swipe can retarget a slide in progress.
        if (isMove_ == false)
        {
            if (_left)
            {
                UpdateAnimation(BOAT_MOTION.LEFT);
            }
            else
            {
                UpdateAnimation(BOAT_MOTION.RIGHT);
            }
        }
    }

    void InputProcess()
    {
        // Touch input is read only when controller_ is false. After a swipe fires, the next held
        // touch becomes a new start once the slide ends, so one long drag can change lanes
        // repeatedly.
        if (GameManager.instance_.PlayerData.controller_ == false)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                if (Input.touches[i].phase == TouchPhase.Began)
                {
                    clickTouchPos_ = Input.touches[i];
                    isTouch_ = true;
                }
                else
                {
                    if (isTouch_)
                    {
                        isTouch_ = MovingObject(clickTouchPos_.position, Input.touches[i].position);
                    }
                    else
                    {
                        if (isTouch_ == false && isMove_ == false)
                        {
                            clickTouchPos_ = Input.touches[i];
                            isTouch_ = true;
                        }
                    }
                }
            }
        }
    }

    bool MovingObject(Vector3 _clickPos, Vector3 _currentPos)
    {
        // Positive offset means the finger moved left: a start at x 500 and a touch at 450 give
        // 50, above a 37.8 threshold, so it turns left.
        float _offsetX = _clickPos.x - _currentPos.x;
        if (_offsetX > dragSize_)
        {
            UpdateAnimation(BOAT_MOTION.LEFT);
            return false;
        }
        else if (_offsetX < -dragSize_)
        {
            UpdateAnimation(BOAT_MOTION.RIGHT);
            return false;
        }
           
        return true;
    }



    /// <summary>
    /// Moves currentLine_ one step within -1 to 1; at an edge it returns false and the lane stays,
    /// though turnLeft_ is still updated.
    /// </summary>
    public bool TurnAniEvent(bool _left = false)
    {
        turnLeft_ = _left;
        if (_left == true)
        {
            if (currentLine_ <= -1)
            {
                return false;
            }
            else
            {
                currentLine_--;
            }
        }
        else
        {
            if (currentLine_ >= 1)
            {
                return false;
            }
            else
            {
                currentLine_++;
            }
        }

        return true;
    }


}
