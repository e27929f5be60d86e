using UnityEngine;

/// <summary>
/// Application-wide actions: Quit ends the application.
/// </summary>
public static class ApplicationController
{
    public static void Quit()
    {
        Application.Quit();
    }
}
