/*
 * Converts a numbered set of level JSON files into remapped copies. Each file is read and
 * deserialized into Data.Level, then passed through the sibling CustomSerialize component. Old
 * panel and piece codes are rewritten to new ones, and the result is saved under the same number
 * in another folder. Both lookup tables are filled in Start and are the shared state every
 * remapping method reads. Convertor runs the remaps in a fixed order. A code missing from a table
 * is left as it is and only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System.IO;


[RequireComponent(typeof(CustomSerialize))]
public class CustomJsonLoader : MonoBehaviour
{
    /// <summary>
    /// RequireComponent adds a CustomSerialize to the same GameObject but does not assign this
    /// field. It must be set in the Inspector, or Convertor fails with a NullReferenceException on
    /// the first level it loads.
    /// </summary>
    public CustomSerialize customSerialize;

    public int FileCnt;

    /// <summary>
    /// Destination folder, a relative path resolved against the process working directory. It must
    /// already exist, because File.WriteAllText does not create folders.
    /// </summary>
    public string toTextPath = "Assets/Data/text/Convert/B/split";
    /// <summary>
    /// Source folder. Reading here and writing elsewhere lets the button be pressed again without
    /// mapping codes twice, which would happen if both paths were the same.
    /// </summary>
    public string fromTextPath = "Assets/Data/text/B/split";

    /// <summary>
    /// Old panel code to new panel code. Keys 5, 6, 22, 26, 27 and 42 have no entry, so cells
    /// holding them keep their value.
    /// </summary>
    public Dictionary<int, int> IntegrationIndex_Panel = new Dictionary<int, int>();
    /// <summary>
    /// Old piece code to new piece code, shared by the board, steal-piece, spreader and
    /// regeneration remaps. Keys 18 and 19 have no entry.
    /// </summary>
    public Dictionary<int, int> IntegrationIndex_Piece = new Dictionary<int, int>();

    /// <summary>
    /// Shape of one panelInfos string as read by JsonFx. PieceInfo is a flat list read in groups of
    /// three, and the first value of each group is a piece code.
    /// </summary>
    public class PieceEntry
    {
        public int[] PieceInfo { get; set; }
    }
	
	private void Start () 
	{
        // Dictionary.Add throws on a repeated key, so each table can be filled only once per
        // component instance.
        SetIntegrationIdx_Panel();
        SetIntegrationIdx_Piece();
	}

    /// <summary>
    /// All keys are distinct and all values are distinct, so no two old codes collapse onto one new
    /// code. Example: old panel 23 becomes 2, and old 38 becomes 55.
    /// </summary>
    private void SetIntegrationIdx_Panel()
    {
        IntegrationIndex_Panel.Add(0, 0);
        IntegrationIndex_Panel.Add(1, 1);
        IntegrationIndex_Panel.Add(23, 2);
        IntegrationIndex_Panel.Add(17, 3);
        IntegrationIndex_Panel.Add(32, 4); 
        IntegrationIndex_Panel.Add(2, 5); 
        IntegrationIndex_Panel.Add(4, 6);
        IntegrationIndex_Panel.Add(7, 7);
        IntegrationIndex_Panel.Add(3, 8);
        IntegrationIndex_Panel.Add(8, 9);
        IntegrationIndex_Panel.Add(9, 10);
        IntegrationIndex_Panel.Add(10, 11);
        IntegrationIndex_Panel.Add(11, 12);
        IntegrationIndex_Panel.Add(12, 13);
        IntegrationIndex_Panel.Add(13, 14);
        IntegrationIndex_Panel.Add(14, 15);  
        IntegrationIndex_Panel.Add(15, 16);
        IntegrationIndex_Panel.Add(16, 17);
        IntegrationIndex_Panel.Add(18, 18);
        IntegrationIndex_Panel.Add(19, 19);
        IntegrationIndex_Panel.Add(20, 20);
        IntegrationIndex_Panel.Add(21, 21);
        IntegrationIndex_Panel.Add(45, 22);
        IntegrationIndex_Panel.Add(46, 23); 
        IntegrationIndex_Panel.Add(47, 24);
        IntegrationIndex_Panel.Add(48, 25);
        IntegrationIndex_Panel.Add(24, 26);
        IntegrationIndex_Panel.Add(25, 27);
        IntegrationIndex_Panel.Add(28, 28);
        IntegrationIndex_Panel.Add(29, 29); 
        IntegrationIndex_Panel.Add(30, 30);
        IntegrationIndex_Panel.Add(31, 31);
        IntegrationIndex_Panel.Add(33, 32); 
        IntegrationIndex_Panel.Add(34, 33); 
        IntegrationIndex_Panel.Add(35, 34); 
        IntegrationIndex_Panel.Add(36, 35);
        IntegrationIndex_Panel.Add(37, 38); 
        IntegrationIndex_Panel.Add(39, 40);
        IntegrationIndex_Panel.Add(40, 41);
        IntegrationIndex_Panel.Add(41, 42);
        IntegrationIndex_Panel.Add(43, 44);
        IntegrationIndex_Panel.Add(44, 45);
        IntegrationIndex_Panel.Add(38, 55);
    }

    /// <summary>
    /// Keys and values are distinct here as well. Example: old piece 15 becomes 5, and old piece 5
    /// becomes 8.
    /// </summary>
    private void SetIntegrationIdx_Piece()
    {
        IntegrationIndex_Piece.Add(0, 0);
        IntegrationIndex_Piece.Add(1, 1);
        IntegrationIndex_Piece.Add(2, 2);
        IntegrationIndex_Piece.Add(3, 3);
        IntegrationIndex_Piece.Add(4, 4);
        IntegrationIndex_Piece.Add(15, 5);
        IntegrationIndex_Piece.Add(29, 6);
        IntegrationIndex_Piece.Add(28, 7);
        IntegrationIndex_Piece.Add(5, 8);
        IntegrationIndex_Piece.Add(6, 9);
        IntegrationIndex_Piece.Add(16, 10);
        IntegrationIndex_Piece.Add(20, 11);
        IntegrationIndex_Piece.Add(21, 12);
        IntegrationIndex_Piece.Add(7, 14);
        IntegrationIndex_Piece.Add(8, 15);
        IntegrationIndex_Piece.Add(9, 19);
        IntegrationIndex_Piece.Add(10, 20);
        IntegrationIndex_Piece.Add(11, 21);
        IntegrationIndex_Piece.Add(12, 22);
        IntegrationIndex_Piece.Add(13, 23);
        IntegrationIndex_Piece.Add(14, 24);
        IntegrationIndex_Piece.Add(17, 26); 
        IntegrationIndex_Piece.Add(22, 27);
        IntegrationIndex_Piece.Add(23, 28);
        IntegrationIndex_Piece.Add(24, 29);
        IntegrationIndex_Piece.Add(25, 30);
        IntegrationIndex_Piece.Add(27, 31);
        IntegrationIndex_Piece.Add(26, 34);
    }



    /// <summary>
    /// Rewrites the board in place over cells 0 to 80 of panels and of pieces, so both arrays need
    /// at least 81 entries. Each cell is looked up once, so a written value is never mapped again:
    /// old piece 2 becomes 5 and does not then turn into 8.
    /// </summary>
    private void ChgIntegrationIndex(Data.Level levels)
    {
        int panel_value = 0;
        bool panelfound = false;
        //Part1.Panel
        for (int idx = 0; idx < 81; idx++)
        {
            panelfound = IntegrationIndex_Panel.TryGetValue(levels.panels[idx], out panel_value);

            if (panelfound)
            {
                levels.panels[idx] = panel_value;
                Debug.Log("Success Panel_Chg - Pos :" + idx + " Old_idx :" + levels.panels[idx] + " New_idx :" + panel_value);
            }
            else
            {
                Debug.Log("NOT Find Panel_index :" + levels.panels[idx] + " Index pos:" + idx);
            }
        }

        //Part2.Pieces
        int piece_value = 0;
        bool piecefound = false;
        for (int idx = 0; idx < 81; idx++)
        {
            piecefound = IntegrationIndex_Piece.TryGetValue(levels.pieces[idx], out piece_value);

            if (piecefound)
            {
                levels.pieces[idx] = piece_value;
                Debug.Log("Success Piece_Chg - Pos :" + idx + " Old_idx :" + levels.pieces[idx] + " New_idx :" + piece_value);
            }
            else
            {
                Debug.Log("NOT Find Piece_index :" + levels.pieces[idx] + " Index pos:" + idx);
            }
        }
    }

    /// <summary>
    /// specificBlockGenerate is read as pairs. Only even positions hold piece codes and are
    /// remapped; odd positions are left alone. A null array is skipped, and with an odd length the
    /// last even position is still processed.
    /// </summary>
    private void ChgIntegrationStealPiece(Data.Level levels)
    {
        int pindex = 0;
        bool bfound = false;

        if (levels.specificBlockGenerate != null)
        {
            int pieceInfo = 0;

            int cnt = levels.specificBlockGenerate.Length;

            for (int idx = 0; idx < cnt; idx += 2)
            {
                pieceInfo = levels.specificBlockGenerate[idx];

                // Zero and negative values are not looked up. Zero maps to itself in the table
                // anyway.
                if (pieceInfo > 0)
                {
                    bfound = IntegrationIndex_Piece.TryGetValue(pieceInfo, out pindex);
                    if (bfound)
                    {
                        levels.specificBlockGenerate[idx] = pindex;
                        Debug.Log("Success Piece_Chg - Pos :" + idx + " Old_idx :" + pieceInfo + " New_idx :" + pindex);
                    }
                    else
                    {
                        Debug.Log("NOT Find Piece_index :" + pieceInfo + " Index pos:" + idx);
                    }
                }
            }
        }
    }

    private void ChgblockSpreaderGeneratePieceIndex(Data.Level level)
    {
        int pindex = 0;
        bool bfound = false;

        bfound = IntegrationIndex_Piece.TryGetValue(level.blockSpreaderGeneratePiece, out pindex);
        if (bfound)
        {
            level.blockSpreaderGeneratePiece = pindex;
        }
    }

    /// <summary>
    /// Remaps piece codes stored inside the panelInfos JSON strings, but only when some cell holds
    /// old piece 5 or old panel 32; otherwise panelInfos is untouched. It must run before
    /// ChgIntegrationIndex, which turns piece 5 into 8 and panel 32 into 4, after which this check
    /// would no longer match.
    /// </summary>
    private void ChgIntegrationregenPiece(Data.Level levels)
    {
        int pindex = 0;
        bool bfound = false;

        bool bFindRegenerate = false; ;
        //Part2.Pieces
        for (int idx = 0; idx < 81; idx++)
        {
            if ((levels.pieces[idx] == 5) || //Piece_Spiral
                (levels.panels[idx] == 32) //P_Hole Find
                )
            {
                bFindRegenerate = true;
                break;
            }
        }
        if (bFindRegenerate)
        {
            int pieceInfo = 0;
            PieceEntry _PieceEntry;

            // Example: PieceInfo [15, 2, 3, 29, 0, 1] becomes [5, 2, 3, 6, 0, 1]. The second and
            // third values of each triple are not remapped.
            for (int idx = 0; idx < 81; idx++)
            {
                if (levels.panelInfos != null)
                {
                    string panelInfo = levels.panelInfos[idx];
                    if (panelInfo != string.Empty)
                    {
                        _PieceEntry = JsonFx.Json.JsonReader.Deserialize<PieceEntry>(levels.panelInfos[idx]);
                        if (_PieceEntry.PieceInfo != null)
                        {
                            if (_PieceEntry.PieceInfo.Length > 0)
                            {
                                for (int count = 0; count < _PieceEntry.PieceInfo.Length; count += 3)
                                {
                                    pieceInfo = _PieceEntry.PieceInfo[count];
                                    bfound = IntegrationIndex_Piece.TryGetValue(pieceInfo, out pindex);
                                    if (bfound)
                                    {
                                        _PieceEntry.PieceInfo[count] = pindex;
                                        // The entry is serialized again after each successful
                                        // change, so the final write holds every remapped value.
                                        levels.panelInfos[idx] = JsonWriter.Serialize(_PieceEntry);
                                        Debug.Log("Success bFindRegenInfoChg - Pos :" + idx + " Old_idx :" + pieceInfo + " New_idx :" + pindex);
                                    }
                                    else
                                    {
                                        Debug.Log("NOT Find bFindRegenInfoChg :" + pieceInfo + " Index pos:" + idx);
                                    }
                                    Debug.Log("xPiece -Chg :" + levels.Index);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each file: read, deserialize, run through CustomSerialize, apply the four remaps, then
    /// serialize and write. File.ReadAllText throws when a numbered file is missing, which ends the
    /// loop, and files already written stay written. A file that deserializes to null is skipped
    /// and nothing is written for it.
    /// </summary>
    public void Convertor()
    {
        for (int fileInx = 1; fileInx <= FileCnt; fileInx++)
        {
            string textPath_from = string.Format("{0}/{1}.txt", fromTextPath, fileInx);
            string textPath_to = string.Format("{0}/{1}.txt", toTextPath, fileInx);
            string textData = System.IO.File.ReadAllText(textPath_from);
            Data.Level databuf = JsonFx.Json.JsonReader.Deserialize<Data.Level>(textData);
            if (databuf != null)
            {
                Debug.Log(textPath_from + " -> " + textPath_to);
                Data.Level _Returnlevel = customSerialize.Integration_DataUpLoad(databuf);

                ChgIntegrationStealPiece(_Returnlevel);

                ChgIntegrationregenPiece(_Returnlevel);

                // Runs after the regeneration remap because it overwrites the old codes that remap
                // tests for.
                ChgIntegrationIndex(_Returnlevel);

                ChgblockSpreaderGeneratePieceIndex(_Returnlevel);

                string stringbuf = customSerialize.FixDataCustomSerialize(_Returnlevel);
                System.IO.File.WriteAllText(textPath_to, stringbuf);
            }
        }
    }
    
    public void OnGUI()
    {
        // The button is drawn on every GUI pass, and a click runs the whole conversion
        // synchronously inside that event.
        if (GUILayout.Button("Chg Integration_Level Data "))
        {
            Convertor();
        }
    }
}
