/*
 * Checks purchase and alchemy rules on a fresh user from Game.NewUser. Buying refuses a short
 * purse and otherwise adds a material or replaces the equipment. Alchemy costs coins plus one of
 * each selected material and runs on a clock that can be shortened, and a scrap refunds materials.
 * Purchase ids sum into per-effect bonuses.
 */
using System.Collections.Generic;
using App.Model.Master;
using App.Model.User;
using Xunit;

public class PurchaseAndAlchemyRulesTests
{
	[Fact]
	public void BuyingRefusesShortCoinsAddsAMaterialOrChangesTheEquipment()
	{
		// A new user starts with 10 coins and weapon 1, as the check after the refusal shows.
		var user = Game.NewUser();
		var sword = Items.Find(ItemType.Weapon, 3);
		// The refusal leaves both coin and weapon_id as they were.
		var result = user.BuyItem(sword);
		Assert.Equal("銀貨が足りないようだ", result.message);
		Assert.Equal(new[] { 10, 1 }, new[] { user.coin, user.weapon_id });
		// With 30 coins, the sword and one material together cost 27, leaving 3. Material 1 goes
		// from the one held to 2.
		user.coin = 30;
		Assert.True(user.BuyItem(sword).result);
		Assert.True(user.BuyItem(Items.Find(ItemType.Material, 1)).result);
		Assert.Equal(new[] { 3, 3, 2 }, new[] { user.coin, user.weapon_id, user.materials.Num(1) });
	}

	[Fact]
	public void AlchemyNeedsItsCoinsAndMaterialsAndEndsOnTheClock()
	{
		var user = Game.NewUser();
		// Group 5 holds alchemies 5 and 6 under one param whose time is 180. Group 45 has no rows
		// and a null param.
		var group = Alchemys.CreateGroup(5);
		Assert.Equal(new[] { 5, 6 }, group.list.ConvertAll(a => a.id));
		Assert.Equal(180, group.param.time);
		Assert.Contains(group.Lot(), group.list);
		Assert.Empty(Alchemys.CreateGroup(45).list);
		Assert.Null(Alchemys.CreateGroup(45).param);

		// This asks for two of material 3 while only one is held, so it fails. With 2 coins the
		// next try fails on cost alone, and 3 coins is enough.
		Assert.False(user.TryAlchemy(group, Game.Select(user, 2, 1), Game.Select(user, 3, 2)));
		user.coin = 2;
		Assert.False(user.TryAlchemy(group, Game.Select(user, 2, 1), Game.Select(user, 3, 1)));
		user.coin = 3;
		Assert.Null(user.AlchemyRemainTime);
		Assert.True(user.TryAlchemy(group, Game.Select(user, 2, 1), Game.Select(user, 3, 1)));
		// All 3 coins and one each of materials 2 and 3 are spent, while material 1 is untouched.
		Assert.Equal(new[] { 0, 1, 0, 0 }, new[] { user.coin, user.materials.Num(1), user.materials.Num(2), user.materials.Num(3) });
		// Right after starting, 180 reads as 03:00 or just under. After shortening by 170, at most
		// 10 remain, and another 10 ends it.
		Assert.Matches("時間 0[23]:[0-9]{2}", user.AlchemyRemainTime);
		Assert.False(user.IsEndAlchemy);
		user.ShortingAlchemy(170);
		Assert.Matches("時間 00:(0[0-9]|10)", user.AlchemyRemainTime);
		user.ShortingAlchemy(10);
		Assert.True(user.IsEndAlchemy);

		// A scrap at 0 coins fails. At 2 coins it succeeds, spends both coins, hands back one each
		// of materials 1 and 2, and clears the running alchemy, so a second scrap fails.
		Assert.False(user.TryAlchemyScrap().result);
		user.coin = 2;
		var scrap = user.TryAlchemyScrap();
		Assert.True(scrap.result);
		Assert.Equal(new Dictionary<int, int> { { 1, 1 }, { 2, 1 } }, scrap.num_detail);
		Assert.Equal(new[] { 0, 2, 1 }, new[] { user.coin, user.materials.Num(1), user.materials.Num(2) });
		Assert.False(user.IsDoingAlchemy);
		Assert.False(user.TryAlchemyScrap().result);
	}

	[Fact]
	public void PurchasesAddUpByEffectAndAnIdCountsOnce()
	{
		Game.Start();
		// Id 2 appears twice in the list. The totals are summed per effect across the purchased
		// ids.
		var summary = new PurchaseSummary(new List<int> { 1, 2, 3, 4, 2 });
		Assert.Equal(new[] { 10, 6, 3 }, new[] { summary.hp, summary.atk, summary.def });
		Assert.True(summary.always_save);
		var save = new GameSaveData();
		save.AddPurchaseId(2);
		// AddPurchaseId returns the updated summary. Adding id 2 again leaves one 2 in
		// purchaseIds, which keeps insertion order {2, 1}.
		Assert.Equal(3, save.AddPurchaseId(2).atk);
		Assert.Equal(10, save.AddPurchaseId(1).hp);
		Assert.Equal(new List<int> { 2, 1 }, save.purchaseIds);
		Assert.True(save.HasPurchaseId(1));
		Assert.False(save.HasPurchaseId(3));
	}
}
