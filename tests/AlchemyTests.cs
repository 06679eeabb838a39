/*
 * Drives the alchemy workshop through the same tap paths the host uses, on a new game whose first
 * stage's event table is filtered for the length of each test. NewGame keeps a copy of that master
 * table in rows, and Dispose puts it back after the test. xUnit builds a fresh instance for every
 * test, so these fields belong to one test only. One test brews an item from two materials, pays
 * with coins from an ad, shortens the wait with another ad and equips the result. The other scraps
 * a finished item for its materials.
 */
using System.Collections.Generic;
using System.Linq;
using App.Model.Master;
using App.Model.User;
using Xunit;

public class AlchemyTests : System.IDisposable
{
	/// <summary>
	/// Opens the selector slot, taps the item taps times, then ends the selection. The assertion
	/// after the first call expects six taps against five owned to show 5.
	/// </summary>
	static void Choose(int selector, int item, int taps)
	{
		Game.Tap("AlchemySelectItem[" + selector + "].OnClick");
		for (int i = 0; i < taps; i++) Game.Tap("AlchemyItem[" + item + "].OnClick");
		Game.Tap("AlchemyManager.SelectEnd");
	}

	/// <summary>
	/// table is the list held inside the stage 1 master record. rows is a copy of it taken before
	/// filtering, which Dispose restores.
	/// </summary>
	List<StageEvent.LotTable> table, rows;

	/// A new game whose first stage meets only the workshop, until the test ends (the master data loads with the game).
	User NewGame()
	{
		var user = Game.NewGame();
		// FindBy hands back the master record itself, so removing rows from its table changes what
		// the running game reads until Dispose.
		table = StageEvents.FindBy<int>("id", 1).table;
		rows = table.ToList();
		table.RemoveAll(row => row.type != StageEventType.Alchemy);
		return user;
	}

	/// <summary>
	/// Clears and refills the same list object rather than assigning a new one, because the master
	/// record holds that reference.
	/// </summary>
	public void Dispose() { table.Clear(); table.AddRange(rows); }

	[Fact]
	public void TwoMaterialsMakeAnItemAfterItsTimeWhichAnAdShortens()
	{
		var user = NewGame();
		// Gives the player materials 4 and 5; the scrap test later reads the same ids back with
		// Num.
		user.materials.Add(4, 5);
		user.materials.Add(5, 9);
		Game.Tap("InGameMenu.OnClick StepButton", "InGameMenu.OnClick AlchemyButton");
		Choose(0, 4, 6);
		Assert.Equal("月光石\n5個", Game.Text("Item1/Text"));
		// A pairing with no recipe shows the not-set message in place of a cost.
		Choose(1, 3, 6);
		Assert.Equal("この組み合わせは設定されていない・・・", Game.Text("Main/Message"));
		// Item 0 and item 1 make the pairing of recipe group 3. The screen must show that group's
		// comment, a cost of 2 coins and 60 seconds.
		Choose(0, 0, 2);
		Choose(1, 1, 1);
		var group = Alchemys.CreateGroup(3);
		Assert.Equal(group.param.comment, Game.Text("Main/Message"));
		Assert.Equal(new[] { "銀貨： 2枚", "時間： 60秒" }, new[] { Game.Text("Main/Cost"), Game.Text("Main/Time") });

		// With no coins, Exec offers a coin ad. Two Yes taps accept it and close its result, and
		// the logged analytics line shows the coin reward path ran.
		user.coin = 0;
		Game.Tap("AlchemyManager.Exec");
		Assert.Contains("悪魔の囁き", Game.Text("AdWindow/Text"));
		Game.Tap("AdDialogManager.OnClick YesButton", "AdDialogManager.OnClick YesButton");
		Assert.Contains("Igaworks.Adbrix.retention(Adplay_AlchemyCoin)", Game.Logs);
		// Keeps the ad's payout so the next check can expect exactly 2 coins to be spent.
		int coin = user.coin;
		Game.Tap("AlchemyManager.Exec");
		// Starting uses up materials 1 and 2 and costs 2 coins. The brew's outcome is one of the
		// group's list, and play returns to the walk.
		Assert.Equal(new[] { 0, 0, coin - 2 }, new[] { user.materials.Num(1), user.materials.Num(2), user.coin });
		Assert.Contains(user.Alchemy, group.list);
		Assert.Equal("InGameStateProgress", Game.State);

		Game.Tap("InGameMenu.OnClick StepButton", "InGameMenu.OnClick AlchemyButton");
		// The pattern accepts 0 or 1 before the colon, so a fresh 60-second brew passes whether it
		// reads 01:00 or has already ticked lower.
		Assert.Matches("時間 0[01]:[0-9]{2}", Game.Text("DoingArea/RemainTime"));
		// The ad cuts an hour, which more than covers 60 seconds, so the brew ends at once.
		Game.Tap("AlchemyManager.Shorting", "AdDialogManager.OnClick YesButton");
		Assert.Equal("錬金完了までの時間が一時間短縮した", Game.Text("AdWindow/Text"));
		Game.Tap("AdDialogManager.OnClick YesButton");
		Assert.True(user.IsEndAlchemy);
		Assert.True(Game.Shown("DoneArea"));

		// Captured before equipping, since equipping ends the alchemy and IsDoingAlchemy is false
		// afterwards.
		var item = user.AlchemyItem;
		Game.Tap("AlchemyManager.ShowResult");
		Assert.Equal(item.name, Game.Text("ResultArea/ItemName"));
		// The row shows the current attack or defence, an arrow and the item's point value. The
		// row is chosen by whether the item is a weapon.
		Assert.Equal((item.isWeapon ? user.atk : user.def) + "→" + item.point, Game.Text(item.isWeapon ? "ResultArea/Atk" : "ResultArea/Def"));
		Game.Tap("AlchemyManager.EquipResult");
		Assert.StartsWith(item.name + "を", Game.Text("EquipWindow/Text"));
		Assert.Contains("を錬成した。", Game.Text("EquipWindow/Text"));
		Game.Tap("EquipDialogManager.OnClick YesButton");
		Assert.Equal(item.id, item.isWeapon ? user.weapon_id : user.armor_id);
		Assert.False(user.IsDoingAlchemy);
		Assert.Contains("Igaworks.Adbrix.retention(Adplay_Alchemy)", Game.Logs);
	}

	[Fact]
	public void AFinishedAlchemyCanBeScrappedForItsMaterials()
	{
		var user = NewGame();
		// Fakes brew 17 with an end time one second in the past, so the workshop opens on the done
		// screen.
		user.alchemy_id = 17;
		user.alchemy_end_time = (Util.GetTimeStamp() - 1).ToString();
		// 4 coins are refused. 5 coins leave 0 and give back one each of materials 4 and 5.
		user.coin = 4;
		Game.Tap("InGameMenu.OnClick StepButton", "InGameMenu.OnClick AlchemyButton", "AlchemyManager.ShowResult", "AlchemyManager.TryScrap");
		Assert.Contains("解体するための銀貨が足りない", Game.Screen.ToString());
		user.coin = 5;
		Game.Tap("AlchemyManager.TryScrap");
		Assert.Equal(new[] { 0, 1, 1 }, new[] { user.coin, user.materials.Num(4), user.materials.Num(5) });
		Assert.Equal(2, Game.All<AlchemyItem>().Count);
		Assert.False(user.IsDoingAlchemy);
		Game.Tap("AlchemyManager.FinishResult");
		Assert.False(Game.Shown("ScrapResultArea"));
	}
}
