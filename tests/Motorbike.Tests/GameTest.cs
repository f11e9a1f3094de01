// The tests' shared start: the server stand-in on a free port, an empty data folder for each test, and the game
// started as a player starts it (Program.Main with the console's commands), or a later scene loaded by the test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share static game state and the Console, so they must not run in parallel. The
/// assembly attribute above prevents it.
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// One server for all tests, on a free port.
	/// </summary>
	static GameServer server;
	/// <summary>
	/// A fresh folder for each test, so no saved file passes from one test to the next.
	/// </summary>
	protected readonly string data = Path.Combine(Path.GetTempPath(), "motorbike-test-" + Guid.NewGuid().ToString("N"));

	// The game's static fields as a new process has them: each test starts the game afresh.
	static readonly List<KeyValuePair<FieldInfo, object>> statics = typeof(GUISettingss).Assembly.GetTypes()
		.Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

	protected GameTest()
	{
		if (server == null) { server = new GameServer(0); server.Start(); }
		Environment.SetEnvironmentVariable("MOTORBIKE_DATA", data);
		ServerUp();
		NewProcess();
	}

	static void NewProcess()
	{
		// Cloneable values such as arrays are copied, so a test that writes into them leaves the
		// snapshot as it was.
		foreach (KeyValuePair<FieldInfo, object> s in statics) s.Key.SetValue(null, s.Value is ICloneable ? ((ICloneable)s.Value).Clone() : s.Value);
		Engine.Reset();
		Time.timeScale = 1;
	}

	// The game quits (no script having thrown) and a new process will start it: the saved files stay.
	protected static void Restart()
	{
		// Checked before the engine is reset, so an exception from the first run is not lost.
		Assert.Empty(Engine.Exceptions);
		NewProcess();
	}

	protected static void ServerUp() { Environment.SetEnvironmentVariable("MOTORBIKE_SERVER", server.Url); }
	/// <summary>
	/// A loopback port where the test server does not listen, so every request fails.
	/// </summary>
	protected static void ServerDown() { Environment.SetEnvironmentVariable("MOTORBIKE_SERVER", "http://127.0.0.1:9"); }

	// Starts the game through its own Main, the commands standing in for the player at the console.
	protected static string Start(params string[] commands)
	{
		TextReader oldIn = Console.In;
		TextWriter oldOut = Console.Out;
		StringWriter output = new StringWriter();
		// One console line per command. The reader then ends, which ends Main's loop after the
		// last command.
		Console.SetIn(new StringReader(string.Join("\n", commands)));
		Console.SetOut(output);
		try { Program.Main(new string[0]); }
		finally { Console.SetIn(oldIn); Console.SetOut(oldOut); }
		return output.ToString();
	}

	// Starts the game, lets the intro end, then loads a later scene as a test may (behind the licence check).
	protected static string StartAt(string scene, params string[] commands)
	{
		// 120 frames is past the end of the intro; About is already up at 90.
		Start("frames 120");
		Application.LoadLevel(scene);
		return Run(commands);
	}

	// More console commands in the running game.
	protected static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		// Goes straight to the console, so the game's start-up does not run again.
		EngineConsole.Run(new StringReader(string.Join("\n", commands)), output);
		return output.ToString();
	}

	protected static GUIControl Control(string text)
	{
		// The first control whose text matches exactly. The console's click also accepts trimmed
		// text in any case.
		return GUI.Controls.Find(c => c.Text == text);
	}

	public void Dispose()
	{
		// Taken before Engine.Reset so the list can still be checked after it.
		Exception[] errors = Engine.Exceptions.ToArray();
		Engine.Reset();
		// A missing or locked folder throws an IOException, which is ignored so that it cannot
		// hide the assertion below.
		try { Directory.Delete(data, true); } catch (IOException) { }
		Assert.Empty(errors);
	}
}
