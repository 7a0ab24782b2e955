/*
 * One road segment or background tile whose length is re-randomised each time TerrainManager
 * recycles it. ResetRoadBlock stretches the body and moves the end piece; for bottom roads it also
 * places a reusable ramp object at the far end. SchanzePositionChange then shifts that ramp to a
 * lane. BitAnimation drives the two side animators from the combo count.
 */
using UnityEngine;
using Common;

public class TerrainBlock : MonoBehaviour
{
    public enum ROAD_ATTRIBUTE
    {
        UPPER_ROAD,
        BOTTOM_ROAD,
        BOTTOM_BACKGROUND
    }

    [SerializeField]
    private Transform[] sizeBlock_;

    [SerializeField]
    private GameObject schanze_;

    [SerializeField]
    private ROAD_ATTRIBUTE eRoadAttribute_;

    [SerializeField]
    private Animator bitRightAnimator_;

    [SerializeField]
    private Animator bitLeftAnimator_;

    private float objectDistance_;

    private GameObject schanzeObj_;
    /// <summary>
    /// -100 means no ramp lane: its absolute value never equals that of lane -1, 0 or 1, so
    /// ObjectLineFixed ignores blocks left at this value.
    /// </summary>
    private int schanzeLine_ = -100;

    public float ResetRoadBlock()
    {
        // Example: nDistance 15 gives body scale z 15, an end piece at z 151 and a reported length
        // of 152.
        int nDistance = Random.Range(10, 20 + 1);
        sizeBlock_[0].transform.localScale = new Vector3(sizeBlock_[0].transform.localScale.x, sizeBlock_[0].transform.localScale.y, nDistance);
        sizeBlock_[1].transform.localPosition = new Vector3(sizeBlock_[1].transform.localPosition.x, sizeBlock_[1].transform.localPosition.y, nDistance * 10 + 1);

        objectDistance_ = 2 + nDistance * 10;

        schanzeLine_ = -100;

        if (eRoadAttribute_ == ROAD_ATTRIBUTE.BOTTOM_ROAD)
        {
            // Created once and reused on later resets.
            if(schanzeObj_ == null)
                schanzeObj_ = Instantiate(schanze_, transform);

			schanzeObj_.transform.localPosition = new Vector3 (0, 0, nDistance * 10);

        }

        return objectDistance_;
    }

    /// <summary>
    /// Needs the ramp that ResetRoadBlock creates, which only happens on bottom roads. Lanes -1, 0
    /// and 1 map to x -1.55, 0 and 1.55.
    /// </summary>
    public void SchanzePositionChange(int _line)
    {
        schanzeLine_ = _line;
        schanzeObj_.transform.localPosition = new Vector3(schanzeLine_ * 1.55f, schanzeObj_.transform.localPosition.y, schanzeObj_.transform.localPosition.z);

    }

    public float ObjectPosition
    {
        get { return transform.position.z; }
    }

    public float ObjectDistance
    {
        get { return objectDistance_; }
    }

    public ROAD_ATTRIBUTE RoadAttribute
    {
        get { return eRoadAttribute_; }
    }

    public int SchanzeLine
    {
        get { return schanzeLine_; }
    }

    public void BitAnimation(int _Combo)
    {
        string strPlayAnimName = string.Empty;

        if (_Combo == 0)
        {
            strPlayAnimName = "NormalIdle";
        }
        else if (_Combo < Defines.COMBO_1)
        {
            strPlayAnimName = "NormalBit";
        }
        else if (_Combo == Defines.COMBO_1)
        {
            strPlayAnimName = "ComboState";
            // Reaching COMBO_1 exactly sets the manager flag that makes later
            // BackgroundBitAnimation calls return early.
            TerrainManager.instance_.updateStopAnimation = true;
        }
        else if (_Combo > Defines.COMBO_1 && _Combo < Defines.COMBO_2)
        {
            strPlayAnimName = "ComboBit";
        }
        else if (_Combo == Defines.COMBO_2)
        {
            strPlayAnimName = "100ComboState";
        }
        else if (_Combo > Defines.COMBO_2)
        {
            strPlayAnimName = "100ComboBit";
        }

        bitRightAnimator_.SetTrigger(strPlayAnimName);
        bitLeftAnimator_.SetTrigger(strPlayAnimName);
    }
}
