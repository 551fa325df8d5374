// Stand-in for Opsive Ultimate Character Controller (character, abilities, camera): the locomotion moves and
// teleports the transform from the handler's input axes. Not the vendor's code.
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Character.Abilities;

namespace Opsive.UltimateCharacterController.Character.Abilities
{
    public class Ability
    {
        public bool IsActive { get; protected set; }

        public void StopAbility(bool force) { IsActive = false; }
    }

    public class Fall : Ability { }
}

namespace Opsive.UltimateCharacterController.Character
{
    public class UltimateCharacterLocomotion : MonoBehaviour
    {
        [SerializeField] protected float m_MoveSpeed = 4f;
        // A standard character carries a Fall ability.
        Ability[] m_Abilities = { new Fall() };
        bool m_ColliderCollisionLayerEnabled = true;

        public T GetAbility<T>() where T : Ability
        {
            foreach (var ability in m_Abilities) if (ability is T found) return found;
            return null;
        }

        public void EnableColliderCollisionLayer(bool enable) { m_ColliderCollisionLayerEnabled = enable; }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
            EventHandler.ExecuteEvent(gameObject, "OnCharacterImmediateTransformChange", true);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
            EventHandler.ExecuteEvent(gameObject, "OnCharacterImmediateTransformChange", true);
        }

        // Moves relative to the character's facing at m_MoveSpeed units a second; does nothing while disabled.
        public void Move(float horizontalMovement, float forwardMovement, float deltaYawRotation)
        {
            if (!enabled) return;
            if (deltaYawRotation != 0) transform.rotation = transform.rotation * Quaternion.Euler(0, deltaYawRotation, 0);
            var input = new Vector3(horizontalMovement, 0, forwardMovement);
            if (input.sqrMagnitude > 1) input = input.normalized;
            transform.position += transform.rotation * input * (m_MoveSpeed * Time.deltaTime);
        }
    }

    // Reads the movement axes each frame and feeds the locomotion. Blank input names, a disabled handler or
    // the "OnEnableGameplayInput"(false) event on the character GameObject stop it.
    public class UltimateCharacterLocomotionHandler : MonoBehaviour
    {
        public string HorizontalInputName { get; set; } = "Horizontal";
        public string ForwardInputName { get; set; } = "Vertical";

        bool m_GameplayInputEnabled = true;

        void Awake() { EventHandler.RegisterEvent<bool>(gameObject, "OnEnableGameplayInput", OnEnableGameplayInput); }
        void OnDestroy() { EventHandler.UnregisterEvent<bool>(gameObject, "OnEnableGameplayInput", OnEnableGameplayInput); }
        void OnEnableGameplayInput(bool enable) { m_GameplayInputEnabled = enable; }

        void Update()
        {
            var locomotion = GetComponent<UltimateCharacterLocomotion>();
            if (!m_GameplayInputEnabled || locomotion == null || !locomotion.enabled) return;
            locomotion.Move(Axis(HorizontalInputName), Axis(ForwardInputName), 0);
        }

        static float Axis(string name) => string.IsNullOrEmpty(name) ? 0 : UnityEngine.Input.GetAxis(name);
    }

    public class AnimatorMonitor : MonoBehaviour
    {
        public int AbilityIndex { get; set; }
    }

    public class CharacterIK : MonoBehaviour { }
}

namespace Opsive.UltimateCharacterController.Camera
{
    public class CameraController : MonoBehaviour
    {
        public bool CanZoom { get; set; } = true;
    }
}
