using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the host does, in its own persistentDataPath, and drives it with
// the host's commands. Exceptions the player loop logs (as Unity does) fail the test.
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "coinpusher-tests", Guid.NewGuid().ToString("N"));
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Directory.CreateDirectory(dataPath);
		Console.SetOut(log);
		UnityEngine.Random.InitState(7);
		GameHost.Start(dataPath);
	}

	protected string Log => log.ToString();

	protected void Run(params string[] commands)
	{
		foreach (string c in commands) GameHost.Execute(c);
	}

	// Menu → loading screen → MainScene, until the saved or start board is loaded.
	protected void EnterGame()
	{
		Run("press MainMenuManager LoadGame", "wait 5");
		Assert.Contains("Finished loading", Log);
	}

	protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();

	protected static DropTriggerData Triggers() => (DropTriggerData)typeof(DropTriggersManager)
		.GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<DropTriggersManager>());

	public virtual void Dispose()
	{
		Engine.Reset();
		Console.SetOut(console);
		Directory.Delete(dataPath, true);
		string errors = string.Join("\n", log.ToString().Split('\n').Where(l => l.StartsWith("Exception:")));
		Assert.True(errors == "", errors);
	}
}
