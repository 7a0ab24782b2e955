// Stand-in for Unity's Standard Assets image effect BloomOptimized: a component keeping the bloom
// intensity the game fades; the renderer's bloom is not rebuilt.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
        public float intensity;
    }
}
