// The host program, a stand-in for BepInEx's loader and for the game Muck: it loads the plug-in, starts a small game
// (items, UI, a local player who joined a Steam lobby, managers, one tree), then reads commands from standard input, one a line.
// After each command it runs a frame of 0.1 s and prints what a player would see change: the menu, hit numbers, tints,
// structures that are gone. Chat lines and the game's logs print as they come.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Game game = new Game();
        game.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            game.Command(line);
        }
    }
}

public class Game
{
    public const float FrameTime = 0.1f;
    private readonly Dictionary<int, float> tints = new Dictionary<int, float>();
    private readonly HashSet<HitNumber> hitNumbersSeen = new HashSet<HitNumber>();
    private string menuSeen = "menu: closed";
    private int nextId;
    private Transform camera;
    private UseInventory useInventory;
    private HitBox hitBox;
    private GameObject numberFx;
    private InventoryItem[] cauldronRecipes;

    public void Start()
    {
        // BepInEx's part: find the [BepInPlugin] class in the plug-in's assembly and add it to a GameObject.
        Type pluginType = Assembly.Load("MuckUpgradeBuildings").GetTypes().Single(t => t.IsDefined(typeof(BepInPlugin)));
        BepInPlugin plugin = pluginType.GetCustomAttribute<BepInPlugin>();
        Console.WriteLine($"Loading [{plugin.Name} {plugin.Version}]");
        // Unlike BepInEx, which scans every assembly in its plugins folder, this host loads one
        // assembly by name, and Single throws unless exactly one class in it carries
        // [BepInPlugin].
        new GameObject("BepInEx_Manager").AddComponent(pluginType);

        // The game's part.
        InventoryItem wood = Item("Wood"), ironBar = Item("Iron bar"), wheat = Item("Wheat");
        InventoryItem axe = Item("Rock Axe", i => i.type = InventoryItem.ItemType.Axe);
        InventoryItem hammer = Item("Chunky Hammer", i => i.description = "A big hammer.");
        cauldronRecipes = new[] { Item("Bread", i => { i.processTime = 2f; i.requirements = new[] { new InventoryItem.CraftRequirement { item = wheat, amount = 2 } }; }) };
        InventoryItem[] items = new[] { Item("Rock"), wood, Item("Birch Wood"), Item("Fir Wood"), Item("Oak Wood"), Item("Dark Oak Wood"),
            Item("Furnace"), Item("Cauldron"), Item("Anvil"), ironBar, Item("Gold bar"), Item("Mithril bar"), Item("Adamantite bar"), Item("Obamium bar"),
            axe, hammer, Item("Coal", i => i.fuel = new ItemFuel { maxUses = 2, speedMultiplier = 1f }),
            Item("Iron ore", i => { i.processable = true; i.processTime = 2f; i.processedItem = ironBar; }), wheat, cauldronRecipes[0] };
        Add<ItemManager>(new GameObject("ItemManager"), m => m.items = items).InitAllItems();

        GameObject managers = new GameObject("Managers");
        Add<ResourceManager>(managers);
        Add<BuildManager>(managers, m => m.buildFx = new GameObject("BuildFx"));
        Add<NetworkController>(managers, n => n.networkType = NetworkController.NetworkType.Steam);
        Add<LocalClient>(managers, c => { c.myId = 1; c.serverHost = 1000UL; }).InitializeClientData();
        Server.InitializeServerPackets();

        GameObject player = new GameObject("Player");
        camera = new GameObject("Camera").transform;
        camera.parent = player.transform;
        camera.position = new Vector3(0f, 0f, -50f);
        camera.forward = Vector3.up;
        PlayerManager playerManager = Add<PlayerManager>(player, p => p.steamId = 2000UL);
        GameManager.players[1] = Server.clients[1].player = playerManager;
        Add<PlayerMovement>(player, p => p.playerCam = camera);
        Add<PlayerStatus>(player);
        Add<OtherInput>(player);
        useInventory = Add<UseInventory>(player);
        hitBox = Add<HitBox>(player, h => h.playerCam = camera);

        GameObject canvas = new GameObject("Canvas");
        Add<InventoryUI>(canvas);
        Add<ChatBox>(canvas);
        Add<CraftingUI>(canvas, c => c.tabs = new[] { new CraftingUI.Tab { items = new[] { items[6], items[7], items[8] } }, new CraftingUI.Tab { items = new[] { axe, hammer } } });
        Add<UiController>(canvas, u => u.canvas = canvas.AddComponent<Canvas>());

        numberFx = new GameObject("HitNumber");
        numberFx.AddComponent<HitNumber>();
        new GameObject("Text").AddComponent<TMPro.TextMeshProUGUI>().transform.parent = numberFx.transform;
        hitNumbersSeen.Add(numberFx.GetComponent<HitNumber>());
        Console.WriteLine("tree " + Spawn("tree"));
        Engine.Frame(FrameTime);
    }

    // As the game sets up an object: inactive, fields filled, then activated, so that Awake sees the fields.
    private static T Add<T>(GameObject gameObject, Action<T> fill = null) where T : MonoBehaviour
    {
        bool active = gameObject.activeSelf;
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        fill?.Invoke(component);
        gameObject.SetActive(active);
        return component;
    }

    private static InventoryItem Item(string name, Action<InventoryItem> fill = null)
    {
        InventoryItem item = ScriptableObject.CreateInstance<InventoryItem>();
        item.name = name;
        item.amount = 1;
        fill?.Invoke(item);
        return item;
    }

    private static InventoryItem Find(string name) =>
        ItemManager.Instance.allItems.Values.FirstOrDefault(i => i.name == name) ?? throw new ArgumentException("no item " + name);

    private int Spawn(string kind)
    {
        int id = nextId++;
        GameObject structure = new GameObject(kind);
        structure.transform.position = new Vector3(20f * id, 0f, 0f);
        structure.SetActive(false);
        bool chest = kind == "furnace" || kind == "cauldron";
        HitableResource hitable = chest ? structure.AddComponent<HitableChest>() : structure.AddComponent<HitableTree>();
        hitable.id = id;
        hitable.hp = hitable.maxHp = 100;
        hitable.numberFx = numberFx;
        hitable.compatibleItem = chest ? InventoryItem.ItemType.Pickaxe : InventoryItem.ItemType.Axe;
        hitable.dropItem = Find(kind == "furnace" ? "Furnace" : kind == "cauldron" ? "Cauldron" : "Wood");
        switch (kind)
        {
            case "wall": structure.AddComponent<BuildSnappingInfo>(); break;
            case "furnace": structure.AddComponent<FurnaceSync>().id = id; break;
            case "cauldron": CauldronSync cauldron = structure.AddComponent<CauldronSync>(); cauldron.id = id; cauldron.recipes = cauldronRecipes; break;
            case "tree": break;
            default: throw new ArgumentException("place wall|furnace|cauldron");
        }
        structure.AddComponent<MeshRenderer>().material = new Material();
        structure.AddComponent<Collider>();
        ResourceManager.Instance.list.Add(id, structure);
        tints[id] = 1f;
        structure.SetActive(true);
        return id;
    }

    public void Command(string line)
    {
        string[] words = line.Trim().Split(' ');
        string rest(int from) => string.Join(" ", words.Skip(from));
        try
        {
            if (line.StartsWith("/"))
            {
                ChatBox.Instance.ChatCommand(line);
            }
            else
            {
                switch (words[0])
                {
                    case "give":
                        InventoryItem item = ScriptableObject.CreateInstance<InventoryItem>();
                        item.Copy(Find(rest(2)), int.Parse(words[1]));
                        InventoryUI.Instance.AddItemToInventory(item);
                        break;
                    case "inv":
                        Console.WriteLine("inventory: " + string.Join(", ", InventoryUI.Instance.cells.Where(c => c.currentItem != null).Select(c => c.currentItem.name + " x" + c.currentItem.amount)));
                        break;
                    case "crafting":
                        CraftingUI crafting = Object.FindObjectOfType<CraftingUI>();
                        for (int tab = 0; tab < crafting.tabs.Length; tab++)
                        {
                            Console.WriteLine($"tab {tab}: " + string.Join(", ", crafting.tabs[tab].items.Select(i => i.name + string.Concat(i.requirements.Select(r => $" ({r.amount} {r.item.name})")))));
                        }
                        break;
                    case "equip": useInventory.SetWeapon(words.Length > 1 ? Find(rest(1)) : null); break;
                    case "place": Console.WriteLine($"{words[1]} {Spawn(words[1])}"); break;
                    case "look":
                        bool found = ResourceManager.Instance.list.TryGetValue(int.Parse(words[1]), out GameObject target);
                        camera.position = found ? target.transform.position - Vector3.forward * 3f : new Vector3(0f, 0f, -50f);
                        camera.forward = found ? Vector3.forward : Vector3.up;
                        break;
                    case "show": Show(int.Parse(words[1])); break;
                    case "damage":
                        Hitable hitable = ResourceManager.Instance.list[int.Parse(words[1])].GetComponent<Hitable>();
                        hitable.Hit(int.Parse(words[2]), 0f, 0, hitable.transform.position, 0);
                        break;
                    case "rmb": Input.SetMouseButton(1, words[1] == "down"); break;
                    case "mouse": Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0f); break;
                    case "swing": hitBox.UseHitbox(); break;
                    case "put": ClientSend.ChestUpdate(int.Parse(words[1]), int.Parse(words[2]), Find(rest(4)).id, int.Parse(words[3])); break;
                    case "wait":
                        for (int frame = (int)Math.Round(float.Parse(words[1]) / FrameTime); frame > 0; frame--)
                        {
                            Engine.Frame(FrameTime);
                        }
                        break;
                    case "network": NetworkController.Instance.networkType = Enum.Parse<NetworkController.NetworkType>(words[1], true); break;
                    default: Console.WriteLine("unknown command: " + line); break;
                }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
        // Time passes only here and in wait: each command is followed by exactly one 0.1 s frame,
        // and "wait 5" runs Math.Round(5 / 0.1) = 50 frames, whereas Unity runs frames on its own
        // clock with a varying Time.deltaTime whether or not anything is typed.
        Engine.Frame(FrameTime);
        Report();
    }

    private void Show(int id)
    {
        GameObject structure = ResourceManager.Instance.list[id];
        HitableResource hitable = structure.GetComponent<HitableResource>();
        Material material = structure.GetComponent<Renderer>().material;
        MuckUpgradeBuildings.Upgradable upgradable = structure.GetComponent<MuckUpgradeBuildings.Upgradable>();
        string text = $"{id} {structure.name}: hp {hitable.hp}/{hitable.maxHp}, tint {material.color.r}, texture {(material.mainTexture ? material.mainTexture.name : "none")}"
            + $", tool {hitable.compatibleItem}, drops {hitable.dropItem.name}, "
            + (upgradable ? $"{upgradable.GetType().Name}, next level {(upgradable.isUpgradable() ? upgradable.getNextLevelName() : "none")}" : "not upgradable");
        Chest chest = structure.GetComponent<Chest>();
        if (chest)
        {
            text += ", cells: " + string.Join(" | ", chest.cells.Select((c, i) => $"{i} {(c ? c.name + " x" + c.amount : "empty")}"));
        }
        Console.WriteLine(text);
    }

    private static string OneLine(string text) => text.Replace("\n", "\\n");

    private void Report()
    {
        MenuScript menu = MuckUpgradeBuildings.MuckUpgradeBuildings.menuScript;
        string menuNow = menu && menu.gameObject.activeSelf
            ? $"menu: {menu.getSelected()} selected | upgrade: {OneLine(OptionText(menu, 3))} | repair: {OneLine(OptionText(menu, 4))}"
            : "menu: closed";
        if (menuNow != menuSeen)
        {
            Console.WriteLine(menuSeen = menuNow);
        }
        foreach (HitNumber hitNumber in Object.FindObjectsOfType<HitNumber>().Where(hitNumbersSeen.Add))
        {
            Console.WriteLine("hit number: " + OneLine(hitNumber.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
        }
        foreach (int id in tints.Keys.ToArray())
        {
            if (!ResourceManager.Instance.list.TryGetValue(id, out GameObject structure))
            {
                Console.WriteLine($"{id} is gone");
                tints.Remove(id);
            }
            else
            {
                float tint = structure.GetComponent<Renderer>().material.color.r;
                if (tint != tints[id])
                {
                    Console.WriteLine($"tint {id}: {tints[id] = tint}");
                }
            }
        }
    }

    private static string OptionText(MenuScript menu, int option) =>
        menu.transform.GetChild(option).GetChild(0).GetChild(2).GetComponent<UnityEngine.UI.Text>().text;
}
