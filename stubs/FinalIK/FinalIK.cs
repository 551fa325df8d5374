// Stand-in for Final IK (RootMotion.FinalIK): LookAtIK and its LookAtController hold their settings; no posing. Not the vendor's code.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class LookAtIK : MonoBehaviour { }

    public class LookAtController : MonoBehaviour
    {
        public LookAtIK ik;
        public Transform target;
    }
}
