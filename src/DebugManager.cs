/*
 * Keeps an in-memory debug log that Log appends to and mirrors to the Unity console, and shows it
 * in a UI Text on the object named DebugLog, which Start finds and hides and the debug buttons
 * toggle.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class DebugManager : MonoBehaviour
{
	private static GameObject debugLog;

	private static StringBuilder log = new StringBuilder().Append("[Debug Log]");

	void Start()
	{
		// GameObject.Find only returns active objects, so DebugLog must start active; until Start
		// has run, Log discards messages, the console copy included.
		debugLog = GameObject.Find("DebugLog");
		if (debugLog != null)
		{
			debugLog.SetActive(false);
		}
	}

	public void OnClick_Debug()
	{
		DebugContext.previousScene = Application.loadedLevelName;
		Application.LoadLevel(ConstNames.SCENE_DEBUG);
		DebugManager.clear();
	}


	public void OnClick_DebugLogOpen()
	{
		debugLog.GetComponent<Text>().text = log.ToString();
		debugLog.SetActive(!debugLog.activeSelf);
	}
		
	public static void clear()
	{
		DebugManager.log.Length = 0;
		DebugManager.log.Append("[Debug Log]");
	}

	public static void Log(string s)
	{
		if (debugLog == null)
		{
			return;
		}
		DebugManager.log.Append("\n").Append(s);
		Debug.Log(s);
		if (debugLog.activeSelf)
		{
			debugLog.GetComponent<Text>().text = log.ToString();
		}
	}

	public static void OpenLog()
	{
		// The object Start found and hid; GameObject.Find would skip it while it is inactive.
		if (debugLog != null)
		{
			debugLog.SetActive(true);
		}
	}

}
