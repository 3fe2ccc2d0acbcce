/*
 * Upgrade and repair logic for placed building pieces. A static list of StructureLevel, shared by
 * every instance and kept in ascending hp order, defines the tiers. Each instance tracks its own
 * position in that list by index. Upgrade costs come from the next level and repair costs from the
 * current level. Upgrading copies the new level's hp, tool type, drop item and texture onto the
 * HitableTree and Renderer supplied through setHitable and setRenderer.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MuckUpgradeBuildings
{
    public class UpgradableBuild : Upgradable
    {
        /// <summary>
        /// Every instance starts at index 0, the lowest-hp tier.
        /// </summary>
        private int currentLevelIndex = 0;
        /// <summary>
        /// Static, so tiers added through addLevel apply to every building instance.
        /// </summary>
        private static List<StructureLevel> levels = new List<StructureLevel>();
        private StructureLevel currentLevel { get { return levels[currentLevelIndex]; } }
        private StructureLevel nextLevel
        {
            get
            {
                // At the top tier this returns null, and the next-level getters below would then
                // dereference null.
                if (isUpgradable())
                {
                    return levels[currentLevelIndex + 1];
                }
                return null;
            }
        }
        private HitableTree hitable;
        private Renderer renderer;
        private static bool initiated = false;
        private void Awake()
        {
            // The first instance to wake fills in the default tiers, and the static flag prevents
            // doing this again.
            if (!initiated)
            {
                initiated = true;
                addLevel(new StructureLevel("Wood", "Wood", 1, 0, 100, InventoryItem.ItemType.Axe, null));
                addLevel(new StructureLevel("Birch", "Birch Wood", 1, 2, 200, InventoryItem.ItemType.Axe, MuckUpgradeBuildings.wallBirch));
                addLevel(new StructureLevel("Fir", "Fir Wood", 1, 2, 300, InventoryItem.ItemType.Axe, MuckUpgradeBuildings.wallFir));
                addLevel(new StructureLevel("Oak", "Oak Wood", 1, 2, 400, InventoryItem.ItemType.Axe, MuckUpgradeBuildings.wallOak));
                addLevel(new StructureLevel("Dark Oak", "Dark Oak Wood", 1, 2, 500, InventoryItem.ItemType.Axe, MuckUpgradeBuildings.wallDarkOak));
                // init runs here for the defaults because addLevel only calls init once initiated
                // is already true.
                foreach (StructureLevel level in levels)
                {
                    level.init();
                }
            }

        }

        /// <summary>
        /// Keeps levels sorted by hp: a new level goes in front of the first one with strictly
        /// greater hp, so equal hp lands after existing entries. For example, with levels at hp
        /// 100, 200 and 300, adding 250 inserts it at index 2.
        /// </summary>
        public static void addLevel(StructureLevel structureLevel)
        {
            if (initiated)
            {
                structureLevel.init();
            }
            for (int i = 0; i < levels.Count; i++)
            {
                if (levels[i].hp > structureLevel.hp)
                {
                    levels.Insert(i, structureLevel);
                    return;
                }
            }
            levels.Add(structureLevel);
        }

        public override Hitable getHitable()
        {
            return hitable;
        }

        public override bool isUpgradable()
        {
            // With five levels, indexes 0 through 3 can still be upgraded and index 4 is the top
            // tier.
            return currentLevelIndex < levels.Count - 1;
        }

        public override bool isRepairable()
        {
            return hitable.hp < hitable.maxHp;
        }

        public override string getNextLevelName()
        {
            return nextLevel.name;
        }

        public override string getUpgradeItem()
        {
            return nextLevel.repairItem.name;
        }

        public override string getRepairItem()
        {
            return currentLevel.repairItem.name;
        }

        public override int getUpgradeItemID()
        {
            return nextLevel.repairItem.id;
        }

        public override int getRepairItemID()
        {
            return currentLevel.repairItem.id;
        }

        public override int getUpgradeCost()
        {
            return nextLevel.upgradeCost;
        }

        public override int getRepairCost()
        {
            return currentLevel.repairCost;
        }

        public Sprite getUpgradeSprite()
        {
            return nextLevel.repairItem.sprite;
        }

        public override void upgrade()
        {
            // The index is raised first so currentLevel already refers to the new tier. The
            // structure then gets the new maximum hp at full health.
            currentLevelIndex++;
            hitable.maxHp = currentLevel.hp;
            hitable.hp = hitable.maxHp;
            hitable.compatibleItem = currentLevel.itemType;
            hitable.dropItem = currentLevel.repairItem;
            renderer.material.mainTexture = currentLevel.texture;
            UnityEngine.MonoBehaviour.Instantiate(BuildManager.Instance.buildFx, hitable.transform.position, Quaternion.identity);
        }

        public override void repair()
        {
            // Heals half of max hp, capped at the missing hp. With a max of 400, hp 300 heals
            // min(200, 100) = 100, and hp 50 heals min(200, 350) = 200.
            int hp = Math.Min((int)(0.5 * hitable.maxHp), hitable.maxHp - hitable.hp);
            hitable.hp += hp;
            UnityEngine.MonoBehaviour.Instantiate(BuildManager.Instance.buildFx, hitable.transform.position, Quaternion.identity);
            // The hit number is aimed from the structure toward a point 1.5 units above the local
            // player.
            Vector3 position = GameManager.players[LocalClient.instance.myId].transform.position + Vector3.up * 1.5f;
            Vector3 normalized = (position - hitable.transform.position).normalized;
            HitNumber hitNumber = UnityEngine.Object.Instantiate(hitable.numberFx, hitable.transform.position, Quaternion.identity).GetComponent<HitNumber>();
            hitNumber.SetTextAndDir(-hp, normalized, HitEffect.None);
            // Replaces the number's text with the healed amount in green and the repair cost and
            // item name in red.
            hitNumber.GetComponentInChildren<TextMeshProUGUI>().text = "<color=green>+" + hp.ToString() + "\n<color=red>-" + getRepairCost() + " " + getRepairItem();
        }

        public override void destroy()
        {
            // Destroys the structure by dealing damage equal to its full max hp.
            hitable.Hit(hitable.maxHp, 0.0f, 0, hitable.transform.position, 2);
        }

        public void setHitable(HitableTree hitableTree)
        {
            hitable = hitableTree;
        }

        public void setRenderer(Renderer meshRenderer)
        {
            renderer = meshRenderer;
        }
    }


}
