// Stand-in for Opsive Shared (Input, Audio, Inventory interfaces): plain state holders. Not the vendor's code.
using UnityEngine;

namespace Opsive.Shared.Input
{
    // Base of the character's input component; turning it off is how src stops mouse look.
    public abstract class PlayerInput : MonoBehaviour { }
}

namespace Opsive.Shared.Input.ControlFreak
{
    public class ControlFreakInput : Opsive.Shared.Input.PlayerInput { }
}

namespace Opsive.Shared.Audio
{
    public static class AudioManager
    {
        static AudioManager() { EngineHost.Resetting += () => SFXVolumn = 1f; }

        // Global volume for sound effects played through Opsive (set by the settings panel).
        public static float SFXVolumn { get; set; } = 1f;
    }
}

namespace Opsive.Shared.Inventory
{
    public interface IItemIdentifier { }

    // An item definition asset (the UCC ItemType derives from it).
    public abstract class ItemDefinitionBase : ScriptableObject, IItemIdentifier { }

    // One entry of a pickup: which item and how many of it.
    [System.Serializable]
    public class ItemDefinitionAmount
    {
        public ItemDefinitionBase ItemDefinition;
        public int Amount;

        public ItemDefinitionAmount() { }

        public ItemDefinitionAmount(ItemDefinitionBase itemDefinition, int amount)
        {
            ItemDefinition = itemDefinition;
            Amount = amount;
        }
    }
}

// src/ imports these namespaces but uses nothing from them; one small type each lets the usings resolve.
namespace Opsive.Shared.Utility { public static class TypeUtility { } }
namespace Opsive.UltimateCharacterController.Utility { public static class MathUtility { } }
namespace Opsive.UltimateCharacterController.UI { public class CharacterMonitor : UnityEngine.MonoBehaviour { } }
namespace Opsive.UltimateCharacterController.Objects { public class ObjectIdentifier : UnityEngine.MonoBehaviour { } }
namespace Opsive.UltimateCharacterController.Items.Actions { public abstract class ItemAction : UnityEngine.MonoBehaviour { } }
namespace Opsive.UltimateCharacterController.Character.MovementTypes { public abstract class MovementType { } }
