/*
 * Drives the shop by tapping named handlers and reading on-screen text. The shop shows four of the
 * stage's shop items. A material is bought through the Yes/No dialog and then shows as sold out,
 * while equipment goes through the equip dialog, which warns when it is weaker than what is worn.
 * Being short of coins offers an ad once per visit. The item list survives a return to the shop
 * but is redrawn after leaving it, which also logs an interstitial event.
 */
using System.Linq;
using App.Model.Master;
using Xunit;

public class ShopTests
{
	[Fact]
	public void ShopSellsFourOfTheStagesItemsMaterialsByDialogAndEquipmentByTheEquipDialog()
	{
		var user = Game.NewGame();
		// With weapon and armor 4 worn, the shop's equipment counts as weaker, which brings up the
		// warning text below.
		user.coin = 100;
		user.weapon_id = 4;
		user.armor_id = 4;
		Game.Enter(new InGameStateShop());
		Game.Tap("InGameMenu.OnClick ShopInButton");
		var items = Game.All<ShopItem>();
		Assert.Equal(4, items.Count);
		Assert.All(items, i => Assert.Contains(user.MasterStage.shops, s => s.item == i.item));
		Assert.Equal("いらっしゃい・・・", Game.Text("InShopMenu/Message"));
		// One material and one equipment item are picked by index, and the indexes are used in the
		// tap names.
		int m = items.FindIndex(i => i.item.isMaterial), e = items.FindIndex(i => !i.item.isMaterial);
		var material = items[m].item;
		var equip = items[e].item;

		// Tapping the item and then Buy opens the dialog with name, price and held count.
		Game.Tap("ShopItem[" + m + "].OnClick", "ShopManager.Buy");
		Assert.Equal(string.Format("{0}か。\n銀貨{1}枚だが買うか？\n所持数:{2}個", material.name, material.coin, user.materials.Num(material.id)), Game.Text("DialogWindow/Text"));
		// The count is read before Yes so that the single added unit can be checked.
		int held = user.materials.Num(material.id);
		Game.Tap("DialogManager.OnClick YesButton");
		Assert.Equal(new[] { 100 - material.coin, held + 1 }, new[] { user.coin, user.materials.Num(material.id) });
		Assert.True(items[m].soldout);
		Assert.Equal("せいぜい長生きしな", Game.Text("InShopMenu/Message"));
		// A sold-out item answers with a message instead of a dialog.
		Game.Tap("ShopItem[" + m + "].OnClick");
		Assert.Equal("すまないが、売り切れだ。", Game.Text("InShopMenu/Message"));

		// Tapping equipment shows its stat and price in the menu message. Buy then opens the equip
		// window with the warning and the current purse.
		Game.Tap("ShopItem[" + e + "].OnClick");
		Assert.Equal(string.Format("{0}/{1} {2}\n銀貨{3}枚で売ってやろう", equip.name, equip.isWeapon ? "攻撃力" : "防御力", equip.point, equip.coin), Game.Text("InShopMenu/Message"));
		Game.Tap("ShopManager.Buy");
		Assert.StartsWith("今の" + (equip.isWeapon ? "武器" : "防具") + "より弱くなってしまうぞ", Game.Text("EquipWindow/Text"));
		Assert.Equal("所持銀貨:" + user.coin + "枚", Game.Text("EquipWindow/Coin"));
		// The purse is read before confirming so that the price taken can be checked.
		int coin = user.coin;
		Game.Tap("EquipDialogManager.OnClick YesButton");
		Assert.Equal(equip.id, equip.isWeapon ? user.weapon_id : user.armor_id);
		Assert.Equal(coin - equip.coin, user.coin);
	}

	[Fact]
	public void ShortOfCoinsOneAdAVisitAndLeavingShowsAnInterstitialAndANewList()
	{
		var user = Game.NewGame();
		Game.Enter(new InGameStateShop());
		Game.Tap("InGameMenu.OnClick ShopInButton");
		var first = Game.All<ShopItem>().Select(i => i.item).ToList();
		// At zero coins, Buy offers a movie ad that pays 10 to 15 coins and logs the shop ad
		// event.
		user.coin = 0;
		Game.Tap("ShopItem[0].OnClick", "ShopManager.Buy");
		Assert.Contains("動画視聴をオススメしてきた", Game.Text("AdWindow/Text"));
		Game.Tap("AdDialogManager.OnClick YesButton");
		Assert.InRange(user.coin, 10, 15);
		Assert.Contains("Igaworks.Adbrix.retention(Adplay_Shop)", Game.Logs);
		// This Yes closes the reward dialog.
		Game.Tap("AdDialogManager.OnClick YesButton");
		user.coin = 0;
		// A second shortage in the same visit gets only the plain message, with no ad window.
		Game.Tap("ShopItem[0].OnClick", "ShopManager.Buy");
		Assert.Equal("銀貨が足りないようだ", Game.Text("InShopMenu/Message"));
		Assert.False(Game.Shown("AdWindow"));

		// The first return stays in the shop state, and the list on re-entry is unchanged.
		Game.Tap("InGameMenu.OnClick ShopReturnButton");
		Assert.Equal("InGameStateShop", Game.State);
		Game.Tap("InGameMenu.OnClick ShopInButton");
		Assert.Equal(first, Game.All<ShopItem>().Select(i => i.item));
		// The second return leaves to the walk and logs the shop-change interstitial event.
		Game.Tap("InGameMenu.OnClick ShopReturnButton", "InGameMenu.OnClick ShopReturnButton");
		Assert.Equal("InGameStateProgress", Game.State);
		Assert.Contains("Igaworks.Adbrix.retention(Adplay_ChangeShop)", Game.Logs);
		bool renewed = false;
		// The list is drawn at random, so up to 20 visits are tried until one differs from the
		// first.
		for (int i = 0; i < 20 && !renewed; i++)
		{
			Game.Enter(new InGameStateShop());
			Game.Tap("InGameMenu.OnClick ShopInButton");
			renewed = !Game.All<ShopItem>().Select(s => s.item).SequenceEqual(first);
			Game.Tap("InGameMenu.OnClick ShopReturnButton", "InGameMenu.OnClick ShopReturnButton");
		}
		Assert.True(renewed);
	}
}
