/*
 * Drives the cloud save/load screen: the TYPE passed on entry picks the save or load panel and
 * which four text meshes show local and cloud progress. After the popup has entered, LoadData
 * fills the local column from in-memory game data and downloads the cloud copy, keeping the scene
 * locked until the download callback runs. Save serializes a new UserData and uploads it. Load
 * asks for confirmation through DataSyncConfirmPopup and, on "load", copies the downloaded
 * userData into game data, wallet and PlayerPrefs, reinitialises, and switches to WorldScene once
 * the success popup closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class DataSyncPopupHandler : MonoBehaviour, IPopupWnd
{
    public enum TYPE
    {
        SAVE,
        LOAD
    }

    public GameObject save;
    public GameObject load;
    public GameObject loadBtn;

    public tk2dTextMesh[] saveTexts;
    public tk2dTextMesh[] loadTexts;

    private TYPE syncType;
    
    /// <summary>
    /// These alias whichever panel's texts Setup picked, and OnLeavePopup writes to them, so Setup
    /// must have run first.
    /// </summary>
    private tk2dTextMesh localTime;
    private tk2dTextMesh localStage;
    private tk2dTextMesh cloudTime;
    private tk2dTextMesh cloudStage;
    
    /// <summary>
    /// Set only by a successful download, so it keeps its earlier value when a later download does
    /// not return OK.
    /// </summary>
    private UserData userData;
    
    public void DoDataExchange()
    { }
    
    public void OnEnterPopup(object param)
    {
        syncType = (TYPE)param;

        Setup();
    }
    
    public void OnDidEnterPopup()
    {
        LoadData();
    }
    
    public void OnLeavePopup()
    {
        // The texts are blanked so the next opening shows nothing until LoadData fills them.
        localTime.text = string.Empty;
        localStage.text = string.Empty;
        cloudTime.text = string.Empty;
        cloudStage.text = string.Empty;
    }

    // Prototype Event Methods
    public void OnEscape()
    {
        if (Scene.IsPopupShowing || Scene.IsPopupClosing) return;

        Scene.ClosePopup("DataSyncPopup");
    }

    private void Setup()
    {
        switch (syncType)
        {
            case TYPE.SAVE:
                {
                    save.SetActive(true);
                    load.SetActive(false);

                    // Each array is read by fixed position (0 local time, 1 local stage, 2 cloud
                    // time, 3 cloud stage), so both arrays need at least four entries in that
                    // order.
                    localTime = saveTexts[0];
                    localStage = saveTexts[1];
                    cloudTime = saveTexts[2];
                    cloudStage = saveTexts[3];
                    break;
                }
            case TYPE.LOAD:
                {
                    save.SetActive(false);
                    load.SetActive(true);

                    localTime = loadTexts[0];
                    localStage = loadTexts[1];
                    cloudTime = loadTexts[2];
                    cloudStage = loadTexts[3];
                    break;
                }
        }
    }

    private void LoadData()
    {
        Scene.Lock(true, "Loading");

        // The local "time" is the current clock, printed as the date on one line and the time on
        // the next, not a stored save time.
        localTime.text = DateTime.Now.ToString("yyyy-MM-dd\nHH:mm:ss");
        localStage.text = "Stage_" + GetCurrentLevel().GlobalIndex;
        // The load button stays hidden until a download succeeds and userData is set.
        loadBtn.SetActive(false);

        // Only OK and FILE_NOT_FOUND change the texts. Any other result leaves the cloud column
        // blank and the button hidden, but the scene is still unlocked.
        DataSync.Download((DataSync.RESULT result, string data) =>
        {
            if (result == DataSync.RESULT.OK)
            {
                userData = JsonReader.Deserialize<UserData>(data);

                cloudTime.text = userData.updatedTime;
                // The cloud stage is derived from the downloaded save's cleared levels, while the
                // local stage comes from the current theme.
                cloudStage.text = "Stage_" + GetCurrentLevelGlobalIndex();
                loadBtn.SetActive(true);
            }
            else if (result == DataSync.RESULT.FILE_NOT_FOUND)
            {
                cloudTime.text = "No data";
                loadBtn.SetActive(false);
            }

            Scene.Unlock();
        });
    }

    /// <summary>
    /// Counts cleared levels in every theme up to the last opened one, plus one. The scan stops at
    /// the first closed theme, so later themes are ignored, and theme 0 is counted even when
    /// closed. Example: themes 0 and 1 opened and theme 2 closed, with 5 and 2 cleared levels,
    /// gives 1 + 5 + 2 = 8.
    /// </summary>
    private int GetCurrentLevelGlobalIndex()
    {
        var lastOpenedThemeIndex = 0;
        var globalIndex = 1;

        for (var i = 0; i < userData.themes.Length; ++i)
        {
            if (userData.themes[i].IsOpened == false)
                break;

            lastOpenedThemeIndex = i;
        }

        for (var i = 0; i <= lastOpenedThemeIndex; ++i)
        {
            for (var j = 0; j < userData.themes[i].levels.Length; ++j)
            {
                if (userData.themes[i].levels[j].Cleared == true)
                    ++globalIndex;
            }
        }

        return globalIndex;
    }
    
    /// <summary>
    /// Returns the highest-index level in the current theme that is opened and has GlobalIndex no
    /// greater than WorldSceneHandler.lastLevel, or level 0 when none match.
    /// </summary>
    private Data.Level GetCurrentLevel()
    {
        Data.Level level;

        var lastOpenedStageIndex = 0;

        for (var i = 0; i < DataContainer<Data.Root>.Data.currentTheme.levels.Length; ++i)
        {
            if (DataContainer<Data.Root>.Data.currentTheme.levels[i].Opened
                && DataContainer<Data.Root>.Data.currentTheme.levels[i].GlobalIndex <= WorldSceneHandler.lastLevel)
            {
                // This Index is then used to index the levels array, so it must equal the level's
                // position there.
                lastOpenedStageIndex = DataContainer<Data.Root>.Data.currentTheme.levels[i].Index;
            }
        }

        level = DataContainer<Data.Root>.Data.currentTheme.levels[lastOpenedStageIndex];
        
        return level;
    }
    
    /// <summary>
    /// Overwrites local progress with userData: the game record, each theme's reward and opened
    /// flags, and each level's grade, score, cleared flag and fail streak, then wallet counts and
    /// daily-reward prefs. Themes and levels are matched by position, so the local arrays must be
    /// at least as long as the saved ones.
    /// </summary>
    private void SetDataRoot()
    {
        DataContainer<Data.Root>.Data.gameData.record = userData.gameData;
        DataContainer<Data.Root>.Data.gameData.SaveContext();

        for (int i = 0; i < userData.themes.Length; ++i)
        {
            Data.Theme theme = DataContainer<Data.Root>.Data.themes[i];
            UserData.Theme d_theme = userData.themes[i];

            theme.record.GainedReward = d_theme.GainedReward;
            theme.record.IsOpened = d_theme.IsOpened;
            theme.SaveContext();

            for (int j = 0; j < d_theme.levels.Length; ++j)
            {
                theme.levels[j].record.Grade = d_theme.levels[j].Grade;
                theme.levels[j].record.Score = d_theme.levels[j].Score;
                theme.levels[j].record.Cleared = d_theme.levels[j].Cleared;
                theme.levels[j].record.StraightFailCount = d_theme.levels[j].StraightFailCount;
                theme.levels[j].SaveContext();
            }
        }

        // Each saved item is matched to the local one by id; local items the save lacks keep their
        // counts.
        for (int i = 0; i < userData.items.Count; ++i)
        {
            PriveLio.InventoryItem temp_item = PriveLio.Wallet.Get(userData.items[i].id);
            temp_item.count = userData.items[i].count;
        }

        // Saves the wallet once, after all counts have been set.
        PriveLio.Wallet.Save();

        PlayerPrefs.SetString("dailyRewardDate", userData.dailyRewardDate);
        PlayerPrefs.SetInt("dailyRewardIndex", userData.dailyRewardIndex);
    }

    // Button Click Methods
    public void OnClickClose()
    {
        Scene.ClosePopup("DataSyncPopup");
    }
    
    public void OnClickSave()
    {
        BMSoundHelper.Play("button_click");

        Scene.Lock(true, "Loading");

        // Nothing is copied into this object here, so the upload contains whatever the UserData
        // constructor fills in.
        UserData saveUserData = new UserData();
        var json = JsonWriter.Serialize(saveUserData);

        // On any result other than OK the popup stays open and only the lock is released.
        DataSync.Upload(json, (DataSync.RESULT result) => {
            if (result == DataSync.RESULT.OK)
            {
                string tempValue = "Stage_" + GetCurrentLevel().GlobalIndex;
                DWATTHelper.logEvent("DataSync", tempValue, "save");
                
                Scene.ClosePopup("DataSyncPopup");
                Scene.ShowPopup("DataSyncSuccessPopup", DataSyncSuccessPopupHandler.TYPE.SAVE);
            }

            Scene.Unlock();
        });
    }

    public void OnClickLoad()
    {
        BMSoundHelper.Play("button_click");

        // The confirm popup's close value decides the outcome: "load" applies the save, "later"
        // closes this popup too, and anything else leaves it open.
        Scene.ShowPopup("DataSyncConfirmPopup", DataSyncConfirmPopupHandler.TYPE.CONFIRM, delegate (object closeType) {
            if ((string)closeType == "load")
            {
                // The order is to write the save into local records, then reinitialise the data
                // container, then swap popups.
                SetDataRoot();
                DataContainer<Data.Root>.Data.Initialize();

                Scene.ClosePopup("DataSyncPopup");
                // The scene change to WorldScene happens only in this close callback of the
                // success popup.
                Scene.ShowPopup("DataSyncSuccessPopup", DataSyncSuccessPopupHandler.TYPE.LOAD,
                delegate (object successType)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("moveType", "NONE");
                    param.Add("dataSync", "NONE");
                    Scene.ChangeTo("WorldScene", param);
                });

                // The logged stage comes from userData, matching the value the cloud column
                // showed.
                string tempValue = "Stage_" + GetCurrentLevelGlobalIndex();
                DWATTHelper.logEvent("DataSync", tempValue, "load");
            }
            else if ((string)closeType == "later")
            {
                Scene.ClosePopup("DataSyncPopup");
            }
        });
    }
}
