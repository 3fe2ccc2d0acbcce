/*
 * Registers client handlers for the upgrade and repair messages. Each handler reads an object id,
 * finds that object's Upgradable through the resource manager's list, and applies the change
 * locally. It does nothing if the id is unknown, the object is gone, or the object has no
 * Upgradable.
 */
namespace MuckUpgradeBuildings
{
	internal class UpgradeClientHandle
	{
		public static void registerPacketHandlers()
		{
			LocalClient.packetHandlers.Add(MultiplayerConstants.handleUpgradeIndexToClient, new LocalClient.PacketHandler(UpgradeClientHandle.HandleUpgrade));
			LocalClient.packetHandlers.Add(MultiplayerConstants.handleRepairIndexToClient, new LocalClient.PacketHandler(UpgradeClientHandle.HandleRepair));
		}

		public static void HandleUpgrade(Packet packet)
		{
			int objId = packet.ReadInt(true);
			Upgradable upgradable = UpgradeClientHandle.findUpgradable(objId);
			if (upgradable == null)
			{
				return;
			}
			upgradable.upgrade();
		}

		public static void HandleRepair(Packet packet)
		{
			int objId = packet.ReadInt(true);
			Upgradable upgradable = UpgradeClientHandle.findUpgradable(objId);
			if (upgradable == null)
			{
				return;
			}
			upgradable.repair();
		}

		private static Upgradable findUpgradable(int objId)
		{
			// Both a missing key and a stored null mean the object no longer exists on this
			// client.
			if (!ResourceManager.Instance.list.ContainsKey(objId))
			{
				return null;
			}
			var obj = ResourceManager.Instance.list[objId];
			if (obj == null)
			{
				return null;
			}
			return obj.GetComponent<Upgradable>();
		}
	}
}
