// Stand-in for Facepunch.Steamworks: the types the plug-in names. Packets are delivered by SteamPacketManager (Muck.cs).
namespace Steamworks
{
    public struct SteamId
    {
        public ulong Value;

        public static implicit operator SteamId(ulong value) => new SteamId { Value = value };
    }

    public enum P2PSend { Unreliable, Reliable }
}
