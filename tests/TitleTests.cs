/*
 * Covers the title scene. Start builds the common objects and loads the tables, and Init.Inited
 * counts the loaded tables, so that taps wait until all fourteen are in. It also covers file-store
 * retries, menu navigation, continuing from a save, the book scene, and a debug start. Tests that
 * change Init.Inited or debug data put the values back in finally blocks.
 */
using System.IO;
using System.Linq;
using App.Model.Master;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void StartMakesTheCommonPrefabLoadsTheTablesAndHidesContinueWithoutASave()
	{
		Game.Start();
		Assert.NotNull(Game.Get<GameManager>());
		// The shipped stage table has two stages.
		Assert.Equal(2, BaseList<Stage>.list.Count);
		Assert.False(Game.Shown("Loading"));
		Assert.False(Game.Shown("BookButton"));
		Game.Tap("TitleMenu.OnClick StartButton");
		Assert.False(Game.Shown("ContinueButton"));
		// The debug button shows only when Util.IsDebug is set.
		Assert.Equal(Util.IsDebug, Game.Shown("DebugButton"));
	}

	[Fact]
	public void LoadingAnimatesAndTapsWaitUntilAllFourteenTablesAreIn()
	{
		Game.Start();
		// With 13 of 14 tables in, the loading screen stays up and the start tap does not open
		// StartMenu.
		Init.Inited = 13;
		try
		{
			Host.Start();
			Game.Tap("TitleMenu.OnClick StartButton");
			Assert.False(Game.Shown("StartMenu"));
			var texts = new System.Collections.Generic.HashSet<string>();
			// The set holds the loading text after each second; it cycles through "", ".", "..",
			// "...".
			for (int i = 0; i < 4; i++, Engine.Run(1f)) texts.Add(Game.Text("Loading/LoadingText"));
			Assert.Equal(new[] { "", ".", "..", "..." }, texts.OrderBy(t => t));
		}
		finally { Init.Inited = 14; }
		Host.Run(0.1f);
		Assert.False(Game.Shown("Loading"));
	}

	/// <summary>
	/// Bare types whose table files are named Row.csv and Late.csv in the store folder.
	/// </summary>
	class Row : Base { }
	class Late : Base { }

	[Fact]
	public void TheFileStoreIsAskedAgainUpToFiveTimes()
	{
		Game.Start();
		var folder = Directory.CreateTempSubdirectory().FullName;
		var store = new GameObject("Store");
		// The object stays inactive until the folder is set, so the component starts with it in
		// place.
		store.SetActive(false);
		store.AddComponent<NCMB.NCMBSettings>().filesFolder = folder;
		store.SetActive(true);
		int inited = Init.Inited;

		BaseList<Row>.FetchFile();
		BaseList<Late>.FetchFile();
		// Row.csv appears after a few frames and is read. Late.csv appears only after the five
		// asks are spent, so Late stays unloaded and the count rises by one.
		Engine.Run(Engine.FrameTime * 2);
		File.WriteAllText(Path.Combine(folder, "Row.csv"), "id\tname\n7\t薬草\n");
		Engine.Run(Engine.FrameTime * 8);
		File.WriteAllText(Path.Combine(folder, "Late.csv"), "id\n1\n");
		Engine.Run(1f);

		Assert.True(BaseList<Row>.inited);
		Assert.Equal("薬草", BaseList<Row>.FindBy("id", 7).Get<string>("name"));
		Assert.False(BaseList<Late>.inited);
		Assert.Equal(inited + 1, Init.Inited);
		// The count is put back so that later tests see the real total.
		Init.Inited = inited;
	}

	[Fact]
	public void MenusOpenAndCloseAndWebLogsTheAddress()
	{
		Game.Start();
		Game.Tap("TitleMenu.OnClick OtherButton", "TitleMenu.OnClick HowToButton");
		Assert.True(Game.Shown("HowTo"));
		Assert.False(Game.Shown("TopMenu"));
		Game.Tap("TitleMenu.OnClick HowToCloseButton", "TitleMenu.OnClick CreditButton");
		Assert.False(Game.Shown("HowTo"));
		Assert.True(Game.Shown("Credit"));
		Game.Tap("TitleMenu.OnClick CreditCloseButton", "TitleMenu.OnClick WebButton", "TitleMenu.OnClick OtherReturnButton");
		// The web button opens the app's page, which the stub engine logs.
		Assert.Contains("OpenURL: http://studio.example/game/app", Game.Logs);
		Assert.False(Game.Shown("Credit"));
		Game.Tap("TitleMenu.OnClick StartButton", "TitleMenu.OnClick StartReturnButton");
		Assert.True(Game.Shown("TopMenu"));
		Assert.False(Game.Shown("StartMenu"));
	}

	[Fact]
	public void ContinueRestoresTheSavedPlayerAndBookLoadsBook()
	{
		var folder = Directory.CreateTempSubdirectory().FullName;
		var user = Game.NewGame(folder);
		// The alchemy spends 2 coins (33 to 31) and one each of materials 1 and 2, leaving ids 3
		// and 4.
		user.prg = 7; user.lv = 3; user.hp = 9; user.coin = 33; user.weapon_id = 3; user.armor_id = 2;
		user.materials.Add(4, 2);
		Assert.True(user.TryAlchemy(Alchemys.CreateGroup(3), Game.Select(user, 1, 1), Game.Select(user, 2, 1)));
		Game.Enter(new InGameStateControl());
		// Saving from the control menu writes the save file that the restart below reads.
		Game.Tap("InGameMenu.OnClick SaveButton");

		Game.Start(folder);
		Game.Tap("TitleMenu.OnClick StartButton", "TitleMenu.OnClick ContinueButton");
		var loaded = Game.User;
		// Continue builds a new user object from the save instead of reusing the old one.
		Assert.NotSame(user, loaded);
		Assert.Equal(new[] { 7, 3, 9, 31, 3, 2 }, new[] { loaded.prg, loaded.lv, loaded.hp, loaded.coin, loaded.weapon_id, loaded.armor_id });
		Assert.Equal(new[] { 3, 4 }, loaded.materials.list.ConvertAll(m => m.id));
		Assert.Equal(user.alchemy_end_time, loaded.alchemy_end_time);
		Assert.Equal(user.alchemy_id, loaded.alchemy_id);

		// Restarting lets the book button load the Book scene.
		Game.Start(folder);
		Game.Tap("TitleMenu.OnClick BookButton");
		Assert.Equal("Book", Application.loadedLevelName);
	}

	[Fact]
	public void DebugPlayStartsAtTheTypedStageLevelAndEquipmentAndIgnoresAnEmptyField()
	{
		Game.Start();
		// The armor id is preset because the empty ArmorInput leaves it untouched. Level 12 is
		// typed to show the cap.
		DebugPlayData.armorId = 2;
		try
		{
			Game.Tap("TitleMenu.OnClick StartButton", "TitleMenu.OnClick DebugButton",
				"type StageInput 2", "type LvInput 12", "type WeaponInput 3", "type ArmorInput",
				"DebugPlay.StageId", "DebugPlay.Level", "DebugPlay.WeaponId", "DebugPlay.ArmorId", "DebugPlay.OnClick");
			var user = Game.User;
			Assert.Equal(new[] { 2, 10, 3, 2 }, new[] { user.stage_id, user.lv, user.weapon_id, user.armor_id }); // the last level of the table
			// Starting above level 1 raises hpMax past its starting 20.
			Assert.True(user.hpMax > 20);
		}
		finally { DebugPlayData.active = false; }
	}
}
