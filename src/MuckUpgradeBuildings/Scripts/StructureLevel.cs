/*
 * Describes one level of an upgradable structure: its name, repair item and cost, upgrade cost,
 * hit points, item type and texture. The repair item is given either directly as an item or by
 * name. When given by name, init looks it up in ItemManager later, and isInitiated reports whether
 * that has happened.
 */
using System;
using UnityEngine;

namespace MuckUpgradeBuildings
{
    public class StructureLevel
    {
        public string name;
        public InventoryItem repairItem;
        public int repairCost;
        public int upgradeCost;
        public int hp;
        public InventoryItem.ItemType itemType;
        public Texture2D texture;
        private bool initiated;
        private string repairItemString;

        public StructureLevel(string name, InventoryItem repairItem, int repairCost, int upgradeCost, int hp, InventoryItem.ItemType itemType, Texture2D texture)
        {
            this.name = name;
            this.repairItem = repairItem;
            this.repairCost = repairCost;
            this.upgradeCost = upgradeCost;
            this.hp = hp;
            this.itemType = itemType;
            this.texture = texture;
            this.initiated = true;
        }

        /// <summary>
        /// Leaves repairItem unset until init runs, so a level can be built before the item table
        /// is filled.
        /// </summary>
        public StructureLevel(string name, string repairItem, int repairCost, int upgradeCost, int hp, InventoryItem.ItemType itemType, Texture2D texture)
        {
            this.name = name;
            this.repairCost = repairCost;
            this.upgradeCost = upgradeCost;
            this.hp = hp;
            this.itemType = itemType;
            this.texture = texture;
            this.repairItemString = repairItem;
            this.initiated = false;
        }

        public bool isInitiated()
        {
            return initiated;
        }

        public void init()
        {
            if (!initiated)
            {
                // The flag is set before the search, so a name with no match leaves repairItem
                // null and later calls do not search again. Names are compared exactly.
                initiated = true;
                foreach (InventoryItem item in ItemManager.Instance.allItems.Values)
                {
                    if (item.name.Equals(repairItemString))
                    {
                        this.repairItem = item;
                        break;
                    }
                }
            }
        }
    }
}
