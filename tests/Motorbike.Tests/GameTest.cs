// The tests' shared start: the server stand-in on a free port, an empty data folder for each test, and the game
// started as a player starts it (Program.Main with the console's commands), or a later scene loaded by the test.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	static GameServer server;
	protected readonly string data = Path.Combine(Path.GetTempPath(), "motorbike-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		if (server == null) { server = new GameServer(0); server.Start(); }
		Environment.SetEnvironmentVariable("MOTORBIKE_DATA", data);
		ServerUp();
		Engine.Reset();
		Time.timeScale = 1;
		PlayIntroSound.messageString = string.Empty;
	}

	protected static void ServerUp() { Environment.SetEnvironmentVariable("MOTORBIKE_SERVER", server.Url); }
	protected static void ServerDown() { Environment.SetEnvironmentVariable("MOTORBIKE_SERVER", "http://127.0.0.1:9"); }

	// Starts the game through its own Main, the commands standing in for the player at the console.
	protected static string Start(params string[] commands)
	{
		TextReader oldIn = Console.In;
		TextWriter oldOut = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetIn(new StringReader(string.Join("\n", commands)));
		Console.SetOut(output);
		try { Program.Main(new string[0]); }
		finally { Console.SetIn(oldIn); Console.SetOut(oldOut); }
		return output.ToString();
	}

	// Starts the game, lets the intro end, then loads a later scene as a test may (behind the licence check).
	protected static string StartAt(string scene, params string[] commands)
	{
		Start("frames 120");
		Application.LoadLevel(scene);
		return Run(commands);
	}

	// More console commands in the running game.
	protected static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		EngineConsole.Run(new StringReader(string.Join("\n", commands)), output);
		return output.ToString();
	}

	protected static GUIControl Control(string text)
	{
		return GUI.Controls.Find(c => c.Text == text);
	}

	public void Dispose()
	{
		Exception[] errors = Engine.Exceptions.ToArray();
		Engine.Reset();
		try { Directory.Delete(data, true); } catch (IOException) { }
		Assert.Empty(errors);
	}
}
