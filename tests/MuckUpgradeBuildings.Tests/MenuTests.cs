/*
 * Drives the upgrade menu as a player would, through HostGame's helpers: place a structure, aim
 * the Build Hammer at it, hold the right mouse button and release it over an option. It checks
 * which Upgradable each kind of structure gets, the grey tint on the structure in sight, what
 * upgrade, repair and destroy cost and do, and that nothing changes when the items are missing or
 * Cancel is chosen. Tests place fresh structures and count items before acting, since all of them
 * share one game and its inventory.
 */
using UnityEngine;
using Xunit;
using static MuckUpgradeBuildings.Tests.HostGame;

namespace MuckUpgradeBuildings.Tests
{
    public class MenuTests
    {
        [Fact]
        public void PlacedStructuresGetTheirOwnKindOfUpgradable()
        {
            Assert.IsType<UpgradableBuild>(Hitable(Place("wall")).GetComponent<Upgradable>());
            Assert.IsType<UpgradableFurnace>(Hitable(Place("furnace")).GetComponent<Upgradable>());
            Assert.IsType<UpgradableCauldron>(Hitable(Place("cauldron")).GetComponent<Upgradable>());
            // Id 0 is the tree Program.Start spawns before any test runs.
            Assert.Null(Hitable(0).GetComponent<Upgradable>()); // the world's tree
        }

        [Fact]
        public void TheHammerTintsTheUpgradableInSightGrey()
        {
            int wall = Place("wall");
            // The tint is the red channel of the material colour: 0.5 while the hammer is held and
            // the wall is in sight, back to 1 when the camera looks away (look -1 finds no
            // structure and aims up) or another item is equipped.
            Assert.Contains($"tint {wall}: 0.5", Run("equip Build Hammer", "look " + wall));
            Assert.Contains($"tint {wall}: 1", Run("look -1"));
            Run("look " + wall);
            Assert.Contains($"tint {wall}: 1", Run("equip Rock Axe"));
        }

        [Fact]
        public void UpgradeTakesTheItemsAndTheServerSendsTheNextLevel()
        {
            int wall = Place("wall");
            Run("give 2 Birch Wood");
            int birch = Count("Birch Wood");
            Choose(wall, OnUpgrade);
            Assert.Equal(birch - 2, Count("Birch Wood"));
            HitableResource hitable = (HitableResource)Hitable(wall);
            // Two Birch Wood take a wall from its starting 100 hp to Birch: hp and maxHp both
            // become 200, it stays an axe target and now drops Birch Wood.
            Assert.Equal((200, 200), (hitable.hp, hitable.maxHp));
            Assert.Equal(InventoryItem.ItemType.Axe, hitable.compatibleItem);
            Assert.Equal("Birch Wood", hitable.dropItem.name);
            Assert.Contains("texture BirchWallTexture", Show(wall));

            int furnace = Place("furnace");
            Run("give 1 Iron bar");
            // A furnace's first upgrade costs 1 Iron bar and leads on to Gold, the order
            // ProcessingTests' bar lists follow.
            Choose(furnace, OnUpgrade);
            Assert.Contains("texture IronFurnaceTexture", Show(furnace));
            Assert.Contains("next level Gold", Show(furnace));
        }

        [Fact]
        public void RepairTakesTheItemsAndRestoresHalfOfMaxHpAtMost()
        {
            int wall = Place("wall");
            Run("give 3 Birch Wood");
            Choose(wall, OnUpgrade);
            // Of the 3 Birch Wood, 2 pay for the upgrade to 200 hp and 1 is left; damage 150
            // leaves 50, and one repair adds at most half of 200, so hp reaches 150 for 1 Birch
            // Wood, both shown in one hit number.
            Run($"damage {wall} 150");
            int birch = Count("Birch Wood");
            string output = Choose(wall, OnRepair);
            Assert.Equal(150, Hitable(wall).hp);
            Assert.Equal(birch - 1, Count("Birch Wood"));
            Assert.Contains(@"hit number: <color=green>+100\n<color=red>-1 Birch Wood", output);
        }

        [Fact]
        public void DestroyRemovesTheStructure()
        {
            int cauldron = Place("cauldron");
            // The host prints "is gone" once the id leaves ResourceManager's list.
            Assert.Contains($"{cauldron} is gone", Choose(cauldron, OnDestroy));
            Assert.False(ResourceManager.Instance.list.ContainsKey(cauldron));
        }

        [Fact]
        public void TheMenuShowsWhatCanBeDoneAndChangesNothingWhenItCannot()
        {
            int wall = Place("wall");
            EmptyInventory();
            // With an empty inventory the upgrade cannot be paid for and the undamaged wall needs
            // no repair, so the menu says both, and releasing over Upgrade leaves the next level
            // at Birch.
            string output = Run("equip Build Hammer", "look " + wall, "rmb down", OnUpgrade);
            Assert.Contains(@"Upgrade selected | upgrade: Need 2 Birch Wood | repair: This structure\nis fully repaired", output);
            Assert.Contains("Repair selected", Run(OnRepair));
            Assert.Contains("Destroy selected", Run(OnDestroy));
            Assert.Contains("Cancel selected", Run(OnCancel));
            Run(OnUpgrade, "rmb up");
            Assert.Contains("next level Birch", Show(wall));

            Run("give 2 Birch Wood");
            // With the wood in hand the upgrade is offered, yet releasing over Cancel takes
            // nothing.
            Assert.Contains(@"upgrade: Upgrade to Birch\nwith 2 Birch Wood", Run("rmb down", OnCancel));
            Run("rmb up");
            Assert.Contains("next level Birch", Show(wall));
            Assert.Equal(2, Count("Birch Wood"));

            Run("give 2 Fir Wood", "give 2 Oak Wood", "give 2 Dark Oak Wood");
            // Birch, Fir, Oak and Dark Oak: four upgrades, one for each wood given, after which
            // there is no next level.
            for (int level = 0; level < 4; level++)
            {
                Choose(wall, OnUpgrade);
            }
            Assert.Contains("upgrade: Cannot be upgraded further", Run("rmb down"));
            Run(OnCancel, "rmb up");

            // With nothing in sight no menu opens, so Report prints no menu line.
            Assert.DoesNotContain("menu:", Run("look -1", "rmb down", "rmb up"));
        }
    }
}
