// Stand-in for the Impostors asset: the manager and URP proxy hold the cameras SceneScript assigns; no impostor rendering. Not the vendor's code.
using UnityEngine;

namespace Impostors.Managers
{
    public class CameraImpostorsManager : MonoBehaviour
    {
        public Camera mainCamera;
    }
}

namespace Impostors.URP
{
    public class UniversalRenderPipelineProxy : MonoBehaviour
    {
        public Camera _cameraWhereToScheduleCommandBufferExecution;
    }
}
