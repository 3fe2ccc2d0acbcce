/*
 * Broadcasts building upgrade and repair events, identified by object id, to connected clients.
 * Both public methods build a packet with a message id and the id, then call SendTCPDataToAll.
 * That method sends over the client connections when this machine is the host, and otherwise
 * through Steam as reliable P2P packets.
 */
using System.Net.Sockets;
using Steamworks;

namespace MuckUpgradeBuildings
{
    class UpgradeServerSend
    {
        /// <summary>
        /// Reliable Steam P2P sending stands in for TCP-style delivery.
        /// </summary>
        static P2PSend TCPvariant = P2PSend.Reliable;
        static P2PSend UDPVariant = P2PSend.Unreliable;

        private static void SendTCPDataToAll(Packet packet)
        {
            // Writes the packet's length into it before any send.
            packet.WriteLength();
            if (NetworkController.Instance.networkType == NetworkController.NetworkType.Host)
            {
                // Slots run from 1 to MaxPlayers - 1, so slot 0 is never sent to.
                for (int i = 1; i < Server.MaxPlayers; i++)
                {
                    Server.clients[i].tcp.SendData(packet);
                }
            }
            else
            {
                foreach (var client in Server.clients.Values)
                {
                    // Null clients and clients without a player are skipped, because the Steam id
                    // comes from the player.
                    if (client?.player != null)
                    {
                        SteamPacketManager.SendPacket(client.player.steamId.Value, packet, TCPvariant);
                    }
                }
            }
        }


        public static void HandleUpgrade(int fromClient, int objectID)
        {
            // Only objectID is written, so every recipient, including the requester, gets the same
            // message.
            using (Packet packet = new Packet(MultiplayerConstants.handleUpgradeIndexToClient))
            {
                packet.Write(objectID);
                SendTCPDataToAll(packet);
            }
        }

        public static void HandleRepair(int fromClient, int objectID)
        {
            using (Packet packet = new Packet(MultiplayerConstants.handleRepairIndexToClient))
            {
                packet.Write(objectID);
                SendTCPDataToAll(packet);
            }
        }
    }
}
