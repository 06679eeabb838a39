using App.Model.User;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewGameReachesTheWalkWithTheNewPlayer()
	{
		var user = Game.NewGame();
		Assert.Equal("InGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal("ソフィア", user.name);
		Assert.Equal(20, user.hp);
		Assert.Equal(10, user.coin);
		Assert.Equal(new[] { 1, 2, 3 }, user.materials.list.ConvertAll(m => m.id));
		Assert.Equal("InGameStateProgress", Game.State);
	}
}
