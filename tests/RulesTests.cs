/*
 * Checks battle, reward, walk-event and progress rules on users from Game.NewUser. Rat builds a
 * hand-made StageEnemy row so that drop chances are fixed by the test rather than by the tables.
 * Stage progress is checked through NextStage, StepProgress and BackProgress, including the save
 * written when a stage is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using App.Model.Master;
using App.Model.User;
using Xunit;

public class RulesTests
{
	/// <summary>
	/// The row is enemy 1 of stage 1, dropping item type 1 id 2 and 4 coins. The ratios are
	/// parameters, so 100 gives a drop here and 0 never does.
	/// </summary>
	static StageEnemy Rat(int itemRatio, int coinRatio)
	{
		var row = new StageEnemy();
		var values = new[] { "stage_id", "1", "enemy_id", "1", "ratio", "1", "drop_item_type", "1", "drop_item_id", "2",
			"drop_item_ratio", itemRatio.ToString(), "drop_coin", "4", "drop_coin_ratio", coinRatio.ToString(), "is_boss", "0" };
		// The array alternates key and value, so it steps by two.
		for (int i = 0; i < values.Length; i += 2) row.Set(values[i], values[i + 1]);
		return row;
	}

	[Fact]
	public void DamageIsAttackLessDefenceAtLeastOneWhenMultipliedAndHpStopsAtZero()
	{
		var user = Game.NewUser();
		// A hit of 5 on a new user does 4, so that user's defence is 1.
		Assert.Equal(4, user.Damage(5));
		// A hit of 1 against defence 1 comes out as 0 or 1 at random, and 60 tries see both
		// outcomes.
		var light = Enumerable.Range(0, 60).Select(_ => user.Damage(1)).Distinct().OrderBy(d => d);
		Assert.Equal(new[] { 0, 1 }, light);
		// With a multiplier of 3 the same hit does 3.
		Assert.Equal(3, user.Damage(1, 3));
		// An oversized hit stops hp at 0 instead of going negative.
		user.Damage(99);
		Assert.Equal(0, user.hp);
		Assert.True(user.IsDead);
	}

	[Fact]
	public void ABeatenEnemyGivesExpALevelAndItsDropsByTheirRatios()
	{
		var user = Game.NewUser();
		// 8 exp plus the 3 earned makes 11, past the 10 needed for level 2. Coins go 10+4=14.
		user.exp = 8;
		var result = new App.Model.User.Enemy(Rat(100, 100)).Lose(user);
		Assert.Equal(new[] { "大ネズミ を倒した。", "経験値 3 獲得。" }, result.message.Take(2));
		Assert.True(result.isLevelUp);
		Assert.Equal(new[] { 2, 11, 14, 4 }, new[] { user.lv, user.exp, user.coin, result.dropCoin });
		Assert.Equal("錆びた短剣", result.dropItem.name);
		// With both ratios at 0, 300 fights give no item and no coins, so coin stays 14.
		for (int i = 0; i < 300; i++)
		{
			result = new App.Model.User.Enemy(Rat(0, 0)).Lose(user);
			Assert.Null(result.dropItem);
			Assert.Equal(0, result.dropCoin);
		}
		Assert.Equal(14, user.coin);
	}

	[Fact]
	public void TheWalkDrawsEveryEventOfItsStagesTable()
	{
		var stage = Game.NewUser().MasterStage;
		// Over 600 draws, stage 1's table yields exactly nine distinct events.
		var all = Enumerable.Range(0, 600).Select(_ => stage.LotEvent()).ToList();
		Assert.Equal(9, all.Distinct().Count());
	}

	[Fact]
	public void ProgressStopsAtTheBossGoesBackToOneAndTheLastStageRepeats()
	{
		var user = Game.NewUser();
		// At step 19, NextStage refuses. Two steps stop at 20 instead of reaching 21.
		user.prg = 19;
		Assert.False(user.NextStage());
		user.StepProgress();
		user.StepProgress();
		Assert.Equal(20, user.prg);
		user.revived = true;
		// From step 20 with revived set, NextStage moves to stage 2 step 1, raises maxStageId to
		// 2, clears revived and saves stage 2.
		Assert.True(user.NextStage());
		Assert.Equal(new[] { 2, 1, 2 }, new[] { user.stage_id, user.prg, GameManager.ins.saveData.maxStageId });
		Assert.False(user.revived);
		Assert.Equal(2, SaveManager.ins.Load<GameSaveData>().user.stage_id);
		// Stage 2 is the last one, so clearing it restarts stage 2 at step 1.
		user.prg = 25;
		Assert.True(user.NextStage());
		Assert.Equal(new[] { 2, 1 }, new[] { user.stage_id, user.prg });
		user.prg = 10;
		// Going back from step 10 lands on step 1.
		user.BackProgress();
		Assert.Equal(1, user.prg);
	}

	[Fact]
	public void LevelsRiseOneACallWithTheirHpAndReviveOnlyOnce()
	{
		var user = Game.NewUser();
		// 30 exp covers levels 2 (10) and 3 (25) but not 4 (45), so two calls succeed and the
		// third fails.
		user.exp = 30;
		Assert.True(user.TryLevelUp().result);
		Assert.Equal(2, user.lv);
		// Each level adds 2 to 4 to hpMax, here from 20, and refills hp.
		Assert.InRange(user.base_hpMax, 22, 24);
		Assert.Equal(user.base_hpMax, user.hp);
		Assert.True(user.TryLevelUp().result);
		Assert.False(user.TryLevelUp().result);
		// TryTargetLevel sets the level and the exp to the cumulative amount for it: 70 at level
		// 5.
		user.TryTargetLevel(5);
		Assert.Equal(new[] { 5, 70 }, new[] { user.lv, user.exp });
		user.hp = 1;
		// The first revive refills hp to hpMax; a second is refused and leaves hp at 1.
		Assert.True(user.TryRevive());
		Assert.Equal(user.hpMax, user.hp);
		user.hp = 1;
		Assert.False(user.TryRevive());
		Assert.Equal(1, user.hp);
	}
}
