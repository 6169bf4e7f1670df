// Stand-in for UnityStandardAssets.ImageEffects.Blur: the camera's blur effect; it keeps its settings and enabled state, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        public int iterations = 3;
        public float blurSpread = 0.6f;
    }
}
