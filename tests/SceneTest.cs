using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the example's scenes and commands with the output captured; each test starts in MainMenu
/// with no saved settings, and fails if a script threw.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly StringWriter output = new StringWriter();

	[ModuleInitializer]
	internal static void UseTempPrefs() { PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "tablefootball-test-prefs.txt"); }

	protected SceneTest()
	{
		File.Delete(PlayerPrefs.path);
		Engine.Out = output;
		GameConfig.statusGameType = GameStatus.InMainMenu;
		GameConfig.powerups = GameConfig.aimHelper = GameConfig.shadowSoccer = true;
		GameConfig.camFixed = GameConfig.vibrate = false;
		GameConfig.scoreLimit = 5;
		GameConfig.calibrationX = GameConfig.calibrationY = 0;
		Program.Start();
	}

	/// <summary>Runs the command lines and returns what they printed.</summary>
	protected string Do(params string[] lines)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string line in lines) Program.Do(line);
		return output.ToString().Substring(from);
	}

	protected static GameObject Find(string path) { return Program.Find(path); }
	protected static T[] All<T>() where T : UnityEngine.Object { return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T)); }
	protected static bool Shown(string path) { return Find(path).activeInHierarchy; }
	protected static string Text(string path) { return Find(path).GetComponent<UILabel>().text; }

	public void Dispose()
	{
		Engine.Out = Console.Out;
		Assert.True(Engine.Errors == 0, output.ToString());
	}
}
