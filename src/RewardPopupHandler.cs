/*
 * Shows a reward described by a RewardItem and credits it. OnEnterPopup sets the title,
 * description and count text, then maps the item type to an icon, a display name and a wallet key.
 * It gains Count of that key under the item's From source and saves the wallet, so the reward is
 * kept however the popup is closed. OK and escape work only after OnDidEnterPopup, and only once
 * per entry.
 */
using UnityEngine;

public class RewardPopupHandler : MonoBehaviour, IPopupWnd
{
    public tk2dTextMesh title;
    public tk2dTextMesh description;
    public tk2dSprite icon;
    public tk2dTextMesh itemName;
    public tk2dTextMesh itemCountText;

    /// <summary>
    /// Both flags are reset on every entry: isDidEnterPopup blocks closing until the enter
    /// transition finishes, and isClickOk stops a second close.
    /// </summary>
    private bool isClickOk = false;
    private bool isDidEnterPopup = false;

    private void Awake()
    {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        PriveLio.Diagnostics.Debugger.Assert((param is RewardItem), "RewardPopupHandler.OnEnterPopup : Param is wrong.");

        this.isClickOk = false;
        this.isDidEnterPopup = false;

        RewardItem item = (RewardItem)param;

        this.title.text = item.Title;
        this.title.Commit();
        this.description.text = item.Description;
        this.description.Commit();

        string itemValue = string.Empty;

        // Counts of one or more read like "x 3"; a count below one shows as the bare number, such
        // as 0.
        if(item.Count >= 1 )
        {
            this.itemCountText.text = "x " + item.Count.ToString();
        }
        else
        {
            this.itemCountText.text = item.Count.ToString();
        }


        // Each case sets the sprite, the displayed name and the wallet key passed to Wallet.Gain
        // below. The extra move, rainbow and bomb lollipop keys match the lower-cased booster
        // names that PlayReadyPopupHandler spends.
        switch (item.Type)
        {
            case REWARD_ITEM_TYPE.HAMMER:
                {
                    this.icon.spriteName = "item_hammer";
                    this.itemName.text = "Hammer";
                    itemValue = "hammer";
                    break;
                }

            case REWARD_ITEM_TYPE.HONEY_BRUSH:
                {
                    this.icon.spriteName = "item_honey_w";
                    this.itemName.text = "Honey Brush";
                    itemValue = "honey_brush";
                    break;
                }

            case REWARD_ITEM_TYPE.HONEY_STICK:
                {
                    this.icon.spriteName = "item_honey_h";
                    this.itemName.text = "Honey Stick";
                    itemValue = "honey_stick";
                    break;
                }

            case REWARD_ITEM_TYPE.MAGIC_WAND:
                {
                    this.icon.spriteName = "item_magic";
                    this.itemName.text = "Magic Wand";
                    itemValue = "magic_wand";
                    break;
                }

            case REWARD_ITEM_TYPE.CHANGE_LOLLIPOP:
                {
                    this.icon.spriteName = "item_transform";
                    this.itemName.text = "Change Lollipop";
                    itemValue = "change_lollipop";
                    break;
                }

            case REWARD_ITEM_TYPE.MYSTIC_POWDER:
                {
                    this.icon.spriteName = "item_shovel";
                    this.itemName.text = "Mystic Powder";
                    itemValue = "mystic_powder";
                    break;
                }

            case REWARD_ITEM_TYPE.COIN:
                {
                    this.icon.spriteName = "store_coin2";
                    this.itemName.text = "Coin";
                    itemValue = "coin";
                    break;
                }

            case REWARD_ITEM_TYPE.RAINBOW:
                {
                    this.icon.spriteName = "rainbow";
                    this.itemName.text = "Rainbow";
                    itemValue = "rainbow";
                    break;
                }
            
            case REWARD_ITEM_TYPE.EXTRA_MOVE:
                {
                    this.icon.spriteName = "icon_ready_move";
                    this.itemName.text = "Extra Move";
                    itemValue = "extra_move";
                    break;
                }

            case REWARD_ITEM_TYPE.BOMB_LOLLIPOP:
                {
                    this.icon.spriteName = "icon_ready_dia";
                    this.itemName.text = "Bomb Lollipop";
                    itemValue = "bomb_lollipop";
                    break;
                }

            default:
                {
                    PriveLio.Diagnostics.Debugger.Assert(false, "RewardPopup rewardItemName is null");
                    break;
                }
        }

        // The grant happens on entry rather than on OK and is saved at once, so the ad reward from
        // PlayReadyPopupHandler is stored as soon as this popup opens.
        PriveLio.Wallet.Gain(itemValue, item.Count, item.From);
        PriveLio.Wallet.Save();

		BMSoundHelper.Play("popup");
    }

    public void OnDidEnterPopup()
    {
        this.isDidEnterPopup = true;
    }

    public void OnLeavePopup()
    {
    }

    /// <summary>
    /// Escape behaves like OK: it is ignored until the enter transition finishes, and after the
    /// first close.
    /// </summary>
    private void OnEscape()
    {
        if (!this.isDidEnterPopup || this.isClickOk)
            return;

        this.isClickOk = true;

        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("RewardPopup");
    }

    private void OnClickOK(tk2dUIItem item)
    {
        if (!this.isDidEnterPopup || this.isClickOk)
            return;

        this.isClickOk = true;

        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("RewardPopup");
    }
}
