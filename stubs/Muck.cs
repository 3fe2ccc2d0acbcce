// Stand-in for the game Muck's own classes (Assembly-CSharp), not the game: the members that the plug-in and the host call,
// with the game's plain behaviour. Items and inventory, chat, the player's hit, hitable resources, furnaces and cauldrons,
// and the network, whose packets are delivered in this process: the local client's TCP reaches the server as from its id,
// a server client's TCP reaches the local client when it is that client, and a Steam packet reaches the server when sent to
// the lobby host's id and the local client when sent to the local player's id.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Steamworks;
using TMPro;
using UnityEngine;

public class ItemFuel
{
    public int maxUses;
    public int currentUses;
    public float speedMultiplier = 1f;
}

public class InventoryItem : ScriptableObject
{
    public int id;
    public int amount;
    public string description;
    public Mesh mesh;
    public Material material;
    public Sprite sprite;
    public CraftRequirement[] requirements = new CraftRequirement[0];
    public ItemFuel fuel;
    public float processTime;
    public bool processable;
    public InventoryItem processedItem;
    public ItemType type;

    public class CraftRequirement
    {
        public InventoryItem item;
        public int amount;
    }

    public enum ItemType { Item, Axe, Pickaxe }

    public void Copy(InventoryItem item, int amount)
    {
        name = item.name;
        id = item.id;
        this.amount = amount;
        description = item.description;
        mesh = item.mesh;
        material = item.material;
        sprite = item.sprite;
        requirements = item.requirements;
        fuel = item.fuel == null ? null : new ItemFuel { maxUses = item.fuel.maxUses, currentUses = item.fuel.currentUses, speedMultiplier = item.fuel.speedMultiplier };
        processTime = item.processTime;
        processable = item.processable;
        processedItem = item.processedItem;
        type = item.type;
    }
}

public class ItemManager : MonoBehaviour
{
    public static ItemManager Instance;
    public InventoryItem[] items;
    public Dictionary<int, InventoryItem> allItems = new Dictionary<int, InventoryItem>();

    private void Awake() => Instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitAllItems()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].id = i;
            allItems.Add(i, items[i]);
        }
    }
}

public class InventoryCell
{
    public InventoryItem currentItem;

    /// <summary>
    /// UpdateCell does nothing in this stub; in the game it redraws the cell's icon and amount.
    /// </summary>
    public void UpdateCell() { }

    public void RemoveItem()
    {
        currentItem = null;
        UpdateCell();
    }
}

public class Hotbar
{
    public void UpdateHotbar() { }
}

public class InventoryUI : MonoBehaviour
{
    public static InventoryUI Instance;
    public List<InventoryCell> cells = Enumerable.Range(0, 30).Select(i => new InventoryCell()).ToList();
    public Hotbar hotbar = new Hotbar();

    private void Awake() => Instance = this;

    public void AddItemToInventory(InventoryItem item)
    {
        InventoryCell cell = cells.FirstOrDefault(c => c.currentItem != null && c.currentItem.id == item.id);
        if (cell != null)
        {
            cell.currentItem.amount += item.amount;
        }
        else if ((cell = cells.FirstOrDefault(c => c.currentItem == null)) != null)
        {
            cell.currentItem = item;
        }
        cell?.UpdateCell();
    }
}

public class CraftingUI : MonoBehaviour
{
    public Tab[] tabs;

    public class Tab
    {
        public InventoryItem[] items;
    }

    public void Awake() { }
}

public class ChatBox : MonoBehaviour
{
    public static ChatBox Instance;

    private void Awake() => Instance = this;

    // The game's own commands are not rebuilt: a command that the game does not know does nothing.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ChatCommand(string message) { }

    /// <summary>
    /// The message is only printed to the console here; the game shows it in its chat window.
    /// </summary>
    public void AppendMessage(int fromUser, string message, string fromUsername) => System.Console.WriteLine($"[chat] {fromUsername}: {message}");
}

public class UiController : MonoBehaviour
{
    public static UiController Instance;
    public Canvas canvas;

    public void Awake() => Instance = this;
}

public class PlayerManager : MonoBehaviour
{
    public SteamId steamId;
}

public class GameManager
{
    public static Dictionary<int, PlayerManager> players = new Dictionary<int, PlayerManager>();
}

public class PlayerMovement : MonoBehaviour
{
    public static PlayerMovement Instance;
    public Transform playerCam;

    private void Awake() => Instance = this;
}

public class PlayerStatus : MonoBehaviour
{
    public static PlayerStatus Instance;
    public float currentChunkArmorMultiplier = 1f;

    private void Awake() => Instance = this;
}

public class UseInventory : MonoBehaviour
{
    public InventoryItem currentItem;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetWeapon(InventoryItem item) => currentItem = item;
}

public class HitBox : MonoBehaviour
{
    public Transform playerCam;
    public LayerMask whatIsHittable;

    // The game's own hit: the nearest hitable in reach takes the hit.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UseHitbox()
    {
        Hitable hitable = Physics.SphereCastAll(playerCam.position, 1f, playerCam.forward, 3f, whatIsHittable)
            .OrderBy(h => h.distance).Select(h => h.collider.GetComponent<Hitable>()).FirstOrDefault(h => h != null);
        if (hitable != null)
        {
            hitable.Hit(10, 1f, 0, hitable.transform.position, 0);
        }
    }
}

public class OtherInput : MonoBehaviour
{
    public static OtherInput Instance;
    public Chest currentChest;

    private void Awake() => Instance = this;

    public bool OtherUiActive() => currentChest != null;
}

public class Hitable : MonoBehaviour
{
    public int id;
    public int hp;
    public int maxHp;
    public GameObject numberFx;

    public int GetId() => id;

    public void Hit(int damage, float sharpness, int hitEffect, Vector3 pos, int hitWeaponType)
    {
        hp -= damage;
        if (hp <= 0)
        {
            hp = 0;
            ResourceManager.Instance.list.Remove(id);
            Destroy(gameObject);
        }
    }
}

public class HitableResource : Hitable
{
    public InventoryItem.ItemType compatibleItem;
    public InventoryItem dropItem;

    public void Start() { }
}

public class HitableTree : HitableResource { }

public class HitableChest : HitableResource { }

public class BuildSnappingInfo : MonoBehaviour { }

public enum HitEffect { Normal, Crit, Big, Electro, Falling, None }

public class HitNumber : MonoBehaviour
{
    public HitNumber SetTextAndDir(float damage, Vector3 dir, HitEffect hitEffect)
    {
        GetComponentInChildren<TextMeshProUGUI>().text = damage.ToString();
        return this;
    }
}

public class ResourceManager : MonoBehaviour
{
    public static ResourceManager Instance;
    public Dictionary<int, GameObject> list = new Dictionary<int, GameObject>();

    private void Awake() => Instance = this;
}

public class BuildManager : MonoBehaviour
{
    public static BuildManager Instance;
    public GameObject buildFx;

    private void Awake() => Instance = this;
}

public class Chest : MonoBehaviour
{
    public int id;
    public InventoryItem[] cells;

    protected bool processing;
    protected float currentProcessTime;
    protected float timeToProcess;

    public virtual void UpdateCraftables() { }

    // The game's plain processing, shared by furnaces and cauldrons; each declares its own methods, which the plug-in patches.
    protected void Process(bool canProcess, System.Action processItem)
    {
        if (!processing)
        {
            return;
        }
        if (!canProcess)
        {
            processing = false;
            return;
        }
        currentProcessTime += Time.deltaTime;
        if (currentProcessTime >= timeToProcess)
        {
            currentProcessTime = 0f;
            processItem();
        }
    }

    protected void BurnFuel(InventoryItem fuelItem)
    {
        if (++fuelItem.fuel.currentUses >= fuelItem.fuel.maxUses)
        {
            fuelItem.fuel.currentUses = 0;
            Take(0, 1);
        }
    }

    // Takes some of a cell's items; the cell empties when none are left.
    protected void Take(int cell, int count) => ClientSend.ChestUpdate(id, cell, cells[cell].amount > count ? cells[cell].id : -1, cells[cell].amount - count);

    protected void AddOutput(int cell, int itemId) => ClientSend.ChestUpdate(id, cell, itemId, (cells[cell] == null ? 0 : cells[cell].amount) + 1);
}

// Cells: 0 fuel, 1 ore, 2 bars.
public class FurnaceSync : Chest
{
    public FurnaceSync() { cells = new InventoryItem[3]; }

    public bool CanProcess() => cells[0] != null && cells[1] != null && cells[1].processable && (cells[2] == null || cells[2].id == cells[1].processedItem.id);

    public override void UpdateCraftables()
    {
        if (!processing && CanProcess())
        {
            StartProcessing();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartProcessing()
    {
        processing = true;
        currentProcessTime = 0f;
        timeToProcess = cells[1].processTime / cells[0].fuel.speedMultiplier;
    }

    public void Update() => Process(CanProcess(), ProcessItem);

    public void ProcessItem()
    {
        InventoryItem ore = cells[1];
        Take(1, 1);
        UseFuel(cells[0]);
        AddMaterial(ore, ore.processedItem.id);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UseFuel(InventoryItem fuelItem) => BurnFuel(fuelItem);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddMaterial(InventoryItem item, int processedItemId) => AddOutput(2, processedItemId);
}

// Cells: 0 fuel, 1 to 4 ingredients, 5 result.
public class CauldronSync : Chest
{
    public InventoryItem[] recipes = new InventoryItem[0];

    public CauldronSync() { cells = new InventoryItem[6]; }

    private int Ingredient(InventoryItem item) => cells.Skip(1).Take(4).Where(c => c != null && c.id == item.id).Sum(c => c.amount);

    public InventoryItem CanProcess() => cells[0] == null ? null : recipes.FirstOrDefault(recipe =>
        recipe.requirements.All(r => Ingredient(r.item) >= r.amount) && (cells[5] == null || cells[5].id == recipe.id));

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateCraftables()
    {
        InventoryItem recipe = CanProcess();
        if (!processing && recipe != null)
        {
            processing = true;
            currentProcessTime = 0f;
            timeToProcess = recipe.processTime / cells[0].fuel.speedMultiplier;
        }
    }

    public void Update() => Process(CanProcess() != null, ProcessItem);

    public void ProcessItem()
    {
        InventoryItem recipe = CanProcess();
        foreach (InventoryItem.CraftRequirement requirement in recipe.requirements)
        {
            int left = requirement.amount;
            for (int i = 1; i <= 4 && left > 0; i++)
            {
                InventoryItem cell = cells[i];
                if (cell != null && cell.id == requirement.item.id)
                {
                    int taken = System.Math.Min(left, cell.amount);
                    left -= taken;
                    Take(i, taken);
                }
            }
        }
        UseFuel(cells[0]);
        AddMaterial(recipe, recipe.id);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UseFuel(InventoryItem fuelItem) => BurnFuel(fuelItem);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddMaterial(InventoryItem item, int processedItemId) => AddOutput(5, processedItemId);
}

public class FurnaceUI : MonoBehaviour
{
    public static FurnaceUI Instance;
    public GameObject processBar;

    public void CopyChest(Chest chest) { }
}

public class CauldronUI : MonoBehaviour
{
    public static CauldronUI Instance;
    public GameObject processBar;

    public void CopyChest(Chest chest) { }
}

public class Packet : System.IDisposable
{
    private readonly List<byte> buffer = new List<byte>();
    private int readPos;

    public Packet(int id) => Write(id);

    public Packet(byte[] data) => buffer.AddRange(data);

    public void Write(int value) => buffer.AddRange(System.BitConverter.GetBytes(value));

    public void WriteLength() => buffer.InsertRange(0, System.BitConverter.GetBytes(buffer.Count));

    public int ReadInt(bool moveReadPos = true)
    {
        int value = System.BitConverter.ToInt32(buffer.ToArray(), readPos);
        if (moveReadPos)
        {
            readPos += 4;
        }
        return value;
    }

    public int Length() => buffer.Count;

    public byte[] ToArray() => buffer.ToArray();

    public void Dispose() => buffer.Clear();
}

public class ClientSend
{
    public static int bytesSent;
    public static int packetsSent;

    /// <summary>
    /// The change is applied at once to the chest with that id, followed by its UpdateCraftables,
    /// all in this process; the game's ClientSend instead writes these values into a packet for the
    /// server and changes nothing locally.
    /// </summary>
    public static void ChestUpdate(int chestId, int cellId, int itemId, int amount)
    {
        Chest chest = Object.FindObjectsOfType<Chest>().First(c => c.id == chestId);
        if (itemId == -1)
        {
            chest.cells[cellId] = null;
        }
        else if (chest.cells[cellId] != null && chest.cells[cellId].id == itemId)
        {
            chest.cells[cellId].amount = amount;
        }
        else
        {
            chest.cells[cellId] = ScriptableObject.CreateInstance<InventoryItem>();
            chest.cells[cellId].Copy(ItemManager.Instance.allItems[itemId], amount);
        }
        chest.UpdateCraftables();
    }
}

public class NetworkController : MonoBehaviour
{
    public static NetworkController Instance;
    public NetworkType networkType;

    public enum NetworkType { Steam, Direct, Host }

    private void Awake() => Instance = this;
}

public class LocalClient : MonoBehaviour
{
    public static LocalClient instance;
    public static Dictionary<int, PacketHandler> packetHandlers;
    public int myId;
    public SteamId serverHost;
    public TCP tcp = new TCP();

    public delegate void PacketHandler(Packet packet);

    private void Awake() => instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitializeClientData() => packetHandlers = new Dictionary<int, PacketHandler>();

    // The receiver reads the length and the id, then calls the handler.
    internal static void Receive(byte[] data)
    {
        using (Packet packet = new Packet(data))
        {
            packet.ReadInt();
            packetHandlers[packet.ReadInt()](packet);
        }
    }

    public class TCP
    {
        /// <summary>
        /// The bytes go straight to Server.Receive under this client's id, where the game writes
        /// them to its TCP socket for the server to read.
        /// </summary>
        public void SendData(Packet packet) => Server.Receive(instance.myId, packet.ToArray());
    }
}

public class Client
{
    public PlayerManager player;
    public TCP tcp;

    public Client(int id) => tcp = new TCP { id = id };

    public class TCP
    {
        internal int id;

        /// <summary>
        /// Only a packet for the local client is delivered; one for any other client is dropped,
        /// where the game writes it to that client's socket.
        /// </summary>
        public void SendData(Packet packet)
        {
            if (id == LocalClient.instance.myId)
            {
                LocalClient.Receive(packet.ToArray());
            }
        }
    }
}

public class Server
{
    public static int MaxPlayers = 4;
    public static Dictionary<int, Client> clients = Enumerable.Range(1, MaxPlayers - 1).ToDictionary(i => i, i => new Client(i));
    public static Dictionary<int, PacketHandler> PacketHandlers;

    public delegate void PacketHandler(int fromClient, Packet packet);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void InitializeServerPackets() => PacketHandlers = new Dictionary<int, PacketHandler>();

    internal static void Receive(int fromClient, byte[] data)
    {
        using (Packet packet = new Packet(data))
        {
            packet.ReadInt();
            PacketHandlers[packet.ReadInt()](fromClient, packet);
        }
    }
}

public class SteamPacketManager
{
    public enum NetworkChannel { RELIABLE }

    /// <summary>
    /// A packet for any other Steam id is dropped, and the send type and channel are ignored, where
    /// the game sends it to that id over Steam's peer-to-peer networking.
    /// </summary>
    public static void SendPacket(SteamId steamId, Packet p, P2PSend p2pSend, NetworkChannel channel = NetworkChannel.RELIABLE)
    {
        if (steamId.Value == LocalClient.instance.serverHost.Value)
        {
            Server.Receive(LocalClient.instance.myId, p.ToArray());
        }
        else if (steamId.Value == GameManager.players[LocalClient.instance.myId].steamId.Value)
        {
            LocalClient.Receive(p.ToArray());
        }
    }
}
