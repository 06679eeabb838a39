/*
 * A new game loads the InGame scene with the starting player (name, 20 hp, 10 coins, stage 1 step
 * 1, materials 1 to 3) on the walk screen, with the status and purse text shown.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void NewGameReachesTheWalkWithTheNewPlayer()
	{
		var user = Game.NewGame();
		Assert.Equal("InGame", UnityEngine.Application.loadedLevelName);
		Assert.Equal("ソフィア", user.name);
		Assert.Equal(new[] { 20, 20, 10, 1, 1 }, new[] { user.hp, user.hpMax, user.coin, user.stage_id, user.prg });
		Assert.Equal(new[] { 1, 2, 3 }, user.materials.list.ConvertAll(m => m.id));
		Assert.Equal("InGameStateProgress", Game.State);
		Assert.Contains("ソフィア  Lv1", Game.Text("Status"));
		Assert.Equal("銀貨 10枚", Game.Text("ProgressMenu/Coin"));
	}
}
