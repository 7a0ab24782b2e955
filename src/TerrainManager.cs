/*
 * Runs the endless track: four road blocks recycled end to end ahead of the character, two
 * background tiles that leapfrog, pooled note items placed from a song's beat data, and the random
 * obstacle system. InitializeTerrain builds everything once. ResetTerrain lays the track out for a
 * new song and restarts note loading, and TerrainUpdate is the per-frame step that recycles
 * terrain, spawns and retires items, then updates obstacles. blockDistanceList_ records each road
 * block's start, length and type so that TerrainObjectYAxis can tell for any z whether there is
 * upper road, bottom road or a gap. Item and obstacle placement both rely on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

public class TerrainManager : MonoBehaviour
{
    public static TerrainManager instance_ = null;

    /// <summary>
    /// Road blocks in the loop; their prefabs alternate between roadBackground_[0] and
    /// roadBackground_[1].
    /// </summary>
    private const int maxBackgroundCount_ = 4;
    /// <summary>
    /// Initial pool size per item prefab; initDicObject grows a pool when every item in it is in
    /// use.
    /// </summary>
    private const int maxItemCount_ = 20;
    /// <summary>
    /// Gap left between consecutive road blocks.
    /// </summary>
    private const float betweenRoadSpace_ = 4.5f;

    [SerializeField]
    private GameObject[] roadBackground_;

    [SerializeField]
    private GameObject bottomBackground_;

    [SerializeField]
    private GameObject[] itemObj_;

    TerrainBlock[] loopRoadBack_ = new TerrainBlock[maxBackgroundCount_];
    TerrainBlock[] loopBottomBack_ = new TerrainBlock[2];

    private GameObject backgroundParent_;
    private GameObject itemParent_;    

    private float currentDistance_;
    public float CurrentDistance
    {
        get { return currentDistance_; }
    }
    private float blockTotalDistance_;

    /// <summary>
    /// Road records in track order: line_ holds the block's type, currentline_ its start z and
    /// position_ its length.
    /// </summary>
    List<NOTEDATA> blockDistanceList_ = new List<NOTEDATA>();
    /// <summary>
    /// Item pools keyed by the prefab's index in itemObj_, which is also the TerrainAttribute value
    /// used to look them up.
    /// </summary>
    Dictionary<int, List<TerrainObject>> dicObjectItem_ = new Dictionary<int, List<TerrainObject>>();

    private RandomBulletSystem randomBulletSystem;

    /// <summary>
    /// Lane of the random walk in RandomLine: -1, 0 or 1.
    /// </summary>
    private int currentVisibleLine_;

    private BeatDetect.StageNodeData stageData_;

    /// <summary>
    /// True when beat type 0 occurs more often than type 1 in the loaded stage.
    /// </summary>
    private bool _zeroBeatTypeMany;

    [HideInInspector]
    public bool updateStopAnimation = false;
    [HideInInspector]
    public bool crashObjectDouble_ = false;

    private int musicCnt_;
    public int MusicCount
    {
        get { return musicCnt_; }
    }

    public int NoteCount
    {
        get
        {
            int cnt = 0;

            // Counts the active children of the item parent, which are the items currently on the
            // track.
            for (int i = 0; i < itemParent_.transform.childCount; i++)
            {
                if (itemParent_.transform.GetChild(i).gameObject.activeSelf == true)
                    cnt++;
            }

            return cnt;
        }
    }


    private void Awake()
    {
        instance_ = this;
    }

    public bool InitializeTerrain()
    {
        // Left at the scene root, not under this object, so moving the terrain does not move the
        // items.
        itemParent_ = new GameObject("ItemParentNode");
        Common.Utils.InitTransform(itemParent_.transform);

        backgroundParent_ = new GameObject("BackgroundNode");
        backgroundParent_.transform.parent = transform;
        Common.Utils.InitTransform(backgroundParent_.transform);
        // Background tiles sit 5.5 units below the road.
        backgroundParent_.transform.localPosition = new Vector3(0, -5.5f, 0);

        for (int i = 0; i < maxBackgroundCount_; i++)
        {
            loopRoadBack_[i] = CreatePositionObject(roadBackground_[i % 2], transform, Vector3.zero).GetComponent<TerrainBlock>();
        }

        for (int i = 0; i < 2; i++)
        {
            loopBottomBack_[i] = CreatePositionObject(bottomBackground_, backgroundParent_.transform, new Vector3(0.0f,0.0f, i * Defines.BACKGROUND_OBJ_DISTANCE)).GetComponent<TerrainBlock>();
        }

        blockDistanceList_.Clear();
        NOTEDATA NoteData = new NOTEDATA();
        NoteData.line_ = 0;
        NoteData.position_ = 0;
        // Placeholder record with zero length; its range in TerrainObjectYAxis is empty, so it
        // never matches.
        blockDistanceList_.Add(NoteData);

        dicObjectItem_.Clear();
        for (int i = 0; i < itemObj_.Length; ++i)
        {
            List<TerrainObject> item = new List<TerrainObject>();
            for (int j = 0; j < maxItemCount_; ++j)
            {
                TerrainObject obj = CreatePositionObject(itemObj_[i], itemParent_.transform, Vector3.zero).GetComponent<TerrainObject>();
                obj.InitObject();
                item.Add(obj);
            }

            dicObjectItem_.Add(i, item);
        }

        // Created only once; later calls keep the existing system.
        if (randomBulletSystem == null)
        {
            GameObject randomBulletObject = new GameObject("RandomBulletObject");
            randomBulletObject.transform.parent = transform;
            Common.Utils.InitTransform(randomBulletObject.transform);
            randomBulletSystem = randomBulletObject.AddComponent<RandomBulletSystem>();
            randomBulletSystem.InitCreateSystem();
        }
        return true;
    }

    public void ResetTerrain(bool _reset = false, bool _firstMusic = false)
    {
        if (_reset)
        {
            blockDistanceList_.Clear();
            NOTEDATA NoteData = new NOTEDATA();
            NoteData.line_ = 0;
            NoteData.position_ = 0;
            blockDistanceList_.Add(NoteData);

            blockTotalDistance_ = 0;
            for (int i = 0; i < loopRoadBack_.Length; i++)
            {
                float result = loopRoadBack_[i].ResetRoadBlock();
                // Passing the block's attribute makes a bottom road (value 1) drop to
                // ROAD_BOTTOM_POSITION in ObjectZAxis.
                ObjectZAxis(loopRoadBack_[i].transform, blockTotalDistance_, false, (int)loopRoadBack_[i].RoadAttribute);
                // Example: a first block of length 152 sits at 0 and the total becomes 156.5; the
                // next block starts at 156.5 and is recorded with start 156.
                blockTotalDistance_ += result + betweenRoadSpace_;

                NOTEDATA roadData = new NOTEDATA();
                roadData.line_ = (int)loopRoadBack_[i].RoadAttribute;
                roadData.currentline_ = (int)(blockTotalDistance_ - (result + betweenRoadSpace_));
                roadData.position_ = result;
                blockDistanceList_.Add(roadData);

                if (loopRoadBack_[i].RoadAttribute == TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_ROAD)
                {
                    RandomLine();
                    loopRoadBack_[i].SchanzePositionChange(currentVisibleLine_);
                }
            }

            for (int i = 0; i < loopBottomBack_.Length; i++)
            {
                ObjectZAxis(loopBottomBack_[i].transform, i * Defines.BACKGROUND_OBJ_DISTANCE, false, 0);
                loopBottomBack_[i].BitAnimation(0);
            }

            currentDistance_ = 0;

            randomBulletSystem.VisibleDistanceValueReset();

            // Set to -1 so the increment below leaves the first song at 0.
            musicCnt_ = -1;
            crashObjectDouble_ = false;
        }

        musicCnt_++;

        // From the fourth song after a reset (count 3) the flag is set; only a reset clears it.
        if(musicCnt_ > 2)
        {
            crashObjectDouble_ = true;
        }

        ObjectReassignment(true);
    }

    private void ObjectReassignment(bool _reset = false)
    {
        if (_reset)
        {
            // Stops any earlier load still running, so two coroutines never fill the note list at
            // once.
            StopAllCoroutines();
            StartCoroutine("ObjectResetting");
            RandomLine();
        }

        // Items are spawned and retired only while the game state is PLAYING.
        if (GameManager.instance_.CurrentGameState == GameManager.GAME_STATE.PLAYING)
        {
            UpdateItem();
        }
    }

    public void ResetObjectDisable()
    {
        // Parks every item at z 0 and hides it; disableDicObject treats z 0 as parked when
        // checking for misses.
        itemParent_.transform.localPosition = Vector3.zero;
        for (int i = 0; i < itemParent_.transform.childCount; ++i)
        {
            Transform trans = itemParent_.transform.GetChild(i);
            trans.localPosition = Vector3.zero;
            trans.gameObject.SetActive(false);
        }
    }

    IEnumerator ObjectResetting()
    {
        // Loaded by song name from Resources; when nothing is found, the note list keeps whatever
        // it held before.
        stageData_ = Resources.Load<BeatDetect.StageNodeData>("NoteData/" + GameManager.instance_.SelectMusicName);

        if (stageData_)
        {
            ResetObjectDisable();

            _zeroBeatTypeMany = false;

            // Decides which item type gives double health in initDicObject, by whether beat
            // type 0 outnumbers type 1.
            if(stageData_.NodeInfos.FindAll(delegate(BeatDetect.StageNodeData.NodeInfo obj)
            {
                return obj.BeatType == 1;
            }).Count < stageData_.NodeInfos.FindAll(delegate(BeatDetect.StageNodeData.NodeInfo obj)
            {
                return obj.BeatType == 0;
            }).Count)
            {
                _zeroBeatTypeMany = true;
            }

            visiblePosition_.Clear();
            visibleOriginPosition_.Clear();
            // A note closer than 0.1 s to the previous raw entry is skipped, even when that entry
            // was skipped itself, so a chain of notes 0.05 s apart keeps only its first.
            for (int i = 0; i < stageData_.NodeInfos.Count;)
            {
                if(i > 0)
                {
                    if ((stageData_.NodeInfos[i].Time - stageData_.NodeInfos[i - 1].Time) < 0.1f)
                    {
                        ++i;
                        continue;
                    }
                }

                var NodeData = stageData_.NodeInfos[i];

                NOTEDATA data = new NOTEDATA();
                data.line_ = NodeData.BeatType;
                RandomLine();
                data.currentline_ = currentVisibleLine_;
                // Time in seconds times character speed gives the z distance where the note should
                // appear.
                data.position_ = NodeData.Time * GameManager.instance_.CharVelocity;
                visiblePosition_.Add(data);
                // Each list receives its own copy of the struct.
                visibleOriginPosition_.Add(data);
                ++i;
                // Yields one frame per kept note, so a long song fills the list over several
                // frames while UpdateItem already consumes its front.
                yield return null;
            }
        }
        yield return null;
    }


    public void TerrainUpdate(Vector3 _cPos)
    {
        // Distance run since the start node; item positions are compared against this.
        currentDistance_ = _cPos.z - Defines.CHARACTER_START_NODE;

        for (int i = 0; i < loopRoadBack_.Length; i++)
        {
            // A block is recycled once the character passes its far end. It moves to the current
            // end of the track and gets a new record, and the oldest record is dropped, so the
            // list keeps its length.
            if (loopRoadBack_[i].transform.localPosition.z + loopRoadBack_[i].ObjectDistance < _cPos.z)
            {
                float result = loopRoadBack_[i].ResetRoadBlock();
                ObjectZAxis(loopRoadBack_[i].transform, blockTotalDistance_, false, (int)loopRoadBack_[i].RoadAttribute);
                blockTotalDistance_ += result + betweenRoadSpace_;

                NOTEDATA roadData = new NOTEDATA();
                roadData.line_ = (int)loopRoadBack_[i].RoadAttribute;
                roadData.currentline_ = (int)(blockTotalDistance_ - (result + betweenRoadSpace_));
                roadData.position_ = result;
                blockDistanceList_.Add(roadData);

                if (loopRoadBack_[i].RoadAttribute == TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_ROAD)
                {
                    RandomLine();
                    loopRoadBack_[i].SchanzePositionChange(currentVisibleLine_);
                }
                blockDistanceList_.RemoveAt(0);
            }
        }


        for (int i = 0; i < loopBottomBack_.Length; i++)
        {
            // Example with tile spacing D: once z reaches 1.2D the floor is D, so the tile at 0
            // moves ahead by 2D to sit past the other tile at D.
            if (loopBottomBack_[i].transform.localPosition.z < (int)(_cPos.z / Defines.BACKGROUND_OBJ_DISTANCE) * Defines.BACKGROUND_OBJ_DISTANCE)
            {
                ObjectZAxis(loopBottomBack_[i].transform, (Defines.BACKGROUND_OBJ_DISTANCE * loopBottomBack_.Length), true, 0);
            }
        }

        ObjectReassignment();
        randomBulletSystem.BulletSystemUpdate(_cPos);
    }

    public void BlockResume(bool _active)
    {
        randomBulletSystem.BlockResume(_active);
    }

    private void ObjectZAxis(Transform _trans, float _value, bool _accumulate = false, int _yAxisMove = 0 )
    {
        Vector3 vec = _trans.localPosition;
        if (_accumulate)
        {
            vec.z += _value;
        }
        else
        {
            vec.z = _value;
        }

        // Only value 1, the bottom road, changes height; other values leave y as it is.
        if(_yAxisMove == 1)
        {
            vec.y = Defines.ROAD_BOTTOM_POSITION;
        }

        _trans.localPosition = vec;
    }

    private GameObject CreatePositionObject(GameObject _object, Transform _parent, Vector3 _pos)
    {
        GameObject obj = Instantiate(_object);
        obj.transform.parent = _parent;
        obj.transform.localPosition = _pos;

        return obj;
    }

    private void initDicObject(TerrainObject.TerrainAttribute _eAttribute, Vector3 _pos)
    {
        List<TerrainObject> item = dicObjectItem_[(int)_eAttribute];
        bool hpDouble = false;

        // Together with UpdateObjectList sending type-0 beats to BOOSTITEM_2, this gives double
        // health to items of whichever beat type is more frequent, and to type 1 on a tie.
        if (_zeroBeatTypeMany)
        {
            if(_eAttribute == TerrainObject.TerrainAttribute.BOOSTITEM_2)
            {
                hpDouble = true;
            }
        }
        else if(_eAttribute == TerrainObject.TerrainAttribute.BOOSTITEM)
        {
            hpDouble = true;
        }


        // Reuses the first idle item; if none is idle, a new one is created and added, so a pool
        // can grow beyond its initial 20.
        for (int i = 0; i < item.Count; ++i)
        {
            TerrainObject obj = item[i];
            if (!obj.IsUse)
            {
                obj.VisibleObject(_pos, hpDouble);
                return;
            }
        }

        TerrainObject newObj = CreatePositionObject(itemObj_[(int)_eAttribute], itemParent_.transform, Vector3.zero).GetComponent<TerrainObject>();
        newObj.InitObject();
        newObj.VisibleObject(_pos, hpDouble);
        item.Add(newObj);
    }


    private void disableDicObject(TerrainObject.TerrainAttribute _eAttribute, float _distance)
    {
        List<TerrainObject> item = dicObjectItem_[(int)_eAttribute];
        for (int i = 0; i < item.Count; ++i)
        {
            TerrainObject obj = item[i];
            if (!obj.IsUse)
                continue;

            if (GameManager.instance_.CharacterIsMagnetic)
            {
                bool isFindLine = false;
                // The pull reaches only adjacent lanes, meaning lanes that differ from the
                // character's and do not sum to 0 with it. From lane 1 an item at 0 is pulled but
                // one at -1 is not, and the character's own lane is excluded.
                if (GameManager.instance_.CurrentCharLine != obj.ObjectLine && GameManager.instance_.CurrentCharLine + obj.ObjectLine != 0)
                {
                    isFindLine = true;
                }
                    

                if (obj.gameObject.transform.localPosition.z - Defines.CHARACTER_START_NODE < _distance + 1.5f && !obj.IsCrash && isFindLine)
                {
                    obj.ActiveMagnetic();
                }
            }

            // An item more than 1.5 units behind the character and not collected counts as missed
            // once: the background goes idle, the combo is penalised, and IsCrash blocks a repeat.
            // Items parked at z 0 are skipped.
            if (obj.gameObject.transform.localPosition.z - Defines.CHARACTER_START_NODE < _distance - 1.5f && !obj.IsCrash)
            {
                if (obj.gameObject.transform.localPosition.z != 0)
                {
                    BackgroundBitAnimation(0);
                    GameUIManager.instance_.ComboCountReset(-0.5f);
                    obj.IsCrash = true;
                }
            }

            // At 10 units behind the character, the item goes back to its pool.
            if (obj.gameObject.transform.localPosition.z - Defines.CHARACTER_START_NODE < _distance - 10.0f)
            {
                obj.SpareReturnObject();
            }
        }
    }

    /// <summary>
    /// Spawns items from the note list first, then checks both pools for magnet pull, misses and
    /// returns.
    /// </summary>
    private void UpdateItem()
    {
        UpdateObjectList(visiblePosition_, TerrainObject.TerrainAttribute.BOOSTITEM);

        disableDicObject(TerrainObject.TerrainAttribute.BOOSTITEM, currentDistance_);
        disableDicObject(TerrainObject.TerrainAttribute.BOOSTITEM_2, currentDistance_);
    }

    private void RandomLine()
    {
        int nPercent = Random.Range(0, 100);

        // 32 in 100 calls change lane. From -1 or 1 the walk returns to 0, and from 0 it moves to
        // -1 or 1 with equal chance, so the lane stays within -1 to 1.
        if (nPercent >= 68)
        {
            if (currentVisibleLine_ == -1 || currentVisibleLine_ == 1)
            {
                currentVisibleLine_ += currentVisibleLine_ * -1;
            }
            else
            {
                int nIndex = 1;
                if (Random.Range(0, 10) < 5)
                    nIndex *= -1;

                currentVisibleLine_ += nIndex;
            }
        }
    }

    private bool ObjectLineFixed(float _fVisiblePos, int _visibleLine)
    {
        for (int i = 0; i < loopRoadBack_.Length; ++i)
        {
            float block = loopRoadBack_[i].ObjectPosition + loopRoadBack_[i].ObjectDistance;
            
			// Checks whether the note falls within the last 9 units of a road block, where the
			// ramp sits.
			if(block - 9 < _fVisiblePos && block > _fVisiblePos)
			{
                int result = Mathf.Abs(loopRoadBack_[i].SchanzeLine) - Mathf.Abs(_visibleLine);

                // A ramp on lane -1 or 1 blocks both side lanes, and notes there are pulled to the
                // centre lane. Example: ramp at -1 and note at 1 near the block end give result 0,
                // so this returns true.
                if ( result == 0 && loopRoadBack_[i].SchanzeLine != 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void UpdateObjectList(List<NOTEDATA> _visibleList, TerrainObject.TerrainAttribute _eType)
    {
        int nVanishObjectIndex = 0;


        for (int i = 0; i < _visibleList.Count; ++i)
        {

            // AddPlayDistance shifts every note by the same offset.
            float fNotePos = _visibleList[i].position_ + GameManager.instance_.AddPlayDistance;
            // The list is ordered by time, so the first note more than 75 units ahead ends the
            // scan.
            if (fNotePos < currentDistance_ + 75)
            {
                int nRoadAttribute = TerrainObjectYAxis(fNotePos);
                // Notes that land in a gap between road blocks are dropped without an item.
                if (nRoadAttribute == -1)
                {
                    nVanishObjectIndex++;
                    continue;
                }

                int nVisibleLine = _visibleList[i].currentline_;
                float fVisiblePosY = 0;

                if (nRoadAttribute == 1)
                {
                    fVisiblePosY = Defines.ROAD_BOTTOM_POSITION;
                    if (ObjectLineFixed(fNotePos, nVisibleLine))
                    {
                        nVisibleLine = 0;
                    }
                }

                if (_visibleList[i].line_ == 0)
                {
                    initDicObject(TerrainObject.TerrainAttribute.BOOSTITEM_2, new Vector3(nVisibleLine * 1.6f, fVisiblePosY, fNotePos));
                }
                else
                {
                    initDicObject(_eType, new Vector3(nVisibleLine * 1.6f, fVisiblePosY, fNotePos));
                }
                nVanishObjectIndex++;
            }
            else
            {
                break;
            }
        }

        // Removes the spawned and dropped prefix in one call.
        if (nVanishObjectIndex > 0)
            _visibleList.RemoveRange(0, nVanishObjectIndex);
    }

    public int TerrainObjectYAxis(float _pos)
    {
        for (int i = 0; i < blockDistanceList_.Count; i++)
        {
            NOTEDATA Note = blockDistanceList_[i];

            // Returns the type of the first block whose span, shrunk by ROAD_BLANK_DISTANCE at
            // each end, contains the z; -1 means a gap or no block. Example with blank B: a block
            // starting at 156 with length 152 matches z from 156 + B to 308 - B, plus this
            // object's z.
            if (Note.currentline_ + transform.position.z + Defines.ROAD_BLANK_DISTANCE < _pos)
            {
                if (Note.currentline_ + Note.position_ + transform.position.z - Defines.ROAD_BLANK_DISTANCE > _pos)
                {
                    return Note.line_;
                }
            }
        }

        return -1;
    }

    List<NOTEDATA> visiblePosition_ = new List<NOTEDATA>();
    List<NOTEDATA> visibleOriginPosition_ = new List<NOTEDATA>();
    struct NOTEDATA
    {
        public int line_;
        public int currentline_;
        public float position_;
    }

    public void BackgroundBitAnimation(int _Combo)
    {
        // Once TerrainBlock sets this on reaching COMBO_1, every later call here returns early,
        // including the idle reset on misses.
        if(updateStopAnimation)
        {
            return;
        }

        for (int i = 0; i < loopBottomBack_.Length; i++)
        {
            loopBottomBack_[i].BitAnimation(_Combo);
        }
    }

}
