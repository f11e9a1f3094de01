// The start: registers the scenes (and the input axes), loads Intro and hands the frames to the console.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Register();
		Application.LoadLevel("Intro");
		Engine.Frame();
		return EngineConsole.Run(Console.In, Console.Out);
	}
}
