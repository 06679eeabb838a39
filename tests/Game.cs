// The shared helper: starts the game through the host's own scene builders, in a fresh save folder,
// and taps as the host does.
using System;
using System.IO;
using System.Linq;
using App.Model.User;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	/// Starts at the Title scene with the master data loaded; a new save folder unless one is given.
	public static string Start(string saveFolder = null)
	{
		saveFolder = saveFolder ?? Directory.CreateTempSubdirectory("save").FullName;
		Application.persistentDataPath = saveFolder;
		Application.logToConsole = false;
		Host.output = TextWriter.Null;
		Host.Start();
		Assert.True(App.Model.Master.Init.Done);
		return saveFolder;
	}

	/// A new game, past the stage title.
	public static User NewGame()
	{
		Start();
		Tap("TitleMenu.OnClick StartButton", "TitleMenu.OnClick NewGameButton", "InGameManager.TitleClick");
		return User;
	}

	public static void Tap(params string[] lines)
	{
		foreach (var line in lines) Host.Do(line);
		Assert.Empty(Engine.errors);
	}

	public static T Get<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

	public static InGameManager Manager { get { return InGameManager.GetInstance(); } }

	public static User User { get { return Manager.user; } }

	public static string State { get { return Manager.State.CurrentState.GetType().Name; } }

	public static void Enter(InGameState state)
	{
		Manager.State.ChangeState(state);
		Host.Run(Host.StepSeconds);
	}

	public static string Text(string path)
	{
		return Engine.Hierarchy().Where(g => g.activeInHierarchy).Select(g => g.transform.Find(path)).First(t => t != null).GetComponent<UnityEngine.UI.Text>().text;
	}
}
