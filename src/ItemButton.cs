/*
 * Drives one item slot: Reset picks the object name and the on/off sprite names from itemType and
 * shows either the contents or a lock, while UpdateItem reads the held count from Wallet and shows
 * either that number or a plus icon. Awake must run before Reset, because Reset enables the
 * collider that Awake caches. The item-to-string mappings sit in two separate switches, so a new
 * GAME_ITEM value must be added to both.
 */
using PriveLio;
using UnityEngine;

public class ItemButton : MonoBehaviour
{
    public GAME_ITEM itemType;
    public GameObject contents;

    public tk2dTextMesh itemCount;
    public GameObject lockIcon;
    public GameObject plusIcon;
    public GameObject countRoot;

    public tk2dSprite onSprite;
    public tk2dSprite offSprite;

    /// <summary>
    /// Cached in Awake and toggled by Reset.
    /// </summary>
    private BoxCollider boxCollider;

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
    }

    public void Reset(bool isLocked)
    {
        // An itemType not listed here keeps its old name and sprites. Every listed case gives the
        // on and off sprites the same name.
        switch (itemType)
        {
            case GAME_ITEM.HAMMER:
                gameObject.name = "item_hammer";
                onSprite.spriteName = "item_hammer";
                offSprite.spriteName = "item_hammer";
                break;
            case GAME_ITEM.HONEY_BRUSH:
                gameObject.name = "item_spreader_brush";
                onSprite.spriteName = "item_honey_w";
                offSprite.spriteName = "item_honey_w";
                break;
            case GAME_ITEM.HONEY_STICK:
                gameObject.name = "item_spreader_stick";
                onSprite.spriteName = "item_honey_h";
                offSprite.spriteName = "item_honey_h";
                break;
            case GAME_ITEM.MAGIC_WAND:
                gameObject.name = "item_magic_wand";
                onSprite.spriteName = "item_magic";
                offSprite.spriteName = "item_magic";
                break;
            case GAME_ITEM.CHANGE_LOLLIPOP:
                gameObject.name = "item_change_lollipop";
                onSprite.spriteName = "item_transform";
                offSprite.spriteName = "item_transform";
                break;
            case GAME_ITEM.MYSTIC_POWDER:
                gameObject.name = "item_mystic_powder";
                onSprite.spriteName = "item_shovel";
                offSprite.spriteName = "item_shovel";
                break;
        }

        // When locked, the contents are hidden and the collider is off, so the slot takes no
        // clicks, and the lock icon shows. Unlocked reverses all three.
        contents.SetActive(!isLocked);
        boxCollider.enabled = !isLocked;
        lockIcon.SetActive(isLocked);
    }

    public void UpdateItem()
    {
        // Stays 0 for an unlisted type, which leads to the plus icon.
        var count = 0;
        switch (itemType)
        {
            case GAME_ITEM.HAMMER:
                count = Wallet.GetItemCount("hammer");
                break;
            case GAME_ITEM.HONEY_BRUSH:
                count = Wallet.GetItemCount("honey_brush");
                break;
            case GAME_ITEM.HONEY_STICK:
                count = Wallet.GetItemCount("honey_stick");
                break;
            case GAME_ITEM.MAGIC_WAND:
                count = Wallet.GetItemCount("magic_wand");
                break;
            case GAME_ITEM.CHANGE_LOLLIPOP:
                count = Wallet.GetItemCount("change_lollipop");
                break;
            case GAME_ITEM.MYSTIC_POWDER:
                count = Wallet.GetItemCount("mystic_powder");
                break;
        }

        // A count of zero or less shows the plus icon instead of a number, and itemCount keeps
        // whatever text it had before.
        if (count > 0)
        {
            itemCount.text = count.ToString();
            plusIcon.SetActive(false);
            countRoot.SetActive(true);
        }
        else
        {
            plusIcon.SetActive(true);
            countRoot.SetActive(false);
        }
    }
}
