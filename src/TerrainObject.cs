/*
 * A pooled pickup on the track that adds to the combo when the player touches it. The terrain
 * manager places it with VisibleObject, which marks it in use, records its lane from the sign of x
 * and sets its HP value. SpareReturnObject hides it and clears the flags so it can be shown again.
 * On first player contact it bumps the combo, passes its HP value to the game manager, plays a
 * collect animation and returns to the pool 0.7 seconds later. While the magnet flag is set,
 * Update pulls it toward a point just ahead of the character.
 */
using UnityEngine;
using Common;

public class TerrainObject : MonoBehaviour
{
    public enum TerrainAttribute
    {
        BOOSTITEM,
        BOOSTITEM_2,
    }
    
    [SerializeField]
    private Animator objAnimator_;
    [SerializeField]
    private GameObject objEffect_;

    /// <summary>
    /// Amount passed to CharacterHPDrop on contact; reset from the note count each time the object
    /// is shown.
    /// </summary>
    private float hpValue_;
    private bool isUse_;
    private bool isCrash_;
    /// <summary>
    /// Magnet flag: ActiveMagnetic sets it, and VisibleObject and SpareReturnObject clear it.
    /// </summary>
    private bool isCharFollow_;

    /// <summary>
    /// Lane from the sign of x when shown: 1 right of centre, -1 left, 0 centre.
    /// </summary>
    private int objLine_;

    //use on TerrainManager
    public bool IsUse
    {
        get { return isUse_; }
    }

    public bool IsCrash
    {
        get { return isCrash_; }
        set { isCrash_ = value; }
    }

    //use on TerrainManager
    public int ObjectLine
    {
        get { return objLine_; }
    }
    
    // Basic Setting Object
    public void InitObject()
    {
        // Init Setting
        SpareReturnObject();

        // Position Init
        this.transform.localPosition = new Vector3(0f, 0f, 0f);

        // Rotation Init
        this.transform.localRotation = Quaternion.Euler(Vector3.zero);

        // Scale Init
        this.transform.localScale = Vector3.one * 0.58f;

        // VisibleObject overwrites this each time the object is shown.
        hpValue_ = Defines.ITEM_VALUE;
        objEffect_.SetActive(false);
    }

    public void VisibleObject(Vector3 _pos, bool _hpDouble = false)
    {
        // becoming use flag
        isCrash_ = false;
        isUse_ = true;
        isCharFollow_ = false;
        this.transform.localPosition = _pos;
        this.gameObject.SetActive(true);
        objEffect_.SetActive(false);
        // Health gained on pickup grows with the note count: 50 notes give 1.0, or 2.0 when
        // doubled.
        hpValue_ = TerrainManager.instance_.NoteCount * 0.02f;

        if (_hpDouble)
        {
            hpValue_ *= 2f;
        }

        // item place flag
        if (_pos.x > 0f)
        {
            objLine_ = 1;
        }
        else if (_pos.x < 0f)
        {
            objLine_ = -1;
        }
        else
        {
            objLine_ = 0;
        }
        
        // Random.Range with ints excludes the upper bound, so it returns 0 to 9: three values pick
        // Idle, three Idle2 and four Idle3, a 30/30/40 split.
        int randAni = UnityEngine.Random.Range(0, 10);
        if (randAni < 3)
        {
            objAnimator_.SetTrigger("Idle");
        }
        else if (randAni >= 3 && randAni < 6)
        {
            objAnimator_.SetTrigger("Idle2");
        }
        else if (randAni >= 6)
        {
            objAnimator_.SetTrigger("Idle3");
        }
    }

    public void SpareReturnObject()
    {
        // Unuse flag
        isUse_ = false;
        isCrash_ = false;
        isCharFollow_ = false;

        // Unvisible Object
        this.transform.localPosition = Vector3.zero;
        this.gameObject.SetActive(false);
    }
    
    // Crash Character
    private void OnTriggerEnter(Collider _other)
    {
        // Once per showing: isCrash_ is cleared when the object is shown or returned.
        if (_other.tag == Defines.TAG_PLAYER && !isCrash_)
        {
            // The collect trigger is slightly delayed through Invoke by method name, so renaming
            // GetItemAnimation breaks it.
            Invoke("GetItemAnimation", 0.002f);
            
            if (objEffect_ != null)
            {                
                objEffect_.SetActive(true);
            }

            isCrash_ = true;
            // Adds one to the combo; the returned total drives the background beat animation.
            int combo = GameUIManager.instance_.SetCombo(1);
            TerrainManager.instance_.BackgroundBitAnimation(combo);
            GameManager.instance_.CharacterHPDrop(hpValue_);
        }
    }

    private void Update()
    {
        if (isCharFollow_)
        {
            Vector3 _charPos = GameManager.instance_.CharacterTransform.localPosition;
            _charPos.z += 4f;
            Vector3 _dirPos = _charPos - this.transform.localPosition;
            // Targets 4 units ahead of the character in z and closes a fixed share of the gap each
            // frame, so it eases in: at 60 frames per second about a third of the gap (20 / 60)
            // closes per frame.
            this.transform.localPosition += _dirPos * 20f * Time.deltaTime;
        }
    }

    public void ActiveMagnetic()
    {
        isCharFollow_ = true;
    }

    private void GetItemAnimation()
    {
        objAnimator_.SetTrigger("GetItem");
        // Back to the pool 0.7 seconds after the collect animation starts; SpareReturnObject
        // clears isUse_ and isCrash_ so the object can be reused.
        Invoke("SpareReturnObject", 0.7f);
    }
}
