/*
 * Menu entry that toggles a detail panel and enlarges its icon when selected. setup must run
 * before select, deselect or changeText, because it caches the children by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuItemScript : MonoBehaviour
{
    private GameObject hideOnUnselect;
    private Text description;
    private Image icon;

    private void Start()
    {
        
    }

    public void setup()
    {
        // Expects child 0 to be the detail panel with a Text as its third child, and child 1 to
        // hold the icon Image.
        hideOnUnselect = transform.GetChild(0).gameObject;
        description = hideOnUnselect.transform.GetChild(2).GetComponent<Text>();
        icon = transform.GetChild(1).gameObject.GetComponent<Image>();
    }

    public void select()
    {
        hideOnUnselect.SetActive(true);
        icon.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
    }

    public void deselect()
    {
        hideOnUnselect.SetActive(false);
        icon.transform.localScale = Vector3.one;
    }

    public void changeText(string text)
    {
        description.text = text;
    }
}
