using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: builds the scene, enters MODE LEVEL as the menu would, then runs the commands read
/// from standard input, printing each HUD label change, screen shown, analytics event and Debug.Log.
/// </summary>
public static class Program
{
	const string Usage = "commands: wait SECONDS, shoot ID POINTS, fall, exit, key UpArrow|DownArrow|Space|T, drag DX DY";
	static Scene World;
	static Dictionary<UILabel, string> Shown = new Dictionary<UILabel, string>();
	static Dictionary<GameObject, bool> ScreensShown = new Dictionary<GameObject, bool>();

	public static int Main(string[] args)
	{
		if (args.Length != 2 || !Enum.TryParse(args[0], out GamemodeManager.Modes mode) || mode == GamemodeManager.Modes.None || !int.TryParse(args[1], out int level))
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- Soldier|Zombie|Beach LEVEL");
			return 2;
		}
		Host.Reset();
		World = Scene.Build(mode);
		if (level < 0 || level >= LevelDataManager.Instance.Levels.Count)
		{
			Console.Error.WriteLine("levels: 0 to " + (LevelDataManager.Instance.Levels.Count - 1));
			return 2;
		}
		Scene.EnterLevel(mode, level);
		PrintChanges();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				RunCommand(words);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine(Usage + " (" + e.Message + ")");
			}
			PrintChanges();
		}
		return 0;
	}

	static void RunCommand(string[] words)
	{
		switch (words[0])
		{
			case "wait":
				Host.Run(float.Parse(words[1]), PrintChanges);
				PrintWorld();
				break;
			case "shoot":
				EnemyHandler target = EnemyManager.Instance.Enemies[int.Parse(words[1])];
				PlayerManager.Instance.AddScore(int.Parse(words[2]));
				target.KillAI();
				break;
			case "fall": PlayerManager.Instance.ResetPlayerPosition(); break;
			case "exit": PlayerManager.Instance.PlayerExitLevel(true); break;
			case "key": Host.PressKey(Enum.Parse<KeyCode>(words[1])); break;
			case "drag":
				World.UIRootObject.SendMessage("OnDrag", new Vector2(float.Parse(words[1]), float.Parse(words[2])));
				Console.WriteLine("  camera rotation " + PlayerManager.Instance.MainCamera.transform.eulerAngles);
				break;
			default: Console.WriteLine(Usage); break;
		}
	}

	static void PrintChanges()
	{
		foreach (UILabel label in World.Labels)
			if (!Shown.TryGetValue(label, out string text) || text != label.text)
			{
				Shown[label] = label.text;
				if (label.text != "")
					Console.WriteLine("[" + Time.time.ToString("F2") + "] " + label.name + ": " + label.text.Replace("\n", " | "));
			}
		foreach (GameObject screen in World.Screens)
		{
			if (screen.activeSelf && !(ScreensShown.TryGetValue(screen, out bool was) && was))
				Console.WriteLine("[" + Time.time.ToString("F2") + "] Screen shown: " + screen.name);
			ScreensShown[screen] = screen.activeSelf;
		}
	}

	static void PrintWorld()
	{
		foreach (EnemyHandler enemy in EnemyManager.Instance.Enemies)
			if (enemy != null)
				Console.WriteLine("  soldier " + enemy.SelfEnemyID + ": " + enemy.CurrentState + ", clip " +
								  Array.Find(Scene.SoldierClips, enemy.IsPlayingAnimation) + ", at " + enemy.transform.position);
		if (PlayerManager.Instance.ActiveShips != null)
			foreach (ShipHandler ship in PlayerManager.Instance.ActiveShips)
				if (ship != null)
					Console.WriteLine("  ship " + ship.ShipID + ": at " + ship.transform.position + ", moving " + ship.IsShipMoving + ", ramps open " + ship.AreRampsFullyOpen());
		float angle = World.TestRamp.transform.localEulerAngles.x;
		Console.WriteLine("  test ramp: angle " + (angle > 180 ? angle - 360 : angle).ToString("F1") + ", fully open " + World.TestRamp.IsFullyOpen + ", fully closed " + World.TestRamp.IsFullyClosed);
		Console.WriteLine("  animation tester: clip " + (Array.Find(new[] { "Idle", "T-pose" }, World.AnimationTester.GetComponent<Animation>().IsPlaying) ?? "none"));
	}
}
