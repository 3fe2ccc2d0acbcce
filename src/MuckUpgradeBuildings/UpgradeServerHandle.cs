/*
 * Server-side receipt of building upgrade and repair requests. registerPacketHandlers maps each
 * request message id to a handler. Each handler ignores clients without a player, reads one int
 * object id and passes it to UpgradeServerSend, which broadcasts the event to all clients.
 */
using System.Net.Sockets;
using Steamworks;

namespace MuckUpgradeBuildings
{
    class UpgradeServerHandle
    {
        public static void registerPacketHandlers()
        {
            Server.PacketHandlers.Add(MultiplayerConstants.handleUpgradeIndexToServer, HandleUpgrade);
            Server.PacketHandlers.Add(MultiplayerConstants.handleRepairIndexToServer, HandleRepair);
        }

        public static void HandleUpgrade(int fromClient, Packet packet)
        {
            // Requests from a client slot with no player attached are dropped before anything is
            // read from the packet.
            if (Server.clients[fromClient].player == null)
            {
                return;
            }
            // The object id is the request's only payload.
            int objectID = packet.ReadInt();

            UpgradeServerSend.HandleUpgrade(fromClient, objectID);
        }

        public static void HandleRepair(int fromClient, Packet packet)
        {
            if (Server.clients[fromClient].player == null)
            {
                return;
            }
            int objectID = packet.ReadInt();

            UpgradeServerSend.HandleRepair(fromClient, objectID);
        }
    }
}
