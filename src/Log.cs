/*
 * All three logging methods have empty bodies, so calling them does nothing.
 */
using UnityEngine;


public static class Log
{
	public static void Info(object sender, string message)
	{
	}

	public static void Warning(object sender, string message)
	{
	}

	public static void Error(object sender, string message)
	{
	}
}
