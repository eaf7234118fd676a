/*
 * Fills one minimap tile that covers a group of three themes, starting at theme.Index: icon and
 * lock state, title, the overall level range, and stars earned against the maximum. Level and star
 * totals are summed from DataContainer<Data.Root>.Data.themes, and indices past the end count as
 * zero, so a final group may hold fewer than three themes. A click disables the collider and
 * raises the static onClickMinimapTheme with the clicked item's name. UpdateItem and Reset enable
 * the collider again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinimapItem : BMRecycler
{
    /// <summary>
    /// Static, so one subscriber receives clicks from every tile.
    /// </summary>
    public static System.Action<string> onClickMinimapTheme;

    public tk2dSprite iconImage;

    public tk2dTextMesh themeName;
    public tk2dTextMesh levelInfo;

    public GameObject lockObject;

    public GameObject starRoot;
    public tk2dTextMesh starCount;

    private BoxCollider boxCollider;

    /// <summary>
    /// Keyed by the 1-based number of a group's first theme (1, 4, 7 … 25), looked up as
    /// theme.Index + 1.
    /// </summary>
    Dictionary<int, string> minimapNames = new System.Collections.Generic.Dictionary<int, string>();

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();

        minimapNames.Add(1, "JENNY's JOURNEY");
        minimapNames.Add(4, "STICKY VALLEY");
        minimapNames.Add(7, "LOLLITOPIA HILL");
        minimapNames.Add(10, "CANDYBEAN BAY");
        minimapNames.Add(13, "LUCKY FOREST");
        minimapNames.Add(16, "SUBMERINGUE");
        minimapNames.Add(19, "PATISSIER'S MUFFIN");
        minimapNames.Add(22, "LOLLITOPIA");
        minimapNames.Add(25, "HONEYBREAD");
    }

    public void UpdateItem(Data.Theme theme)
    {
        boxCollider.enabled = true;

        if (theme.record.IsOpened)
        {
            // One-based theme numbers of the group. For example, Index 3 gives the sprite
            // "theme_4-6".
            var from = (theme.Index + 1).ToString();
            var to = (theme.Index + 3).ToString();

            if(from == "25")
            {
                iconImage.spriteName = string.Format("theme_{0}-{1}", 16, 18);
            }
            else
            {
                iconImage.spriteName = string.Format("theme_{0}-{1}", from, to);
            }           

            iconImage.gameObject.SetActive(true);
            lockObject.SetActive(false);
            starRoot.SetActive(true);
            GetComponent<JellyButtonTween>().enabled = true;
        }
        else
        {
            iconImage.gameObject.SetActive(false);
            lockObject.SetActive(true);
            starRoot.SetActive(false);
            GetComponent<JellyButtonTween>().enabled = false;
        }

        var from_all = 1;
        var to_all = 0;
        var star_all = 0;

        // from_all becomes 1 plus all levels in earlier themes, which is the group's first level
        // number. Example: with 15 levels per theme and Index 3, from_all is 46.
        if (theme.Index != 0)
        {
            for (var i = theme.Index - 1; i >= 0; i--)
            {
                from_all += GetThemeLevelCount(i);
            }
        }
        // Sums levels through theme Index + 2 to get the last level number. In the example this is
        // 90, so the label reads "Lv.46~90".
        for (var i = 0; i < theme.Index + 3; i++)
        {
            to_all += GetThemeLevelCount(i);
        }
        for (var i = theme.Index; i < theme.Index + 3; i++)
        {
            star_all += GetThemeStarCount(i);
        }

        // The maximum is three stars per level in the range: (90 − 46 + 1) × 3 = 135 in the
        // example.
        starCount.text = string.Format("{0}/{1}",star_all,(to_all - from_all + 1) * 3);
        levelInfo.text = string.Format("Lv.{0}~{1}", from_all, to_all);
        
        // An index with no entry leaves the previous title text in place.
        if(minimapNames.ContainsKey(theme.Index + 1))
        {
            themeName.text = minimapNames[theme.Index + 1];
        }
    }

    int GetThemeLevelCount(int index)
    {
        // Only the upper bound is checked. Every caller passes a non-negative index.
        if (index > DataContainer<Data.Root>.Data.themes.Length - 1)
            return 0;

        return DataContainer<Data.Root>.Data.themes[index].levels.Length;
    }

    int GetThemeStarCount(int index)
    {
        if (index > DataContainer<Data.Root>.Data.themes.Length - 1)
            return 0;

        return DataContainer<Data.Root>.Data.themes[index].StarCount;
    }

    void OnClickButton(tk2dUIItem item)
    {
        // Stays off so repeated taps can't raise the event again until UpdateItem or Reset
        // re-enables it.
        boxCollider.enabled = false;

        if (onClickMinimapTheme != null)
            onClickMinimapTheme(item.name);
    }

    public override void Reset()
    {
        base.Reset();
        // Fetches the collider again instead of relying on Awake's copy, then re-enables clicks
        // for the recycled tile.
        boxCollider = GetComponent<BoxCollider>();
        boxCollider.enabled = true;
    }
}
