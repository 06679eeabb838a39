// The shared helper: starts the game through the host's own scene builders, in a fresh save folder,
// and taps as the host does.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Model.User;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Everything here is static and shared, which is why the assembly turns off parallel test runs.
/// </summary>
public static class Game
{
	/// What the game logged, and what the host printed of the screen, since the last Start.
	public static readonly List<string> Logs = new List<string>();
	public static StringWriter Screen = new StringWriter();

	/// <summary>
	/// Subscribed once per process, so Logs keeps collecting across tests and relies on Start to
	/// clear it.
	/// </summary>
	static Game()
	{
		Application.logToConsole = false;
		Application.logMessageReceived += (message, stack, type) => Logs.Add(message);
	}

	/// Starts at the Title scene with the master data loaded; a new save folder unless one is given.
	public static string Start(string saveFolder = null)
	{
		// Passing an existing folder restarts onto that save, which lets a test reload what an
		// earlier run wrote.
		Application.persistentDataPath = saveFolder = saveFolder ?? Directory.CreateTempSubdirectory("save").FullName;
		Logs.Clear();
		// A fresh writer on each Start, so Screen holds only this run's output.
		Host.output = Screen = new StringWriter();
		Host.Start();
		Assert.True(App.Model.Master.Init.Done);
		return saveFolder;
	}

	/// A new game, past the stage title.
	public static User NewGame(string saveFolder = null)
	{
		Start(saveFolder);
		Tap("TitleMenu.OnClick StartButton", "TitleMenu.OnClick NewGameButton", "InGameManager.TitleClick");
		return User;
	}

	/// A new player outside the walk, with the master data and the common prefab there.
	public static User NewUser()
	{
		Start();
		var user = new User();
		user.UpdatePurchaseSummary();
		return user;
	}

	public static void Tap(params string[] lines)
	{
		foreach (var line in lines) Host.Do(line);
		// Errors are checked once, after every line has run, so the failing tap is not singled
		// out.
		Assert.Empty(Engine.errors);
	}

	public static T Get<T>() where T : Component { return Object.FindObjectOfType<T>(); }

	/// The shown components of that type, in hierarchy order (as Type[i] counts them).
	public static List<T> All<T>() { return Engine.Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToList(); }

	/// Whether an object at the end of that path of names (Parent/Child) is shown.
	public static bool Shown(string path) { return Engine.Hierarchy().Any(g => g.activeInHierarchy && Path(g).EndsWith("/" + path)); }

	/// The text of the shown object at the end of that path of names (Parent/Child).
	public static string Text(string path)
	{
		return Engine.Hierarchy().First(g => g.activeInHierarchy && Path(g).EndsWith("/" + path)).GetComponent<UnityEngine.UI.Text>().text;
	}

	/// <summary>
	/// The leading slash makes EndsWith match whole names only: "/Text" does not match
	/// "/DialogText".
	/// </summary>
	static string Path(GameObject go) { return (go.transform.parent == null ? "" : Path(go.transform.parent.gameObject)) + "/" + go.name; }

	/// Runs until the condition holds, at most a minute of game time.
	public static void Until(System.Func<bool> condition)
	{
		for (int i = 0; i < 1800 && !condition(); i++) Host.Run(Engine.FrameTime);
		// Checked again after the loop so that running out of frames fails the test instead of
		// returning quietly.
		Assert.True(condition());
	}

	/// A chosen alchemy material, as AlchemyManager's selectors hold it.
	public static AlchemySelectItem Select(User user, int id, int num)
	{
		var go = new GameObject("Select");
		var item = go.AddComponent<AlchemyItem>();
		// An id the player does not hold still gets a material, so a selector can name any id.
		item.item = user.materials.Find(id) ?? new Material { id = id };
		item.num = num;
		var select = go.AddComponent<AlchemySelectItem>();
		select.selectedItem = item;
		return select;
	}

	public static InGameManager Manager { get { return InGameManager.GetInstance(); } }

	public static User User { get { return Manager.user; } }

	public static string State { get { return Manager.State.CurrentState.GetType().Name; } }

	/// Enters a state as the walk's events do, and lets it run.
	public static void Enter(InGameState state)
	{
		Manager.State.ChangeState(state);
		Host.Run(Host.StepSeconds);
	}
}
