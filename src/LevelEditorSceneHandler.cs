/*
 * Scene handler for a level editor that holds references to the editor's UI (spawn toggles, item
 * palettes, condition editors, labels) and a fixed 9x9 board. Its scene lifecycle methods are
 * empty. The only working logic is a private migration routine that rewrites level JSON files on
 * disk with their double-life settings reset.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System.IO;
using UnityEngine.UI;

public class LevelEditorSceneHandler : SingletonMonoBehaviour<LevelEditorSceneHandler>, IGameScene, IHandlerBase
{
	[SerializeField] Camera cam;
	[SerializeField] GameObject curtain;
	const float CELL_GAP_DISTANCE = 66.6f;
	const float KEYBOARD_INPUT_DELAY = 0.4f;
	public Transform cellContainer;
	public LECell cellMold;
	public Toggle[] defaultSpawnToggles;
	public Toggle[] treasureSpawnToggles;
	public Toggle[] chameleonSpawnToggles;
	public Toggle[] yetiballSpawnToggles;
	public Toggle[] blockerSpawnToggles;
	public Toggle[] glazerSpawnToggles;
	public LEItem[] pieces, panels;
	public LEItem shade, etc;
	public LEItem[] portal;
	public EditLevelConditions conditions;
	public EditWinningConditions winningConditions;
	public Text levelInfoLabel;
	public Text modifedLabel;


	Data.Level level;
	/// <summary>
	/// The setter also copies the index into conditions.levelIndex, so conditions must be assigned
	/// before LevelIdx is set or the setter throws.
	/// </summary>
	int LevelIdx {
		get{ return levelIdx; }
		set{ levelIdx = value; conditions.levelIndex = levelIdx; Debug.Log("LevelIdx : " + value); } 
	}
	int levelIdx;



	readonly Point boardSize = new Point (9, 9);

	List<LECell> cells = new List<LECell> ();
	List<LEItem> tools = new List<LEItem> ();
	bool needContinuousKey;
	float inputHoldSec;

	public void DoDataExchange ()
	{
	}

	public void OnEnterScene (object param)
	{
	}

	/// <summary>
	/// Rewrites files 1.txt through 1000.txt in place. A missing or unreadable file throws and ends
	/// the loop, and the files already written stay rewritten.
	/// </summary>
	private void DataMigration()
	{
		string origin = "Assets/Data/text/B/split";
		for (int i = 0; i < 1000; i++) {
			string file = string.Format ("{0}/{1}.txt", origin, i + 1);
			Debug.Log ("LevelEditorSceneHandler.LoadLevel : " + file);
			Data.Level level = JsonReader.Deserialize<Data.Level> (System.IO.File.ReadAllText (file));
			level.doubleLifeEnable = false;
			level.doubleLifeGenerateInterval = 0;
			level.doubleLifeMinNumber = 0;
			level.doubleLifeMaxNumber = 0;
			level.doubleLifeGenerateCount = 0;
			// Stores an empty array rather than null, so the serialized JSON keeps the field as an
			// empty list.
			level.doubleLifeSpawnColumn = new List<int> ().ToArray ();
			string json = JsonWriter.Serialize (level);
			System.IO.File.WriteAllText (file, json);
			Debug.Log ("LevelEditorSceneHandler.SaveLevelToFile : " + file);
		}

	}

	public void OnLeaveScene ()
	{
		
	}
}
