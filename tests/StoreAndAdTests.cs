/*
 * Covers the item store, movie and interstitial ads, analytics logging, queued ad dialogs and the
 * equip dialog. Store item counts are set on AppC.ItemStore and cleared in finally blocks so later
 * tests see nothing pending. Tests that save use a temporary folder, so a later NewGame or Start
 * on that folder reloads the save.
 */
using System.Collections.Generic;
using System.IO;
using App.Model.Master;
using Xunit;

public class StoreAndAdTests
{
	/// <summary>
	/// These are the three product ids the store test may set; all are zeroed afterwards.
	/// </summary>
	static readonly string[] storeIds = { "item_hp_up", "item_atk_up", "item_def_up" };

	[Fact]
	public void ItemsBoughtInTheStoreAreRecordedOnceSavedAndApplied()
	{
		var folder = Directory.CreateTempSubdirectory().FullName;
		var user = Game.NewGame(folder);
		var save = GameManager.ins.saveData;
		try
		{
			// Opening the store and closing it with nothing bought records no purchase id.
			Game.Tap("PurchaseManager.Open", "InGameMenu.OnClick CoinButton");
			Assert.Contains("AppC.ItemStore: item store opened", Game.Logs);
			Assert.Empty(save.purchaseIds);

			Game.Tap("PurchaseManager.Open");
			// A count set while the store is open is picked up on the next tap. It is reported in
			// the ad window and logged, raises hpMax from 20 to 30, and writes id 1 into the save
			// file.
			AppC.ItemStore.SetItemCount("item_hp_up", 1);
			Game.Tap("InGameMenu.OnClick CoinButton");
			Assert.Equal("命の聖杯を購入しました", Game.Text("AdWindow/Text"));
			Assert.Contains("Igaworks.Adbrix.purchase(1, item_hp_up, 命の聖杯, 1200, 1, KR_KRW, HP_UP)", Game.Logs);
			Assert.Equal(30, user.hpMax);
			Assert.Contains("\"purchaseIds\":[1]", File.ReadAllText(Path.Combine(folder, "GameSaveData.json")));
			Game.Tap("AdDialogManager.OnClick YesButton", "PurchaseManager.Open");
			AppC.ItemStore.SetItemCount("item_atk_up", 1);
			// Here the store is left open and only host time passes. The atk item is still
			// delivered, making atk 5.
			Host.Run(10f);
			Assert.Equal(5, user.atk);
			Game.Tap("AdDialogManager.OnClick YesButton", "PurchaseManager.Open", "InGameMenu.OnClick CoinButton");
			Assert.Equal(new List<int> { 1, 2 }, save.purchaseIds);

			// A count set before reloading from the same folder applies at load: def 4, with the
			// earlier hp and atk bonuses restored from the save.
			AppC.ItemStore.SetItemCount("item_def_up", 1);
			user = Game.NewGame(folder);
			Assert.Equal(new[] { 30, 5, 4 }, new[] { user.hpMax, user.atk, user.def });
		}
		finally
		{
			foreach (var id in storeIds) AppC.ItemStore.SetItemCount(id, 0);
		}
	}

	[Fact]
	public void AStoppedMovieGivesNothingAndInterstitialsHoldInputUntilClosed()
	{
		var user = Game.NewGame();
		// With the viewer set to stop, the coin movie pays nothing and the game returns to the
		// walk.
		AdfurikunMovieUtility.viewerStops = true;
		try
		{
			Game.Enter(new InGameStateAdCoin());
			Game.Tap("AdDialogManager.OnClick YesButton");
			Assert.Contains("動画再生が完了しませんでした。", Game.Screen.ToString());
			Assert.Equal(10, user.coin);
			Assert.Equal("InGameStateProgress", Game.State);
			Game.Enter(new InGameStateBattle());
			user.hp = 1;
			// At hp 1 the enemy turn offers an ad; the stopped movie gives no revive, and the
			// GameOver scene loads.
			Game.Enter(new InGameStateEnemyTurn());
			Game.Tap("AdDialogManager.OnClick YesButton");
			Assert.Equal("GameOver", UnityEngine.Application.loadedLevelName);
		}
		finally { AdfurikunMovieUtility.viewerStops = false; }

		Game.NewGame();
		var ad = Game.Get<AdManager>();
		// Play with this argument leaves input on. Play without one turns input off until about
		// 1.2 seconds of host time have run.
		ad.Play(1000000);
		Assert.True(Game.Manager.InputEnable);
		ad.Play();
		Assert.False(Game.Manager.InputEnable);
		Host.Run(1.2f);
		Assert.True(Game.Manager.InputEnable);
		// The first pause and resume shows nothing; the second brings up a show. The two GoodAd
		// calls each log showDefault.
		Game.Tap("pause", "resume");
		Assert.DoesNotContain("show", Game.Logs);
		Game.Tap("pause", "resume", "AdManager.ShowGoodAd", "AdManager.ShowGoodAdFull");
		Assert.Contains("show", Game.Logs);
		Assert.Equal(2, Game.Logs.FindAll(l => l == "GoodAd: showDefault").Count);
	}

	[Fact]
	public void AnalyticsEventsReachTheSdkByName()
	{
		var folder = Directory.CreateTempSubdirectory().FullName;
		var user = Game.NewGame(folder);
		// Pause and resume end and start a session, and opening the store logs its own event.
		// Level 2, alchemy 3 and clearing stage 1 each log theirs.
		Game.Tap("pause", "resume", "PurchaseManager.Open");
		user.exp = 10;
		user.TryLevelUp();
		user.alchemy_id = 3;
		user.FinishAlchemy();
		user.prg = user.MaxProgress;
		user.NextStage();
		// Session events carry no Adbrix part in the logged name; the rest do.
		foreach (var e in new[] { "firstTimeExperience(Start)", "retention(NewGameStart)", "Common.endSession()", "Common.startSession()",
			"retention(OpenItemStore)", "retention(LVUP_2)", "retention(Alchemy_3)", "retention(StageClear_1)" })
			Assert.Contains("Igaworks." + (e.StartsWith("Common") ? e : "Adbrix." + e), Game.Logs);
		// Restarting on the same folder enables Continue, which logs its own start event.
		Game.Start(folder);
		Game.Tap("TitleMenu.OnClick StartButton", "TitleMenu.OnClick ContinueButton");
		Assert.Contains("Igaworks.Adbrix.retention(ContinueGameStart)", Game.Logs);
	}

	[Fact]
	public void AdDialogsWaitTheirTurnAndTakeTheDefaultTitle()
	{
		Game.NewGame();
		var dialogs = AdDialogManager.ins;
		var answers = new List<DialogResult>();
		// A second Open while one dialog is shown waits its turn. The first shows the default
		// title and both buttons.
		dialogs.Open(new DialogDescription { text = "一つ目", onComplete = r => { answers.Add(r); dialogs.Close(); } });
		dialogs.Open(new DialogDescription { text = "二つ目", title = "結果", yesOnly = true, onComplete = r => { answers.Add(r); dialogs.Close(); } });
		Assert.Equal(new[] { "広告", "一つ目" }, new[] { Game.Text("AdWindow/Title"), Game.Text("AdWindow/Text") });
		Assert.True(Game.Shown("AdWindow/YesNo"));
		Assert.False(Game.Shown("AdWindow/Yes"));
		// After No, the queued dialog appears with its own title and a single Yes. The answers
		// arrive in the order given.
		Game.Tap("AdDialogManager.OnClick NoButton");
		Assert.Equal(new[] { "結果", "二つ目" }, new[] { Game.Text("AdWindow/Title"), Game.Text("AdWindow/Text") });
		Assert.True(Game.Shown("AdWindow/Yes"));
		Game.Tap("AdDialogManager.OnClick YesButton");
		Assert.Equal(new[] { DialogResult.No, DialogResult.Yes }, answers);
		Assert.False(Game.Shown("AdWindow"));
	}

	[Fact]
	public void EquipDialogShowsTheStatBeforeAndAfterWithTheBaseAdded()
	{
		var user = Game.NewGame();
		// base_def 1 is added to both sides: the worn armor shows 2, and armor 3 shows 6.
		user.base_def = 1;
		EquipDialogManager.ins.Open(new EquipDialogDescription { user = user, type = ItemType.Armor, before = user.Armor, after = Items.Find(ItemType.Armor, 3), from = EquipDialogFrom.ALCHEMY });
		// A short host run lets the opened window fill in its text.
		Host.Run(0.1f);
		Assert.Equal("鎖帷子を錬成した。\n防具を変更しますか？\n\n※変更後は元に戻せません", Game.Text("EquipWindow/Text"));
		Assert.Equal(new[] { "2", "6" }, new[] { Game.Text("EquipWindow/ParamBefore"), Game.Text("EquipWindow/ParamAfter") });
		Assert.Contains("image EquipWindow/After: armor/armor_03", Game.Screen.ToString());
	}
}
