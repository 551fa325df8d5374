// Stand-in for Smooth Sync (Smooth): SmoothSyncMirror is only required on the player; it syncs nothing here. Not the vendor's code.
using UnityEngine;

namespace Smooth
{
    public class SmoothSyncMirror : MonoBehaviour { }
}
