// Stand-in for Opsive Ultimate Character Controller inventory and item pickups: counts items per identifier
// and holds the item equipped in each slot. Not the vendor's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Items;

namespace Opsive.UltimateCharacterController.Items
{
    // An item held in an inventory slot.
    public class Item
    {
        public IItemIdentifier ItemIdentifier { get; }
        public int SlotID { get; }

        public Item(IItemIdentifier itemIdentifier, int slotID)
        {
            ItemIdentifier = itemIdentifier;
            SlotID = slotID;
        }
    }
}

namespace Opsive.UltimateCharacterController.Inventory
{
    public class ItemType : ItemDefinitionBase { }

    public class InventoryBase : MonoBehaviour
    {
        [SerializeField] protected int m_SlotCount = 2;
        // Created on first use so a clone of a prefab never shares them.
        Dictionary<IItemIdentifier, int> m_Amounts;
        Item[] m_Slots;

        Dictionary<IItemIdentifier, int> Amounts => m_Amounts ??= new Dictionary<IItemIdentifier, int>(ReferenceEqualityComparer.Instance);
        Item[] Slots => m_Slots ??= new Item[Math.Max(0, m_SlotCount)];

        public int SlotCount => Slots.Length;

        public int GetItemIdentifierAmount(IItemIdentifier itemIdentifier)
            => itemIdentifier != null && Amounts.TryGetValue(itemIdentifier, out var amount) ? amount : 0;

        public Item GetItem(IItemIdentifier itemIdentifier, int slotID)
        {
            if (slotID < 0 || slotID >= Slots.Length) return null;
            var item = Slots[slotID];
            return item != null && item.ItemIdentifier == itemIdentifier ? item : null;
        }

        // Adds the amount; a slot id inside the slots also equips the item there.
        public bool PickupItem(IItemIdentifier itemIdentifier, int amount, int slotID)
        {
            if (itemIdentifier == null || amount <= 0) return false;
            Amounts[itemIdentifier] = GetItemIdentifierAmount(itemIdentifier) + amount;
            if (slotID >= 0 && slotID < Slots.Length) Slots[slotID] = new Item(itemIdentifier, slotID);
            return true;
        }

        // Removes up to amount; when none is left the item leaves every slot. Dropping leaves no pickup behind.
        public int RemoveItem(IItemIdentifier itemIdentifier, int slotID, int amount, bool drop)
        {
            int held = GetItemIdentifierAmount(itemIdentifier);
            int removed = Math.Min(held, Math.Max(0, amount));
            if (removed == 0) return 0;
            Amounts[itemIdentifier] = held - removed;
            if (held - removed == 0)
                for (int i = 0; i < Slots.Length; i++)
                    if (Slots[i] != null && Slots[i].ItemIdentifier == itemIdentifier) Slots[i] = null;
            return removed;
        }
    }
}

namespace Opsive.UltimateCharacterController.Objects.CharacterAssist
{
    // A character (an object with an InventoryBase in its parents) entering the trigger takes the items:
    // the first entry is equipped in slot 0, the rest are only counted (e.g. ammo). The pickup then hides.
    public class ItemPickup : MonoBehaviour
    {
        [SerializeField] protected ItemDefinitionAmount[] m_ItemDefinitionAmounts = Array.Empty<ItemDefinitionAmount>();

        public bool PickupOnTriggerEnter { get; set; } = true;

        public ItemDefinitionAmount[] GetItemDefinitionAmounts() => m_ItemDefinitionAmounts;

        public void SetItemDefinitionAmounts(params ItemDefinitionAmount[] amounts)
        {
            m_ItemDefinitionAmounts = amounts ?? Array.Empty<ItemDefinitionAmount>();
        }

        void OnTriggerEnter(Collider other)
        {
            if (!PickupOnTriggerEnter || other == null) return;
            var inventory = other.GetComponentInParent<InventoryBase>();
            if (inventory == null) return;
            for (int i = 0; i < m_ItemDefinitionAmounts.Length; i++)
            {
                var entry = m_ItemDefinitionAmounts[i];
                if (entry != null) inventory.PickupItem(entry.ItemDefinition, entry.Amount, i == 0 ? 0 : -1);
            }
            gameObject.SetActive(false);
        }
    }
}
