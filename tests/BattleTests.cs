/*
 * Exercises battle by entering InGameStateBattle directly and tapping the battle menu, reading
 * enemy and player data from the live InGameManager. Meet is the shared entry: it requires the
 * player's turn to begin and returns the spawned enemy's data. The tests cover a win with a
 * level-up, specials paid for in max HP, the odds of escaping, and the one revive offered by ad on
 * death.
 */
using App.Model.User;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static Enemy Meet()
	{
		Game.Enter(new InGameStateBattle());
		Assert.Equal("InGameStatePlayerTurn", Game.State);
		return Game.Manager.EnemyUnit.data;
	}

	[Fact]
	public void AttackUntilTheEnemyFallsGivesExpAndALevel()
	{
		var user = Game.NewGame();
		var enemy = Meet();
		Assert.Equal(enemy.name, Game.Text("Enemy(Clone)/Name"));
		// With exp preset to 9, this enemy's reward must reach level 2, as asserted after the
		// fight.
		user.exp = 9;
		int hp = user.hp;
		Game.Tap("InGameMenu.OnClick AttackButton");
		// The first attack may or may not kill, so the test waits for either outcome. Setting hp
		// to 1 afterwards makes the second attack certain to finish the enemy.
		Game.Until(() => enemy.IsDead || Game.State == "InGameStatePlayerTurn");
		enemy.hp = 1;
		Game.Tap("InGameMenu.OnClick AttackButton");
		Game.Until(() => Game.State == "InGameStateProgress" || Game.State == "InGameStateDropItem");
		Assert.Equal(2, user.lv);
		Assert.Equal(9 + enemy.master.exp, user.exp);
		Assert.Contains("ソフィアはレベルが上がった。", Game.Screen.ToString());
		Assert.Equal("se_StageIn", AudioManager.ins.lvup.clip.name);
		// The defeated enemy unit is dropped from the manager.
		Assert.True(Game.Manager.EnemyUnit == null);
	}

	[Fact]
	public void SpecialsBetMaxHpThroughTheDialog()
	{
		var user = Game.NewGame();
		var enemy = Meet();
		enemy.hp = 99;
		user.hp = 10;
		// The coin button spends one of the new game's 10 coins and hands the turn to the enemy,
		// whose attack text appears.
		Game.Tap("InGameMenu.OnClick CoinButton");
		Assert.Equal(9, user.coin);
		Assert.Contains(enemy.name + " の攻撃", Game.Screen.ToString());
		Assert.Equal("InGameStatePlayerTurn", Game.State);
		// Declining a special's dialog gives input back and leaves the enemy's hp at 99.
		Game.Tap("InGameMenu.OnClick SpecialAButton");
		Assert.Contains("3倍のダメージ", Game.Text("DialogWindow/Text"));
		Game.Tap("DialogManager.OnClick NoButton");
		Assert.True(Game.Manager.InputEnable);
		Assert.Equal(99, enemy.hp);
		// Special B takes 10 from the enemy (99 to 89) and leaves base max HP at 17.
		Game.Tap("InGameMenu.OnClick SpecialBButton", "DialogManager.OnClick YesButton");
		Game.Until(() => Game.State == "InGameStatePlayerTurn" && Game.Manager.InputEnable);
		Assert.Equal(89, enemy.hp);
		Assert.Equal(17, user.base_hpMax);
		// With base max HP at 1, Special A is refused with the not-enough-max-HP message, and the
		// enemy keeps 89.
		user.base_hpMax = 1;
		Game.Tap("InGameMenu.OnClick SpecialAButton", "DialogManager.OnClick YesButton");
		Assert.Contains("最大HPが足りない", Game.Screen.ToString());
		Assert.Equal(89, enemy.hp);
	}

	[Fact]
	public void EscapeWorksHalfTheTimeButNeverFromTheBoss()
	{
		var user = Game.NewGame();
		bool escaped = false, caught = false;
		// Up to 30 encounters, stopping once both an escape and a failed escape have been seen. hp
		// is reset on each try so that counterattacks cannot kill the player between tries.
		for (int i = 0; i < 30 && !(escaped && caught); i++)
		{
			user.hp = 20;
			Meet();
			Game.Tap("InGameMenu.OnClick EscapeButton");
			Game.Until(() => Game.State == "InGameStateProgress" || Game.State == "InGameStatePlayerTurn");
			escaped |= Game.State == "InGameStateProgress";
			caught |= Game.State == "InGameStatePlayerTurn";
		}
		Assert.True(escaped && caught);
		// At max progress Meet brings the boss, and all three escape attempts return to the
		// player's turn.
		user.prg = user.MaxProgress;
		for (int i = 0; i < 3; i++)
		{
			user.hp = 20;
			Meet();
			Assert.True(Game.Manager.EnemyUnit.data.isBoss);
			Game.Tap("InGameMenu.OnClick EscapeButton");
			Game.Until(() => Game.State == "InGameStatePlayerTurn");
		}
	}

	[Fact]
	public void DeathOffersOneReviveByAdThenEndsTheGame()
	{
		var user = Game.NewGame();
		Meet();
		// At 1 HP the enemy turn kills the player and the revive ad appears. Accepting it restores
		// full HP once. A second death loads GameOver directly, and declining the offer in a fresh
		// game does the same.
		user.hp = 1;
		Game.Enter(new InGameStateEnemyTurn());
		Assert.Contains("やられてしまった", Game.Text("AdWindow/Text"));
		Game.Tap("AdDialogManager.OnClick YesButton");
		Assert.Equal(user.hpMax, user.hp);
		Assert.Equal("InGameStatePlayerTurn", Game.State);
		Assert.Contains("コンテニュー。HPが最大回復。", Game.Screen.ToString());
		user.hp = 1;
		Game.Enter(new InGameStateEnemyTurn());
		Assert.Equal("GameOver", Application.loadedLevelName);

		Game.NewGame();
		Meet();
		Game.User.hp = 1;
		Game.Enter(new InGameStateEnemyTurn());
		Game.Tap("AdDialogManager.OnClick NoButton");
		Assert.Equal("GameOver", Application.loadedLevelName);
	}
}
