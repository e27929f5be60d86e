using System;
using UnityEngine;


public class LogOutputHandler : MonoBehaviour
{
	public static LogOutputHandler instance;

	bool canLog = true;

	string level = string.Empty;

	static string message = string.Empty;

	/// <summary>
	/// Subscribes to Unity's log callback until it is destroyed, and the last instance to wake
	/// replaces the static reference.
	/// </summary>
	private void Awake ()
	{
		instance = this;
		Application.logMessageReceived += HandleLog;
	}

	private void OnDestroy ()
	{
		Application.logMessageReceived -= HandleLog;
	}

	public void HandleLog (string logString, string stackTrace, LogType type)
	{
	}

	/// <summary>
	/// Always writes to the Unity console first, then forwards to the instance handler, which does
	/// nothing.
	/// </summary>
	public static void HandleLog (string logString, LogType type = LogType.Exception)
	{
		Debug.Log (logString);
		if (instance != null) {
			instance.HandleLog (logString, string.Empty, type);
		}
	}

	/// <summary>
	/// Only clears the pending text, and only when an instance exists.
	/// </summary>
	public static void SendMessage ()
	{
		if (instance != null) {
			message = string.Empty;
		}
	}

	public static void AddToNextMessage (string logstring)
	{
	}
}
