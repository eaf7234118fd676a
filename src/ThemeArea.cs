/*
 * Shows one area button of a theme. The button is locked and marked coming soon when the theme has
 * fewer levels than the area's cumulative requirement. Otherwise it opens for the first area, or
 * once the previous area's required count of levels is cleared. UpdateArea relies on the
 * components cached in Awake.
 */
using Data;
using UnityEngine;

public enum THEME_AREA { ONE = 0, TWO, THREE}

public class ThemeArea : MonoBehaviour {

    public THEME_AREA area;
    public tk2dTextMesh areaNumber;
    public GameObject comingSoon;

    Theme theme;

    BoxCollider boxCollider;
    tk2dSprite buttonImage;

    /// <summary>
    /// An area starts where the previous area's cumulative count ends, so TWO starts at 30 and
    /// THREE at 60.
    /// </summary>
    public int AreaStartLevelIndex {
        get {
            if (area == THEME_AREA.ONE) {
                return 0;
            }
            else {
                return GetRequireLevelCount(area - 1);
            }
        }
    }

    void Awake() {
        boxCollider = GetComponent<BoxCollider>();
        buttonImage = GetComponent<tk2dSprite>();
    }

    public void UpdateArea(Theme _theme) {
        theme = _theme;
        Invalidate();
    }

    private void Invalidate() {
        int requireRevealLevelCount = GetRequireLevelCount(area);

        // For example, area TWO needs 60 levels, so a theme with 45 shows as locked and coming
        // soon.
        if (theme.LevelCount < requireRevealLevelCount) {
            buttonImage.spriteName = "btn_episode_locked";
            boxCollider.enabled = false;
            areaNumber.gameObject.SetActive(false);
            comingSoon.SetActive(true);
        }
        else {
            if (area == THEME_AREA.ONE) {
                // The sprite suffix counts from 1, so ONE uses "btn_episode_open1".
                buttonImage.spriteName = "btn_episode_open" + ((int)area + 1);
                boxCollider.enabled = true;
            }
            else {
                int prevAreaRequireRevealLevelCount = GetRequireLevelCount(area - 1);
                // For example, area THREE opens once 60 levels are cleared.
                if (theme.ClearedLevelCount >= prevAreaRequireRevealLevelCount) {
                    buttonImage.spriteName = "btn_episode_open" + ((int)area + 1);
                    boxCollider.enabled = true;
                }
                else {
                    buttonImage.spriteName = "btn_episode_locked";
                    boxCollider.enabled = false;
                }
            }

            areaNumber.gameObject.SetActive(true);
            comingSoon.SetActive(false);
        }
    }

    int GetRequireLevelCount(THEME_AREA _area) {
        switch (_area) {
            case THEME_AREA.ONE: return 30;
            case THEME_AREA.TWO: return 60;
            case THEME_AREA.THREE: return 100;
        }

        // Returned for any value outside the three named areas.
        return 9999;
    }
}
