/*
 * Gives each cauldron its own level, taken from a shared and ordered tier table, and answers the
 * upgrade menu's questions about cost, items and the next tier. The first Awake builds the table
 * once for all cauldrons, and each instance keeps only its index into it, starting at 0, the
 * lowest tier. upgrade and repair run when the matching network message arrives and change hp,
 * texture and effects. setHitable and setRenderer must be called before those methods or the hp
 * checks are used.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MuckUpgradeBuildings
{
	internal class UpgradableCauldron : Upgradable
	{
		private void Awake()
		{
			if (!UpgradableCauldron.initiated)
			{
				// The flag is set before the tiers are added so that addLevel resolves each tier's
				// item names as it goes.
				UpgradableCauldron.initiated = true;
				UpgradableCauldron.addLevel(new CauldronLevel("Stone", 1, 1f, 1f, "Rock", "Rock", 1, 1, null));
				UpgradableCauldron.addLevel(new CauldronLevel("Iron", 1, 1.5f, 1f, "Iron bar", "Rock", 1, 1, MuckUpgradeBuildings.cauldronIron));
				UpgradableCauldron.addLevel(new CauldronLevel("Gold", 2, 1.5f, 1f, "Gold bar", "Rock", 1, 1, MuckUpgradeBuildings.cauldronGold));
				UpgradableCauldron.addLevel(new CauldronLevel("Mithril", 2, 1.5f, 2f, "Mithril bar", "Rock", 1, 1, MuckUpgradeBuildings.cauldronMithril));
				UpgradableCauldron.addLevel(new CauldronLevel("Adamantite", 3, 1.5f, 2f, "Adamantite bar", "Rock", 1, 1, MuckUpgradeBuildings.cauldronAdamantite));
				UpgradableCauldron.addLevel(new CauldronLevel("Obamium", 3, 3f, 3f, "Obamium bar", "Rock", 1, 1, MuckUpgradeBuildings.cauldronObamium));
				foreach (CauldronLevel cauldronLevel in UpgradableCauldron.levels)
				{
					cauldronLevel.init();
				}
			}
		}

		public static void addLevel(CauldronLevel cauldronLevel)
		{
			if (UpgradableCauldron.initiated)
			{
				cauldronLevel.init();
			}
			for (int i = 0; i < UpgradableCauldron.levels.Count; i++)
			{
				// Keeps the table sorted by processFactor, then by speedFactor, inserting a new
				// tier before the first strictly larger one so that ties land after existing
				// entries. Gold (2, 1.5) and Mithril (2, 1.5) therefore stay in insertion order,
				// and fuelFactor plays no part in the ordering.
				if (UpgradableCauldron.levels[i].processFactor > cauldronLevel.processFactor || (UpgradableCauldron.levels[i].processFactor == cauldronLevel.processFactor && UpgradableCauldron.levels[i].speedFactor > cauldronLevel.speedFactor))
				{
					UpgradableCauldron.levels.Insert(i, cauldronLevel);
					return;
				}
			}
			UpgradableCauldron.levels.Add(cauldronLevel);
		}

		public CauldronLevel currentLevel
		{
			get
			{
				return UpgradableCauldron.levels[this.currentLevelIndex];
			}
		}

		private CauldronLevel nextLevel
		{
			get
			{
				// Null at the top tier. getNextLevelName, getUpgradeItem, getUpgradeItemID and
				// getUpgradeCost read from this value, so call them only when isUpgradable is
				// true, as Upgrade.openMenu does.
				if (this.isUpgradable())
				{
					return UpgradableCauldron.levels[this.currentLevelIndex + 1];
				}
				return null;
			}
		}

		public override Hitable getHitable()
		{
			return this.hitable;
		}

		public override bool isUpgradable()
		{
			return this.currentLevelIndex < UpgradableCauldron.levels.Count - 1;
		}

		public override bool isRepairable()
		{
			return this.hitable.hp < this.hitable.maxHp;
		}

		public override string getNextLevelName()
		{
			return this.nextLevel.name;
		}

		public override string getUpgradeItem()
		{
			return this.nextLevel.upgradeItem.name;
		}

		public override string getRepairItem()
		{
			return this.currentLevel.repairItem.name;
		}

		public override int getUpgradeItemID()
		{
			return this.nextLevel.upgradeItem.id;
		}

		public override int getRepairItemID()
		{
			return this.currentLevel.repairItem.id;
		}

		public override int getUpgradeCost()
		{
			return this.nextLevel.upgradeCost;
		}

		public override int getRepairCost()
		{
			return this.currentLevel.repairCost;
		}

		public Sprite getUpgradeSprite()
		{
			return this.nextLevel.repairItem.sprite;
		}

		public override void upgrade()
		{
			this.currentLevelIndex++;
			// Upgrading also restores full health and swaps the mesh texture for the new tier's
			// texture.
			this.hitable.hp = this.hitable.maxHp;
			this.renderer.material.mainTexture = this.currentLevel.texture;
			Object.Instantiate<GameObject>(BuildManager.Instance.buildFx, this.hitable.transform.position, Quaternion.identity);
		}

		public override void repair()
		{
			// Heals half of max hp, truncated, but never more than is missing. With maxHp 100 and
			// hp 70, min(50, 30) gives 30.
			int hp = System.Math.Min((int)(0.5 * this.hitable.maxHp), this.hitable.maxHp - this.hitable.hp);
			this.hitable.hp += hp;
			Object.Instantiate<GameObject>(BuildManager.Instance.buildFx, this.hitable.transform.position, Quaternion.identity);
			Vector3 position = GameManager.players[LocalClient.instance.myId].transform.position + Vector3.up * 1.5f;
			Vector3 dir = (position - this.hitable.transform.position).normalized;
			// The floating number flies toward a point 1.5 units above the local player and shows
			// the healed amount in green and the repair cost in red.
			Object.Instantiate<GameObject>(this.hitable.numberFx, this.hitable.transform.position, Quaternion.identity).GetComponent<HitNumber>().SetTextAndDir(-hp, dir, HitEffect.None).GetComponentInChildren<TextMeshProUGUI>().text = "<color=green>+" + hp.ToString() + "\n<color=red>-" + this.getRepairCost().ToString() + " " + this.getRepairItem();
		}

		public override void destroy()
		{
			// Deals the building's full max hp as damage in a single hit.
			this.hitable.Hit(this.hitable.maxHp, 0f, 0, this.hitable.transform.position, 2);
		}

		public void setHitable(HitableChest hitable)
		{
			this.hitable = hitable;
		}

		public void setRenderer(Renderer meshRenderer)
		{
			this.renderer = meshRenderer;
		}

		private static List<CauldronLevel> levels = new List<CauldronLevel>();

		private static bool initiated = false;

		public float currentProcessTime;

		public float timeToProcess;

		public bool processing;

		public InventoryItem currentFuel;

		public InventoryItem currentMetal;

		private int currentLevelIndex;

		private Renderer renderer;

		private HitableChest hitable;
	}
}
