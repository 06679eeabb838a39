/*
 * Covers the walk screen of a new game. The stage title shows the stage and its boss until tapped.
 * Stepping advances the progress count and fires a background trigger. Auto walk runs until it
 * stops itself or an event leaves the walk, and coin recovery heals for a coin.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WalkTests
{
	[Fact]
	public void StageTitleShowsTheStageAndItsBossUntilTapped()
	{
		Game.Start();
		Game.Tap("TitleMenu.OnClick StartButton", "TitleMenu.OnClick NewGameButton");
		Assert.Equal("Stage1\n\n嘆きの墓地", Game.Text("StageTitle/Text"));
		Assert.Equal("InGame/Enemy/Textures/boss_01", Game.Get<InGameManager>().TitleImage.sprite.name);
		Game.Tap("InGameManager.TitleClick");
		Assert.False(Game.Shown("StageTitle"));
		// Closing the title starts the field music.
		Assert.Equal("bgm_Field", AudioManager.ins.main.clip.name);
		Assert.True(AudioManager.ins.main.isPlaying);
	}

	[Fact]
	public void StepMovesOnAndMeetsTheStagesEvents()
	{
		var user = Game.NewGame();
		var animator = Game.Manager.BgAnimator;
		// One step goes from 1 to 2 and fires one "prg" trigger.
		Game.Tap("InGameMenu.OnClick StepButton");
		Assert.Equal(2, user.prg);
		Assert.Equal(new[] { "prg" }, animator.triggers);
		// Up to 18 more steps are taken until an event moves the state off the walk. Each step
		// adds one trigger, so triggers equal prg - 1.
		for (int i = 0; i < 18 && Game.State == "InGameStateProgress"; i++) Game.Tap("InGameMenu.OnClick StepButton");
		Assert.NotEqual("InGameStateProgress", Game.State);
		Assert.Equal(user.prg - 1, animator.triggers.Count);
	}

	[Fact]
	public void AutoWalksUntilAnEventAndAutoOffStops()
	{
		var user = Game.NewGame();
		// autoClick is private, so it is read by reflection; null means auto walk has stopped.
		var auto = typeof(InGameMenu).GetField("autoClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Game.Tap("InGameMenu.AutoOn StepButton");
		Assert.True(user.prg > 1);
		// This waits until auto stops by itself or the state is neither walk nor alchemy.
		Game.Until(() => auto.GetValue(Game.Get<InGameMenu>()) == null || Game.State != "InGameStateProgress" && Game.State != "InGameStateAlchemy");
		Game.Enter(new InGameStateProgress());
		// Auto is switched on again on the step button, then off. Five seconds later prg has not
		// moved.
		Game.Get<InGameMenu>().AutoOn((RectTransform)Engine.Hierarchy().First(g => g.name == "StepButton").transform);
		Game.Tap("InGameMenu.AutoOff");
		int prg = user.prg;
		Host.Run(5f);
		Assert.Equal(prg, user.prg);
	}

	[Fact]
	public void CoinRecoveryHealsForACoinAndRefusesWhenBrokeOrFull()
	{
		var user = Game.NewGame();
		// At full hp the coin button refuses.
		Game.Tap("InGameMenu.OnClick CoinButton");
		Assert.Contains("HPは最大だ", Game.Screen.ToString());
		user.hp = 10;
		// From hp 10, one coin heals 3 to 8 and the purse drops to 9. At zero coins it refuses.
		Game.Tap("InGameMenu.OnClick CoinButton");
		Assert.InRange(user.hp, 13, 18);
		Assert.Equal("銀貨 9枚", Game.Text("ProgressMenu/Coin"));
		user.coin = 0;
		Game.Tap("InGameMenu.OnClick CoinButton");
		Assert.Contains("銀貨が足りない", Game.Screen.ToString());
	}
}
