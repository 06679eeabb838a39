/*
 * Plays the stage boss. ReachTheBoss sets progress one short of the maximum and steps into the
 * boss state. BeatTheBoss starts the fight and wins it with the boss at 1 HP and attack raised to
 * 10. The tests cover retreating from the boss menu, and the story, stage change and repeated last
 * stage that follow a win.
 */
using System.Linq;
using App.Model.Master;
using UnityEngine;
using Xunit;

public class BossTests
{
	static void ReachTheBoss()
	{
		Game.User.prg = Game.User.MaxProgress - 1;
		Game.Enter(new InGameStateProgress());
		Game.Tap("InGameMenu.OnClick StepButton");
		Assert.Equal("InGameStateBoss", Game.State);
	}

	static void BeatTheBoss()
	{
		Game.Tap("InGameMenu.OnClick BattleButton");
		var boss = Game.Manager.EnemyUnit.data;
		Assert.True(boss.isBoss);
		boss.hp = 1;
		Game.User.base_atk = 10;
		Game.Tap("InGameMenu.OnClick AttackButton");
		Game.Until(() => boss.IsDead);
		// Ten seconds of host time let the win play out. If a drop opens the equip dialog it is
		// declined, so the flow can go on.
		Host.Run(10f);
		if (Game.Shown("EquipWindow")) Game.Tap("EquipDialogManager.OnClick NoButton");
	}

	[Fact]
	public void TheBossCanBeLeftFifteenStepsBack()
	{
		var user = Game.NewGame();
		ReachTheBoss();
		Assert.True(Game.Shown("BossMenu"));
		Game.Tap("InGameMenu.OnClick ReturnButton");
		Assert.Equal(user.MaxProgress - 15, user.prg);
		Assert.Equal("InGameStateProgress", Game.State);
	}

	[Fact]
	public void BeatingTheBossPlaysTheStoryThenTheNextStageAndTheLastStageRepeats()
	{
		var user = Game.NewGame();
		ReachTheBoss();
		Game.Tap("InGameMenu.OnClick BattleButton");
		Assert.Equal("bgm_Boss", AudioManager.ins.main.clip.name);
		// During the boss fight the stage background's green channel equals 0.1 to three decimal
		// places.
		Assert.Equal(0.1f, Game.Manager.StageBg.color.g, 3);
		// Re-enters the boss state so that BeatTheBoss can tap Battle again.
		Game.Enter(new InGameStateBoss());
		BeatTheBoss();

		var scenario = Game.Get<ScenarioManager>();
		var pages = Scenarios.CreateGroup(1).list;
		Assert.Equal(pages[0].message, scenario.Text.text);
		Assert.Equal("end/end_01_1", scenario.Image.sprite.name);
		// The first turn calls OnClick with the button's RectTransform directly, so both taps land
		// in the same frame.
		var next = (RectTransform)Engine.Hierarchy().First(g => g.name == "NextButton").transform;
		scenario.OnClick(next);
		scenario.OnClick(next); // a second tap while the page turns is not taken
		Host.Run(Host.StepSeconds);
		Assert.Equal(pages[1].message, scenario.Text.text);
		for (int i = 2; i < pages.Count; i++)
		{
			Game.Tap("ScenarioManager.OnClick NextButton");
			Assert.Equal(pages[i].message, scenario.Text.text);
		}
		Assert.Equal("end/end_01_2", scenario.Image.sprite.name);
		Game.Tap("ScenarioManager.OnClick NextButton");
		Assert.False(Game.Shown("Scenario"));
		// After the last page the game moves to stage 2 at progress 1 and shows its title overlay.
		Assert.Equal(new[] { 2, 1 }, new[] { user.stage_id, user.prg });
		Assert.Equal("Stage2\n\n黒き森", Game.Text("StageTitle/Text"));
		Assert.True(Game.Manager.Overlay.enabled);
		Assert.Equal("InGameStateProgress", Game.State);

		// Beating the stage 2 boss keeps stage 2 at progress 1, so the last stage repeats.
		Game.Tap("InGameManager.TitleClick");
		ReachTheBoss();
		BeatTheBoss();
		Assert.Equal(new[] { 2, 1 }, new[] { user.stage_id, user.prg });
		Assert.True(Game.Shown("StageTitle"));
	}
}
