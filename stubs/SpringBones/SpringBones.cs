// Stand-in for UnityChan spring bones (Unity.Animations.SpringBones): components hold their settings; no simulation. Not the vendor's code.
using UnityEngine;

namespace Unity.Animations.SpringBones
{
    public class SpringManager : MonoBehaviour
    {
        public bool automaticUpdates = true;
        public int simulationFrameRate = 60;
    }

    public class SpringBone : MonoBehaviour { }
}
