/*
 * Enters each walk event's state directly and taps its menu. It checks user fields, screen text
 * and, for saves, the JSON that Saved reads back from the save folder. Covered: the control menu's
 * stat trades, the inn, the save point with and without the always-save purchase, coin drops, ad
 * coins with chained offers and interrupted movies, and dropped items.
 */
using System.IO;
using App.Model.Master;
using Xunit;

public class EventTests
{
	static string Saved(string folder) { return File.ReadAllText(Path.Combine(folder, "GameSaveData.json")); }

	[Fact]
	public void ControlMenuTradesMaxHpAtRisingCostsSavesAndReturns()
	{
		var folder = Directory.CreateTempSubdirectory().FullName;
		var user = Game.NewGame(folder);
		// After two Atk taps, one Def tap and one HP tap, attack and defence have been bought and
		// their costs have risen to 5 and 3. The next HP tap lowers base max HP from 15 to 14 and
		// sets hp from 5 to 14.
		Game.Tap("InGameMenu.OnClick ControlButton", "InGameMenu.OnClick AtkButton", "InGameMenu.OnClick AtkButton", "InGameMenu.OnClick DefButton", "InGameMenu.OnClick HpButton");
		Assert.Equal(new[] { 15, 2, 1, 5, 3 }, new[] { user.base_hpMax, user.base_atk, user.base_def, user.atk_up_cost, user.def_up_cost });
		user.hp = 5;
		Game.Tap("InGameMenu.OnClick HpButton", "InGameMenu.OnClick SaveButton");
		Assert.Equal(new[] { 14, 14 }, new[] { user.base_hpMax, user.hp });
		// Save writes the JSON at once, so the new attack can be read back from disk.
		Assert.Contains("\"base_atk\":2", Saved(folder));
		Game.Tap("InGameMenu.OnClick ControlReturnButton", "InGameMenu.OnClick ControlButton");
		Assert.Equal("InGameStateControl", Game.State);
		// ControlReturn goes back to the state that opened the menu, which here is alchemy rather
		// than the walk.
		Game.Enter(new InGameStateAlchemy());
		Game.Tap("InGameMenu.OnClick ControlButton", "InGameMenu.OnClick ControlReturnButton");
		Assert.Equal("InGameStateAlchemy", Game.State);
	}

	[Fact]
	public void InnHealsForTheLevelsCoinsOrRefuses()
	{
		var user = Game.NewGame();
		Game.Enter(new InGameStateInn());
		// At full HP the inn refuses. From 5 HP it refills to 20 for 3 coins (10 to 7). With 2
		// coins it refuses and hp stays at 5.
		Game.Tap("InGameMenu.OnClick InnYesButton");
		Assert.Contains("HPは最大だ", Game.Screen.ToString());
		user.hp = 5;
		Game.Enter(new InGameStateInn());
		Game.Tap("InGameMenu.OnClick InnYesButton");
		Assert.Equal(new[] { 20, 7 }, new[] { user.hp, user.coin });
		user.hp = 5;
		user.coin = 2;
		Game.Enter(new InGameStateInn());
		Game.Tap("InGameMenu.OnClick InnYesButton");
		Assert.Contains("銀貨が足りない", Game.Screen.ToString());
		Assert.Equal(5, user.hp);
		Game.Enter(new InGameStateInn());
		// Declining lets the walk continue, so one step moves progress to 2.
		Game.Tap("InGameMenu.OnClick InnNoButton", "InGameMenu.OnClick StepButton");
		Assert.Equal(2, user.prg);
	}

	[Fact]
	public void SavePointChargesTheLevelsCoinsUnlessAlwaysSaveWasBought()
	{
		var folder = Directory.CreateTempSubdirectory().FullName;
		var user = Game.NewGame(folder);
		Game.Enter(new InGameStateSave());
		// Saving costs 2 (10 to 8) and writes that coin count. With 1 coin the save is refused,
		// and the file still holds 8.
		Game.Tap("InGameMenu.OnClick SaveYesButton");
		Assert.Equal(8, user.coin);
		Assert.Contains("\"coin\":8", Saved(folder));
		user.coin = 1;
		Game.Enter(new InGameStateSave());
		Game.Tap("InGameMenu.OnClick SaveYesButton");
		Assert.Contains("\"coin\":8", Saved(folder));
		Game.Enter(new InGameStateSave());
		Game.Tap("InGameMenu.OnClick SaveNoButton");
		Assert.Equal("InGameStateProgress", Game.State);

		// The purchase count is set only for the NewGame call and is zeroed in finally, so other
		// tests start without it. With it, saving at 1 coin costs nothing.
		AppC.ItemStore.SetItemCount("item_always_save", 1);
		try { user = Game.NewGame(folder); }
		finally { AppC.ItemStore.SetItemCount("item_always_save", 0); }
		user.coin = 1;
		Game.Enter(new InGameStateSave());
		Game.Tap("InGameMenu.OnClick SaveYesButton");
		Assert.Contains("\"coin\":1", Saved(folder));
	}

	[Fact]
	public void CoinsComeFromTheStagesDropTable()
	{
		var user = Game.NewGame();
		Game.Enter(new InGameStateCoin());
		// Coins start at 10, so the drop is 2 to 8. Its image path comes from DropCoin.GetPath for
		// that amount.
		Assert.InRange(user.coin - 10, 2, 8);
		Assert.Contains("image CoinMenu/Image: " + DropCoin.GetPath(user.coin - 10), Game.Screen.ToString());
		Assert.Equal("InGameStateProgress", Game.State);
	}

	[Fact]
	public void AdCoinsPayTenToFifteenAndSometimesOfferAnotherAd()
	{
		var user = Game.NewGame();
		Game.Enter(new InGameStateAdCoin());
		Game.Tap("AdDialogManager.OnClick NoButton");
		Assert.Equal("InGameStateProgress", Game.State);
		// offerAnother repeats accepted ad-coin events, each paying 10 to 15 from zero. It stops
		// once the ad window is still showing after a reward, then expects the chained-chance
		// text. 40 tries bound the randomness.
		System.Action offerAnother = () =>
		{
			for (int i = 0; i < 40 && !Game.Shown("AdWindow"); i++)
			{
				user.coin = 0;
				Game.Enter(new InGameStateAdCoin());
				Assert.Contains("銀貨が手に入るみたいだ", Game.Text("AdWindow/Text"));
				Game.Tap("AdDialogManager.OnClick YesButton");
				Assert.InRange(user.coin, 10, 15);
				Assert.Equal(string.Format("銀貨 {0}枚を入手した", user.coin), Game.Text("AdWindow/Text"));
				Game.Tap("AdDialogManager.OnClick YesButton");
			}
			Assert.Contains("連続獲得チャンス", Game.Text("AdWindow/Text"));
		};
		offerAnother();
		// Accepting the chain and its result adds a second payout, for 20 to 30 in total.
		Game.Tap("AdDialogManager.OnClick YesButton", "AdDialogManager.OnClick YesButton");
		Assert.InRange(user.coin, 20, 30);
		Assert.Equal("InGameStateProgress", Game.State);
		Assert.Contains("Igaworks.Adbrix.retention(Adplay_ContinueCoin)", Game.Logs);

		// a movie closed unfinished after a finished one, and a stopped chained movie, give nothing and walk on
		int coin = user.coin;
		// The movie stub's static flags simulate a closed or a stopped movie. finally clears both
		// so that later ad tests see normal playback.
		try
		{
			AdfurikunMovieUtility.viewerCloses = true;
			Game.Enter(new InGameStateAdCoin());
			Game.Tap("AdDialogManager.OnClick YesButton");
			Assert.Equal(coin, user.coin);
			AdfurikunMovieUtility.viewerCloses = false;
			offerAnother();
			coin = user.coin;
			AdfurikunMovieUtility.viewerStops = true;
			Game.Tap("AdDialogManager.OnClick YesButton");
		}
		finally { AdfurikunMovieUtility.viewerCloses = AdfurikunMovieUtility.viewerStops = false; }
		Assert.Equal(coin, user.coin);
		Assert.Equal("InGameStateProgress", Game.State);
	}

	[Fact]
	public void DroppedItemsAreKeptOrEquippedThroughTheDialog()
	{
		var user = Game.NewGame();
		var drops = Game.Get<DropItemManager>();
		// Regist queues an item together with the callback that runs once it is handled. A
		// material goes straight into the bag without a dialog.
		drops.Regist(Items.Find(ItemType.Material, 4), () => Game.Manager.State.ChangeState(new InGameStateProgress()));
		Game.Enter(new InGameStateDropItem());
		Assert.Equal(1, user.materials.Num(4));
		Assert.Equal("InGameStateProgress", Game.State);

		drops.Regist(Items.Find(ItemType.Weapon, 3), () => Game.Manager.State.ChangeState(new InGameStateProgress()));
		Game.Enter(new InGameStateDropItem());
		// A stronger weapon asks to equip, and Yes sets weapon 3. Weapon 2 is weaker, and
		// declining it keeps weapon 3.
		Assert.Equal("鉄の剣を拾った。\n武器を変更しますか？\n\n※変更後は元に戻せません", Game.Text("EquipWindow/Text"));
		Game.Tap("EquipDialogManager.OnClick YesButton");
		Assert.Equal(3, user.weapon_id);

		drops.Regist(Items.Find(ItemType.Weapon, 2), () => Game.Manager.State.ChangeState(new InGameStateProgress()));
		Game.Enter(new InGameStateDropItem());
		Assert.Contains("今の武器より性能が悪いようだ", Game.Text("EquipWindow/Text"));
		Game.Tap("EquipDialogManager.OnClick NoButton");
		Assert.Equal(3, user.weapon_id);
		Assert.Equal("InGameStateProgress", Game.State);
	}
}
