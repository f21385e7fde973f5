using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game through the player's own scenes on a new world with its own save
/// folder, and puts back the game's static state (TuningValues, DebugContext, the diary's back
/// action) afterwards. An error the game logs fails the test unless it expects errors.
/// </summary>
public abstract class GameTest : IDisposable
{
	private static readonly FieldInfo[] tuningFields = typeof(TuningValues).GetFields();
	private readonly object[] tuning = tuningFields.Select(f => f.GetValue(TuningValues.Instance)).ToArray();
	private readonly string resourcesPath = Engine.ResourcesPath;
	protected readonly string saveFolder = Directory.CreateTempSubdirectory("game-tests").FullName;
	protected bool expectErrors;

	/// <summary>
	/// Loads the scene on an empty save folder holding these values over a saved game at Round1
	/// (not a first boot, no flags set), and runs its first frame.
	/// </summary>
	protected void Boot(string scene, params (string key, object value)[] saved)
	{
		File.Delete(Path.Combine(saveFolder, "PlayerPrefs.txt"));
		Engine.Reset(saveFolder);
		Scenes.Register();
		var values = new (string, object)[] { ("firstBoot", 1), ("RoundIndex", 1), ("EnemyHP", 6), ("EnemyMaxHP", 6),
			("RoundClearFlags", "0,0,0,0,0,0,0,0"), ("EndingFlags", "0,0,0") };
		foreach (var (key, value) in values.Concat(saved))
		{
			if (value is int number)
			{
				PlayerPrefs.SetInt(key, number);
			}
			else
			{
				PlayerPrefs.SetString(key, value is DateTime date ? date.ToBinary().ToString() : (string)value);
			}
		}
		Engine.LoadScene(scene);
		Engine.Frame();
	}

	protected static void Do(params string[] commands)
	{
		foreach (var command in commands)
		{
			Program.Execute(command);
		}
	}

	protected static SaveData Save
	{
		get { return SaveData.Instance; }
	}

	protected static string Scene
	{
		get { return Application.loadedLevelName; }
	}

	protected static List<string> Printed
	{
		get { return Engine.Output; }
	}

	protected static bool PrintedStart(string start)
	{
		return Printed.Any(line => line.StartsWith(start));
	}

	protected static bool Active(string path)
	{
		return GameObject.Find(path) != null;
	}

	protected static T Get<T>(string path) where T : Component
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	protected static string Text(string path)
	{
		return Get<Text>(path).text;
	}

	protected static string SpriteName(string path)
	{
		var renderer = Get<SpriteRenderer>(path);
		return (renderer != null ? renderer.sprite : Get<Image>(path).sprite)?.name;
	}

	protected static bool On(string path)
	{
		return Get<Button>(path).interactable;
	}

	protected static int Cells(string gauge)
	{
		return Enumerable.Range(1, Gauge.GAUGE_MAX).Count(i => Active(gauge + "/" + i.ToString("00")));
	}

	public void Dispose()
	{
		for (int i = 0; i < tuningFields.Length; i++)
		{
			tuningFields[i].SetValue(TuningValues.Instance, tuning[i]);
		}
		DebugContext.previousScene = null;
		DiaryController.backAction = null;
		Scenes.DebugMode = false;
		Scenes.DeleteAllData = false;
		Engine.ResourcesPath = resourcesPath;
		var errors = Printed.Where(line => line.StartsWith("[error]")).ToList();
		Directory.Delete(saveFolder, true);
		if (!expectErrors)
		{
			Assert.Empty(errors);
		}
	}
}
