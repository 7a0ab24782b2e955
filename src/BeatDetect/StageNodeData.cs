/*
 * Holds one stage's beat chart as a creatable asset: a stage name, a play time and a list of
 * nodes, each pairing an integer beat type with a time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 노드 정보 - ScriptableObject
/// </summary>
namespace BeatDetect
{
    [System.Serializable]
    [CreateAssetMenu(menuName ="StageNodeData")]
    public class StageNodeData : ScriptableObject
    {
        [System.Serializable]
        public struct NodeInfo
        {
            public int BeatType;
            public float Time;
            public NodeInfo(int beatType, float time)
            {
                BeatType = beatType;
                Time = time;
            }
        }

        /// <summary>
        /// Starts as an empty list, so a newly created asset serialises with no nodes rather than
        /// null.
        /// </summary>
        [SerializeField]
        public List<NodeInfo> NodeInfos = new List<NodeInfo>();
        [SerializeField]
        public string StageName;
        [SerializeField]
        public float StatgePlayTime;
    }
}
