/*
 * Drives a four-option menu placed on the upgrade menu prefab. Start wraps child objects 2 to 5 in
 * MenuItemScript handles, maps each option to its handle, hides the menu and selects Cancel. While
 * the menu is shown, Update picks the option from the screen quadrant the mouse is in and
 * highlights only that option. Callers read the choice with getSelected and can relabel the
 * Upgrade and Repair entries.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

public class MenuScript : MonoBehaviour
{
	private MenuItemScript cancel;
	private MenuItemScript upgrade;
	private MenuItemScript repair;
	private MenuItemScript destroy;
	private MenuOptions selected;
	private bool active;
	private Dictionary<MenuOptions, MenuItemScript> optionScript = new Dictionary<MenuOptions, MenuItemScript>();
	private void Start()
	{
		// Children 2 to 5 must be the Cancel, Upgrade, Repair and Destroy entries, in that order.
		cancel = transform.GetChild(2).gameObject.AddComponent<MenuItemScript>();
		cancel.setup();
		upgrade = transform.GetChild(3).gameObject.AddComponent<MenuItemScript>();
        upgrade.setup();
        repair = transform.GetChild(4).gameObject.AddComponent<MenuItemScript>();
        repair.setup();
        destroy = transform.GetChild(5).gameObject.AddComponent<MenuItemScript>();
        destroy.setup();
        optionScript.Add(MenuOptions.Cancel, cancel);
        optionScript.Add(MenuOptions.Upgrade, upgrade);
        optionScript.Add(MenuOptions.Repair, repair);
        optionScript.Add(MenuOptions.Destroy, destroy);
        hide();
        selected = MenuOptions.Cancel;
        cancel.select();
        upgrade.deselect();
        repair.deselect();
        destroy.deselect();
	}
	
	public void show() {
        active = true;
        gameObject.SetActive(true);
        // The cursor is freed so the mouse can point at an option, and hide locks it again.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
	}

    /// <summary>
    /// upgrade is assigned in Start, so this needs Start to have run.
    /// </summary>
    public void changeUpgradeText(string text)
    {
        upgrade.changeText(text);
    }

    public void changeRepairText(string text)
    {
        repair.changeText(text);
    }

    public void hide() {
        active = false;
        gameObject.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public MenuOptions getSelected() { return selected; }

    public enum MenuOptions
    {
        Cancel,
        Upgrade,
        Repair,
        Destroy
    }
	
	private void Update()
	{
        if (active)
        {
            MenuOptions optionTemp = MenuOptions.Cancel;
            bool left = false;
            bool right = false;
            bool up = false;
            bool down = false;
            int center = 0;
            // With center at 0 there is no dead zone, so every point is left or right and up or
            // down. For example, on a 1920x1080 screen the mouse at (1200, 300) is right and down,
            // which gives Repair, while the top-left quadrant stays Cancel.
            if (Input.mousePosition.x >= Screen.width / 2 + center) { right = true; }
            if (Input.mousePosition.x < Screen.width / 2 - center) { left = true; }
            if (Input.mousePosition.y >= Screen.height / 2 + center) { up = true; }
            if (Input.mousePosition.y < Screen.height / 2 - center) { down = true; }
            if (right && up) { optionTemp = MenuOptions.Upgrade; }
            else if (right && down) { optionTemp = MenuOptions.Repair; }
            else if (left && down) { optionTemp = MenuOptions.Destroy;  }
            // Highlights change only when the option changes, not every frame.
            if (!optionTemp.Equals(selected))
            {
                cancel.deselect();
                upgrade.deselect();
                repair.deselect();
                destroy.deselect();
                selected = optionTemp;
                this.optionScript[selected].select();
            }
        }
    }

}
