/*
 * Runs the daily reward pick. On entry, cells are filled in a random visiting order from one of
 * two reward tables, chosen by whether a specific level is opened. Tapping a cell disables every
 * cell, credits its reward to the Wallet, stores the next reward date and re-registers the daily
 * alarm if enabled. The remaining cells are then revealed one by one before the popup closes.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;
using BMCommon;
using System.Collections.Generic;
using Data;

public class DailyPopupHandler : MonoBehaviour, IPopupWnd {
    public List<DailyCell> dailyCells;

	/// <summary>
	/// Both tables have nine entries. The i-th cell visited gets entry i, so the random order only
	/// shuffles which cell shows which reward.
	/// </summary>
	static int[] DAILY_REWARDS_BASIC = {5, 10, 15, 20, 25, 30, 35, 40, 45};
	static int[] DAILY_REWARDS = {1, 1, 1, 10, 15, 20, 25, 30, 50};

    void Awake() {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange() {

    }

    public void OnEnterPopup(object param) {
        int i = 0;

		// The basic coin table applies until levels[8] of themes[1].episodes[0] is opened. After
		// that, the first three cells visited get items and the rest get coins from DAILY_REWARDS
		// starting at index 3.
		bool isBasic = !DataContainer<Root>.Data.themes[1].episodes[0].levels[8].Opened;        
        BMTool.ExecuteForEachRandomIndex(0, DAILY_REWARDS.Length-1, rn => {            
			if(isBasic) {
				this.dailyCells[rn].Reset(DAILY_ITEM_TYPE.COIN, DAILY_REWARDS_BASIC[i]);
			} else {
                switch (i) {
                    case 0:
                        this.dailyCells[rn].Reset(DAILY_ITEM_TYPE.EXTRA_MOVE, 1);
                        break;
                    case 1:
                        this.dailyCells[rn].Reset(DAILY_ITEM_TYPE.HAMMER, 1);
                        break;
                    case 2: {
                            // Random.Range with int arguments excludes the maximum, so this picks
                            // 0 or 1 with even odds.
                            int randomValue = Random.Range(0, 2);
                            if (randomValue == 0) {
                                this.dailyCells[rn].Reset(DAILY_ITEM_TYPE.HONEY_BRUSH, 1);
                            } else {
                                this.dailyCells[rn].Reset(DAILY_ITEM_TYPE.HONEY_STICK, 1);
                            }
                        }
                        break;                        
                    default:
                        this.dailyCells[rn].Reset(DAILY_ITEM_TYPE.COIN, DAILY_REWARDS[i]);
                        break;
                }			
			}
			this.dailyCells[rn].GetComponent<BoxCollider>().enabled = true;

			++i;
			return true;
		});

        BMSoundHelper.Play("popup");
    }

    public void OnLeavePopup() {
		
    }

    void OnClickCell(tk2dUIItem item) {
        Debugger.Assert(item != null, "DailyPopupHandler.OnClickCell : item is null");

        DailyCell dailyCell = item.GetComponent<DailyCell>();
        dailyCell.IsOpened = true;
        dailyCell.SelectedCell();

        // 모두 작동하지 않도록 설정
		for(int n=0; n<dailyCells.Count; ++n)
			dailyCells[n].GetComponent<BoxCollider>().enabled = false;

        // Maps the cell type to its Wallet item id and credits RewardCount; any other type credits
        // nothing.
        switch (dailyCell.Type) {
            case DAILY_ITEM_TYPE.COIN:
                Wallet.Gain("coin", dailyCell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.HONEY_BRUSH:
                Wallet.Gain("honey_brush", dailyCell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.HONEY_STICK:
                Wallet.Gain("honey_stick", dailyCell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.EXTRA_MOVE:
                Wallet.Gain("extra_move", dailyCell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.HAMMER:
                Wallet.Gain("hammer", dailyCell.RewardCount, "daily");
                break;
        }

        Wallet.Save();

        // save next daily reward date
        PlayerPrefs.SetString("dailyRewardDate", System.DateTime.Now.AddDays(1).ToString("yyyy/MM/dd HH:mm:ss"));
        PlayerPrefs.Save();

        // The alarm is re-registered only when daily alarms are enabled, after the next reward
        // date has been saved.
        if (JPMAlarm.HasReceiveDaily == true)
        {
            JPMAlarm.RegisterDaily();
        }

        StartCoroutine( CoOpenCells( 1.3f, () => {
            Scene.ClosePopup( "DailyPopup" );
        }));
	}

    /// <summary>
    /// Waits startDelay, then marks each unopened cell opened 0.14 s apart, waits one more second
    /// and calls the callback. With 8 unopened cells, that is 1.3 + 8 × 0.14 + 1 ≈ 3.4 s before the
    /// popup closes.
    /// </summary>
    IEnumerator CoOpenCells(float startDelay, System.Action callback) {
		Debugger.Assert( callback != null, "DailyPopupHandler.CoOpenCells : Callback is null." );

		yield return new WaitForSeconds( startDelay );

		for(int n=0; n<dailyCells.Count; ++n) {
			if( dailyCells[n].IsOpened )
				continue;
			
			dailyCells[n].IsOpened = true;
			yield return new WaitForSeconds( 0.14f );
		}

		yield return new WaitForSeconds( 1f );

		callback();
	}
}
