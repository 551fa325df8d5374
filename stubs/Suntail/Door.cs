// Stand-in for the Suntail Village door: PlayDoorAnimation toggles the door open or closed (state only, no animation or sound). Not the vendor's code.
using UnityEngine;

namespace Suntail
{
    public class Door : MonoBehaviour
    {
        public bool IsOpen { get; private set; }

        public void PlayDoorAnimation() => IsOpen = !IsOpen;
    }
}
