/*
 * Checks the Build Hammer's swing and the path a menu choice takes over the network. A swing on a
 * damaged structure repairs only with a repair item in the inventory, other items still hit,
 * upgrade and repair work over direct, host and Steam, and the server drops a packet from a client
 * with no player.
 */
using UnityEngine;
using Xunit;
using static MuckUpgradeBuildings.Tests.HostGame;

namespace MuckUpgradeBuildings.Tests
{
    public class SwingAndNetworkTests
    {
        [Fact]
        public void SwingingTheHammerRepairsWithTheRepairItemsAndAnyOtherItemHits()
        {
            int wall = Place("wall");
            EmptyInventory();
            Run($"damage {wall} 80", "equip Build Hammer", "look " + wall, "swing");
            // With no repair item the hammer swing changes nothing, leaving 100 - 80 = 20 hp; one
            // Wood then restores 50, to 70, and is used up.
            Assert.Equal(20, Hitable(wall).hp);
            Run("give 1 Wood", "swing");
            Assert.Equal(70, Hitable(wall).hp);
            Assert.Equal(0, Count("Wood"));
            int behind = Place("wall"); // a damaged wall just behind: the swing reaches both, and only the nearest is repaired
            ResourceManager.Instance.list[behind].transform.position = ResourceManager.Instance.list[wall].transform.position + Vector3.forward * 2f;
            Run($"damage {behind} 50", "give 2 Wood", "look " + wall, "swing");
            // The front wall goes from 70 to 100 using one of the 2 Wood, while the wall behind
            // stays at 50.
            Assert.Equal((100, 50, 1), (Hitable(wall).hp, Hitable(behind).hp, Count("Wood")));
            Run("equip Rock Axe", "swing");
            Assert.True(Hitable(wall).hp < 100);
            Run("equip", "swing"); // holding nothing: the game's own hit
            Assert.True(Hitable(wall).hp < 90);
        }

        [Fact]
        public void UpgradeAndRepairTravelOnBothTransports()
        {
            foreach (string network in new[] { "direct", "host", "steam" })
            {
                int wall = Place("wall");
                Run("network " + network, "give 3 Birch Wood");
                Choose(wall, OnUpgrade);
                Assert.Equal(200, Hitable(wall).maxHp);
                Run($"damage {wall} 100");
                Choose(wall, OnRepair);
                Assert.Equal(200, Hitable(wall).hp);
            }
        }

        [Fact]
        public void TheServerDropsAPacketFromAClientWithoutPlayer()
        {
            int wall = Place("wall");
            Run("give 2 Birch Wood", "network host"); // over TCP the server sends to every client, with a player or not
            PlayerManager player = Server.clients[1].player;
            Server.clients[1].player = null;
            try
            {
                Choose(wall, OnUpgrade);
            }
            finally
            {
                Server.clients[1].player = player;
                // The player and Steam are put back even if Choose throws, so later tests get the
                // usual setup.
                Run("network steam");
            }
            // The upgrade was dropped, so maxHp stays at the starting 100.
            Assert.Equal(100, Hitable(wall).maxHp);
        }
    }
}
