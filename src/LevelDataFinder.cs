/*
 * Reads numbered level files from a folder, deserializes each one and passes it to FindLevelFile.
 * cSelectOptData holds the flags that describe what to search for.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System.IO;


[RequireComponent(typeof(CustomSerialize))]
public class LevelDataFinder : MonoBehaviour
{
    public class cSelectOptData
    {
        /// <summary>
        /// The fixed-size flag sets start all false: 27 mission flags, 7 game flags and 9 device
        /// flags. The remaining lists start empty.
        /// </summary>
        public bool[] bMissionSelectList = new bool[27];
        public List<bool> bGameSelectList = new List<bool>(new bool[7]); // 방해블럭 , 주인공, 방해솔솔, 라인, 폭발,2중폭발
        public List<bool> bDeviceSelectList = new List<bool>(new bool[9]);

        public List<bool> bPanelSelectList = new List<bool>();
        public List<bool> bPieceSelectList = new List<bool>();
        public List<bool> bShadeSelectList = new List<bool>();
        public List<bool> bEtcSelectList = new List<bool>();
        public List<bool> bBlockerSelectList = new List<bool>();

        public bool bConvoyerSelect;
        public bool bDropdirection;
        public bool bSpreader;
    }

    public cSelectOptData selectoptdata;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Files are named 1.txt up to FileMaxCnt.txt. A missing file makes File.ReadAllText throw and
    /// ends the run, and a file that deserializes to null is skipped.
    /// </summary>
    public void LevelFileLoad(int FileMaxCnt, string FilesPath)
    {
        for (int fileInx = 1; fileInx <= FileMaxCnt; fileInx++)
        {
            // 텍스트파일 찾기
            string textPath = string.Format("{0}/{1}.txt", FilesPath, fileInx);
            string textData = System.IO.File.ReadAllText(textPath);

            Data.Level databuf = JsonFx.Json.JsonReader.Deserialize<Data.Level>(textData);
            if (databuf != null)
            {
                Debug.Log("Finding : " + fileInx + "/" + FileMaxCnt);
                List<int> result = FindLevelFile(databuf);
            }
        }
    }

    bool bFindlevelFile(Data.Level lv)
    {
        bool bFind = false;
        return bFind;
    }

    List<int> FindLevelFile(Data.Level lv)
    {
        List<int> listOpt = new List<int>();


        return listOpt;
    }
}
