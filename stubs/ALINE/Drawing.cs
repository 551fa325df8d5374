// Stand-in for ALINE (namespace Drawing): src only imports the namespace; this one type keeps it present. No rendering. Not the vendor's code.
using UnityEngine;

namespace Drawing
{
    public abstract class MonoBehaviourGizmos : MonoBehaviour { }
}
