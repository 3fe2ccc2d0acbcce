/*
 * Sends upgrade and repair requests for a building id to the server over a reliable channel. It
 * uses the direct TCP connection or Steam P2P, depending on the network type.
 */
using System;
using Steamworks;

namespace MuckUpgradeBuildings
{
	internal class UpgradeClientSend
	{
		private static void SendTCPData(Packet packet)
		{
			// The traffic counters are updated before WriteLength adds the length prefix.
			ClientSend.bytesSent += packet.Length();
			ClientSend.packetsSent++;
			packet.WriteLength();
			if (NetworkController.Instance.networkType == NetworkController.NetworkType.Direct)
			{
				LocalClient.instance.tcp.SendData(packet);
				return;
			}
			SteamPacketManager.SendPacket(LocalClient.instance.serverHost.Value, packet, P2PSend.Reliable, SteamPacketManager.NetworkChannel.RELIABLE);
		}

		public static void HandleUpgrade(int objectID)
		{
			try
			{
				using (Packet packet = new Packet(MultiplayerConstants.handleUpgradeIndexToServer))
				{
					packet.Write(objectID);
					UpgradeClientSend.SendTCPData(packet);
				}
			}
			catch (Exception exception)
			{
				// A send failure is only logged to the console, and the caller's inventory
				// deduction still happens.
				Console.WriteLine(exception);
			}
		}

		public static void HandleRepair(int objectID)
		{
			try
			{
				using (Packet packet = new Packet(MultiplayerConstants.handleRepairIndexToServer))
				{
					packet.Write(objectID);
					UpgradeClientSend.SendTCPData(packet);
				}
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception);
			}
		}
	}
}
