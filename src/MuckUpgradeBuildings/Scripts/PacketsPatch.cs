/*
 * Hooks the game's server and client packet setup so the upgrade handlers are registered after the
 * game's own, each time those setup methods run.
 */
using HarmonyLib;

namespace MuckUpgradeBuildings
{
    class PacketsPatch
    {
        [HarmonyPatch(typeof(Server), nameof(Server.InitializeServerPackets))]
        [HarmonyPostfix]
        private static void PostfixServer()
        {
            UpgradeServerHandle.registerPacketHandlers();

        }

        [HarmonyPatch(typeof(LocalClient), nameof(LocalClient.InitializeClientData))]
        [HarmonyPostfix]
        private static void PostfixClient()
        {
            UpgradeClientHandle.registerPacketHandlers();
        }
    }
}
