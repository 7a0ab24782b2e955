/*
 * Spawns obstacle blocks from a fixed pool of ten at random spacing ahead of the moving character.
 * BulletSystemUpdate is the per-frame entry: IsVisibleObject decides from the character's z
 * whether a spawn is due, an inactive pooled block is placed 60 units ahead, and every visible
 * block is then advanced or returned to the pool. Spacing shrinks as distance grows, through
 * NextStage every 500 units. InitCreateSystem must run first to fill the pool, and
 * VisibleDistanceValueReset restores the starting spacing and parks every block.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

public class RandomBulletSystem : MonoBehaviour
{
    private BlockObject launchVehicleResource_;

    private List<BlockObject> launchVehicleList_ = new List<BlockObject>();
    private List<BlockObject> visibleObjList_ = new List<BlockObject>();

    /// <summary>
    /// Base gap between spawns; each spawn pushes the next threshold on by a random amount between
    /// this and 1.5 times it.
    /// </summary>
    private float currentStage_ = 40;

    private float randomSpeed_ = 0.05f;
    private float defaultSpeed_ = 0.15f;

    /// <summary>
    /// Character z that must be passed before the next spawn.
    /// </summary>
    private float visibleDistance_ = 70.0f;

    /// <summary>
    /// Number of 500-unit segments already crossed; each new one shortens the gap.
    /// </summary>
    private int currentDis_ = 1;

    public void InitCreateSystem()
    {
        launchVehicleResource_ = Resources.Load<BlockObject>(Defines.PREFAB_RESOURCE_PATH + Defines.RESOURCE_LAUNCH_OBJECT);
        launchVehicleList_.Clear();
        visibleObjList_.Clear();

        // The pool stays at ten; if all are active, BulletSystemUpdate skips the spawn rather than
        // creating more.
        for (int i = 0; i < 10; i++)
        {
            BlockObject vecObj = Instantiate<BlockObject>(launchVehicleResource_);
            vecObj.transform.parent = transform;
            Common.Utils.InitTransform(vecObj.transform);
            vecObj.gameObject.SetActive(false);
            launchVehicleList_.Add(vecObj);
        }

        VisibleDistanceValueReset();
    }

    public void VisibleDistanceValueReset()
    {
        currentStage_ = 40;
        visibleDistance_ = 70.0f;
        randomSpeed_ = 0.05f;
        currentDis_ = 1;


        for (int i = 0; i < visibleObjList_.Count; i++)
        {
            if (visibleObjList_[i].gameObject.activeSelf)
            {
                visibleObjList_[i].transform.localPosition = Vector3.zero;
                visibleObjList_[i].gameObject.SetActive(false);
            }
        }
        visibleObjList_.Clear();

        // Also catches pooled blocks that are active but no longer in the visible list.
        List<BlockObject> listObject = launchVehicleList_.FindAll(delegate (BlockObject obj)
        {
            return obj.gameObject.activeSelf == true;
        });

        for (int i = 0; i < listObject.Count; i++)
        {
            listObject[i].transform.localPosition = Vector3.zero;
            listObject[i].gameObject.SetActive(false);
        }

    }

    public void BulletSystemUpdate(Vector3 _charPos)
    {
        if (IsVisibleObject(_charPos.z))
        {
            BlockObject noUseObj = launchVehicleList_.Find(delegate (BlockObject obj)
            {
                return obj.gameObject.activeSelf == false;
            });

            if (noUseObj != null)
            {
                float fPos = 0.0f;
                int nRandom = Random.Range(0, 100);
                // Lane pick: 0 to 33 gives x 1.6 and 66 to 99 gives -1.6 (34 values each), while
                // 34 to 65 leaves the centre lane (32 values).
                if (nRandom <= 33)
                {
                    fPos = 1.6f;
                }
                else if (nRandom >= 66)
                {
                    fPos = -1.6f;
                }

                // A result of 1 means the ground at the spawn z is the lowered bottom road, so the
                // block starts at y -3.5 instead of 1.
                int nCheckValue = TerrainManager.instance_.TerrainObjectYAxis(_charPos.z + 60.0f);

                float fYAxis = 1.0f;
                if (nCheckValue == 1)
                {
                    fYAxis = -3.5f;
                }

                float fAddSpeed = 0.0f;
                // Values 71 to 99 pass, so 29 in 100 blocks get 0.05 to 0.1 extra on top of the
                // 0.15 to 0.20 base speed range.
                if (Random.Range(0, 100) > 70)
                {
                    fAddSpeed = Random.Range(0.05f, 0.1f);
                }
                
                noUseObj.VisibleBlock(new Vector3(fPos, fYAxis, _charPos.z + 60.0f), Random.Range((defaultSpeed_ + fAddSpeed), defaultSpeed_ + randomSpeed_ + fAddSpeed));
                visibleObjList_.Add(noUseObj);
            }
        }

        for (int i = 0; i < visibleObjList_.Count; i++)
        {
            // Blocks behind the player by 3 or fallen below -5.5 return to the pool; the rest still
            // move this frame.
            if (visibleObjList_[i].transform.localPosition.z < _charPos.z - 3 || visibleObjList_[i].transform.localPosition.y < -5.5f)
            {
                visibleObjList_[i].transform.localPosition = Vector3.zero;
                visibleObjList_[i].gameObject.SetActive(false);
                visibleObjList_.RemoveAt(i);
                // Steps back after removal so the element shifted into slot i is not skipped.
                i--;
                continue;
            }

            visibleObjList_[i].BlockUpdate();
        }
    }

    public void BlockResume(bool _active)
    {
        for (int i = 0; i < visibleObjList_.Count; i++)
        {
            visibleObjList_[i].BlockResume(_active);
        }
    }

    public void NextStage()
    {
        // Example: 40 drops to between 33 and 37; repeated stages stop at 10, which gives gaps of
        // 10 to 15.
        currentStage_ -= Random.Range(3.0f, 7.0f);
        if (currentStage_ < 10.0f)
        {
            currentStage_ = 10.0f;
        }
    }

    private bool IsVisibleObject(float _dis)
    {
        // Only one stage step per call, even if the distance has passed several 500-unit marks.
        // Example: with currentDis_ at 1, z 501 raises it to 2 and shortens the gap.
        if ((_dis / 500) > currentDis_)
        {
            currentDis_++;
            NextStage();
        }

        if (_dis - visibleDistance_ > 0)
        {
            // Example: at the start the first spawn comes once z passes 70, and the next threshold
            // becomes 110 to 130.
            visibleDistance_ += Random.Range(currentStage_, currentStage_ * 1.5f);
            return true;
        }

        return false;
    }
}
