/*
 * Picks a switch's up and down sprites from the group index carried in a SwitchPanel.Info, where
 * groups count from 1.
 */
using PriveLio.Diagnostics;
using UnityEngine;

public class Switch : MonoBehaviour {

    public SpriteRenderer upSprite;
    public SpriteRenderer dowunSprite;

    public Sprite[] upSprites;
    public Sprite[] downSprites;

    public void SetSpriteRenderer(object info) {
        if (info == null) return;

        SwitchPanel.Info _switchInfo = (SwitchPanel.Info)info;

        // Group 1 maps to sprite 0.
        int spriteIndex = _switchInfo.GroupIndex - 1;

        if (spriteIndex >= upSprites.Length) {
            Debugger.Assert(false, "Switch : gropIndex > sprites.Length");
        }

        upSprite.sprite = upSprites[spriteIndex];
        dowunSprite.sprite = downSprites[spriteIndex];
    }
}
