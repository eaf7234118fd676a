/*
 * Covers start-up from the first scene to the title and the reading of saved level records into
 * the shared data tree. The title tests check the title's form, its music, that there is a single
 * Director, the quit path, and the paging of the how-to-play popup. The data test saves cleared
 * records, resets the engine and initializes again, then checks which levels are open and what the
 * star and clear totals are.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class TitleTests : PlayerTest
{
	[Fact]
	public void StartRunsFromTheFirstSceneToTheEnteredTitle()
	{
		BMSoundHelper.StopBGM();
		Player.Start();
		Engine.Run(2f);
		Assert.Equal("MainScene", Application.loadedLevelName);
		Assert.Equal("MainScene", Scene.CurrentScene());
		Assert.True(Find<MainSceneHandler>().form.activeSelf);
		Assert.True(BMSoundHelper.IsPlaying("intro_bgm"));
		Assert.Single(Object.FindObjectsOfType<Director>());
		Player.Command("back");
		Assert.Equal(new[] { "QuitPopup" }, Scene.OpenPopups());
		Player.Command("tap QuitPopupHandler.OnClickQuit");
		Assert.True(Engine.QuitRequested);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HowToPlayPagesForwardToItsLastPage()
	{
		Player.Start();
		Scene.ShowPopup("HowToPlayPopup");
		Engine.Run(1f);
		var popup = Find<HowToPlayPopupHandler>();
		// Four presses of Next move from page 1 to page 5. A fifth press then gets a non-empty
		// command result, because its button is hidden.
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal("", Player.Command("tap HowToPlayPopupHandler.OnClickNext btnNext"));
			Engine.Run(0.5f);
		}
		Assert.Equal("5/5", popup.pageNum.text);
		Assert.False(popup.btnNext.activeSelf);
		Assert.NotEqual("", Player.Command("tap HowToPlayPopupHandler.OnClickNext btnNext"));
		Player.Command("tap HowToPlayPopupHandler.OnClickOk btnOk");
		Assert.False(Scene.IsPopupOpen());
	}
}

public class DataTests : PlayerTest
{
	static Data.Root Root { get { return DataContainer<Data.Root>.Data; } }

	/// <summary>
	/// Saves the record, so an Initialize after Engine.Reset reads the record back from stored
	/// data.
	/// </summary>
	static void Clear(Data.Level level, int grade)
	{
		level.record.Cleared = true;
		level.record.Grade = grade;
		level.SaveContext();
	}

	[Fact]
	public void InitializeReadsSavedRecordsIntoTheTree()
	{
		Root.Initialize();
		var levels = Root.themes[0].levels;
		// The themes hold 1305 levels in all, and the last level's GlobalIndex equals that count.
		// A baseIndex of 15 for the second theme means the first theme holds 15 levels.
		Assert.Equal(1305, Root.themes.Sum(t => t.levels.Length));
		Assert.Equal(1305, Root.themes[24].levels.Last().GlobalIndex);
		Assert.Equal(15, Root.themes[1].baseIndex);
		Assert.True(levels[0].Opened);
		Assert.False(levels[1].Opened);

		Clear(levels[0], 3);
		Clear(levels[1], 2);
		Clear(Root.themes[1].levels[0], 1);
		Engine.Reset();
		Root.Initialize();

		// Clearing levels one and two opens the third but not the fourth, and clearing the second
		// theme's first level opens its second level.
		Assert.True(levels[2].Opened);
		Assert.False(levels[3].Opened);
		Assert.True(Root.themes[1].levels[1].Opened);
		// Grades 3 + 2 give 5 stars in the first theme, and the grade-1 clear in the second theme
		// brings the total to 6 over three cleared levels.
		Assert.Equal(5, Root.themes[0].StarCount);
		Assert.Equal(6, Root.TotalStarCount);
		Assert.Equal(3, Root.TotalClearedLevelCount);
		Assert.Equal(0, Root.themes[2].ClearedLevelCount);
	}
}
