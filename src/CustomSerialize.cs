/*
 * Stores a Data.Level in its level field, runs a fixed series of update hooks on it and hands the
 * field back. It also turns a level into JSON text for saving. CustomLevelLoad is the only setter
 * of the field, so anything reading level depends on Integration_DataUpLoad having run first. The
 * boss probability helpers write slot 1 of the level's probability arrays from an attack type.
 * ConvertFlipYIndex mirrors a cell index top to bottom on a 9 by 9 board.
 */
using UnityEngine;
using CsvPos = System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<int>>>; // z(동작orderFinder) y x
using System.Collections.Generic;
using JsonFx.Json;

public class CustomSerialize : MonoBehaviour
{
    /// <summary>
    /// Replaced on each Integration_DataUpLoad call and kept afterwards, so it refers to the last
    /// level processed.
    /// </summary>
    Data.Level level;

    private List<LECell> cells = new List<LECell>();
    private List<LEItem> tools = new List<LEItem>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void CustomLevelLoad(Data.Level _level)
    {
        // The loader only passes levels that deserialized to non-null, so this assertion holds on
        // that path.
        PriveLio.Diagnostics.Debugger.Assert(_level != null);
        level = _level;
    }

    public string FixDataCustomSerialize(Data.Level lv)
    {
        string text = FixedDataFormatUpdate(lv);
        return text;
    }

    /// <summary>
    /// Call order: store the level, run the common, jewel, fruit and lollipop hooks, then return
    /// the stored field.
    /// </summary>
    public Data.Level Integration_DataUpLoad(Data.Level _level)
    {
        CustomLevelLoad(_level);

        Common_DataUpdate();

        Jewel_DataUpdate();

        Fruits_DataUpdate();

        lollipop_DataUpdate();

        return level;
    }

    void Common_DataUpdate()
    {
    }

    void Jewel_DataUpdate()
    {

    }

    void Fruits_DataUpdate()
    {
    }

    /// <summary>
    /// Writes bossAttackProbability[1] from the attack type: LINE_BOMB 2, DOUNUT 15, CAGE 9, each
    /// of PANCAKE_1 to PANCAKE_6 6, MYSTERY_HAT 20, MOVE_BOMB 14, any other type 0. The array needs
    /// at least two entries.
    /// </summary>
    void IntegrationBossAttackProbabilityIndex(int Type, BOSS_ATTACK_TYPE witchbossType)
    {
        if (Type == 1)
        {
            switch (witchbossType)
            {
                case BOSS_ATTACK_TYPE.LINE_BOMB:
                    level.bossAttackProbability[1] = 2;
                    break;
                case BOSS_ATTACK_TYPE.DOUNUT:
                    level.bossAttackProbability[1] = 15;
                    break;
                case BOSS_ATTACK_TYPE.CAGE:
                    level.bossAttackProbability[1] = 9;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_1:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_2:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_3:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_4:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_5:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_6:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.MYSTERY_HAT:
                    level.bossAttackProbability[1] = 20;
                    break;
                case BOSS_ATTACK_TYPE.MOVE_BOMB:
                    level.bossAttackProbability[1] = 14;
                    break;
                default:
                    level.bossAttackProbability[1] = 0;
                    break;
            }
        }
        else
        {
            switch (witchbossType)
            {
                case BOSS_ATTACK_TYPE.LINE_BOMB:
                    level.bossAttackProbability[1] = 2;
                    break;
                case BOSS_ATTACK_TYPE.DOUNUT:
                    level.bossAttackProbability[1] = 15;
                    break;
                case BOSS_ATTACK_TYPE.CAGE:
                    level.bossAttackProbability[1] = 9;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_1:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_2:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_3:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_4:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_5:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_6:
                    level.bossAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.MYSTERY_HAT:
                    level.bossAttackProbability[1] = 20;
                    break;
                case BOSS_ATTACK_TYPE.MOVE_BOMB:
                    level.bossAttackProbability[1] = 14;
                    break;
                default:
                    level.bossAttackProbability[1] = 0;
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same table as the normal attack helper but writes bossAngryAttackProbability[1].
    /// For example, MYSTERY_HAT sets 20 and an unlisted type sets 0.
    /// </summary>
    void IntegrationBossAngryAttackProbabilityIndex(int Type, BOSS_ATTACK_TYPE witchbossType )
    {
        if (Type == 1)
        {
            switch (witchbossType)
            {
                case BOSS_ATTACK_TYPE.LINE_BOMB:
                    level.bossAngryAttackProbability[1] = 2;
                    break;
                case BOSS_ATTACK_TYPE.DOUNUT:
                    level.bossAngryAttackProbability[1] = 15;
                    break;
                case BOSS_ATTACK_TYPE.CAGE:
                    level.bossAngryAttackProbability[1] = 9;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_1:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_2:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_3:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_4:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_5:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_6:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.MYSTERY_HAT:
                    level.bossAngryAttackProbability[1] = 20;
                    break;
                case BOSS_ATTACK_TYPE.MOVE_BOMB:
                   level.bossAngryAttackProbability[1] = 14;
                    break;
                default:
                    level.bossAngryAttackProbability[1] = 0;
                    break;
            }
        }
        else
        {
            switch (witchbossType)
            {
                case BOSS_ATTACK_TYPE.LINE_BOMB:
                    level.bossAngryAttackProbability[1] = 2;
                    break;
                case BOSS_ATTACK_TYPE.DOUNUT:
                    level.bossAngryAttackProbability[1] = 15;
                    break;
                case BOSS_ATTACK_TYPE.CAGE:
                    level.bossAngryAttackProbability[1] = 9;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_1:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_2:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_3:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_4:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_5:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.PANCAKE_6:
                    level.bossAngryAttackProbability[1] = 6;
                    break;
                case BOSS_ATTACK_TYPE.MYSTERY_HAT:
                    level.bossAngryAttackProbability[1] = 20;
                    break;
                case BOSS_ATTACK_TYPE.MOVE_BOMB:
                    level.bossAngryAttackProbability[1] = 14;
                    break;
                default:
                    level.bossAngryAttackProbability[1] = 0;
                    break;
            }
        }
    }

    void lollipop_DataUpdate()
    {

    }

    /// <summary>
    /// Flips a row-major index vertically on a board nine wide and nine tall: x stays the same and
    /// row y becomes 8 - y. Example: 10 is x 1, y 1 and returns 1 + 7 * 9 = 64, and 0 returns 72.
    /// For indices 0 to 80, applying it twice gives back the input.
    /// </summary>
    int ConvertFlipYIndex(int index)
    {
        Point p = new Point(index % 9, index / 9);
        return p.x + (8 - p.y) * 9;
    }

    private void SetEditorConditions()
    {
    }

    /// <summary>
    /// JsonWriter writes line breaks and tabs inside string values as backslash-n and backslash-t.
    /// The Replace calls delete those two-character sequences, so a value written as "a\nb" is
    /// saved as "ab". Whitespace between tokens is not targeted.
    /// </summary>
    private string FixedDataFormatUpdate(Data.Level lv)
    {
        string json = JsonWriter.Serialize(lv);
        json = json.Replace("\\n", string.Empty);
        json = json.Replace("\\t", string.Empty);
        return json;
    }
}
