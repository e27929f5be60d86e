/*
 * Handles the Escape key by scene. In the main game scene it closes the most recently shown
 * window, else the item panel, else opens pause; in the start scenes it closes the location window
 * or quits. A stack of window types records which window is on top, fed by show and hide events
 * that Subscribe registers through reflection.
 */
using System.Collections.Generic;
using MiriZa.SDK.ExEvent;
using System.Linq;
using System.Reflection;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class BackButtonBehaviour : MonoBehaviour
{
    private const string MAIN_SCENE = "Main";
    private const string BEGIN = "_Begin";
    private const string FIRST = "FirstScene";
    /// <summary>
    /// Pushed on every show event. An entry leaves only when a hide event names the current top, so
    /// hiding a window below the top leaves the stack unchanged.
    /// </summary>
    Stack<IWindow>  windowsStack = new Stack<IWindow>();

    void Awake()
    {
        Subscribe();
    }

    [ExEventHandler(typeof(UIEvents.OnWindowShow))]
    public void OnWindowShow(UIEvents.OnWindowShow e)
    {
        windowsStack.Push(e.type);
    }

    [ExEventHandler(typeof(UIEvents.OnWindowHide))]
    public void OnWindowHide(UIEvents.OnWindowHide e)
    {
        if (!windowsStack.Any())
        {
            return;
        }

        if (windowsStack.Peek() == e.type)
        {
            windowsStack.Pop();
        }
    }

    private void Subscribe()
    {
        // Every method marked with ExEventHandler is registered with the dispatcher against this
        // instance, once per attribute, which is how OnWindowShow and OnWindowHide receive events.
        MethodInfo[] methodInfos =
            GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public |
                                 BindingFlags.Static | BindingFlags.FlattenHierarchy);
        foreach (MethodInfo method in methodInfos)
        {
            ExEventHandler[] attributes = method.GetCustomAttributes(typeof(ExEventHandler), true) as ExEventHandler[];
            if (attributes.Length > 0)
            {
                for (int i = 0; i < attributes.Length; i++)
                {
                    EventDispatcher.Instance.RegisterMessageHandler(attributes[i].Event, attributes[i].OnlyIfEnabled,
                        this,
                        method);
                }
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (MAIN_SCENE.Equals(SceneManager.GetActiveScene().name))
            {
                // While the tutorial is running and the location window is open, Escape is ignored
                // in the main scene.
                if (LevelController.ISTutorialStarted() &&
                    Singleton<LocationChoiseWindow>.Instance.gameObject.activeInHierarchy)
                {
                    return;
                }

                GameBackButton();
            }
            else if (BEGIN.Equals(SceneManager.GetActiveScene().name) || FIRST.Equals(SceneManager.GetActiveScene().name))
            {
                if (Singleton<LocationChoiseWindow>.Instance.gameObject.activeInHierarchy)
                {
                    Singleton<LocationChoiseWindow>.Instance.Hide();
                }
                else
                {
                    ApplicationController.Quit();
                }
            }
        }
    }

    void GameBackButton()
    {
        if (LoadingScreen.IS_LOADING_NOW)
            return;

        if (windowsStack.Any())
        {
            // The top entry is hidden but not popped here; it leaves the stack only when a
            // matching OnWindowHide event arrives.
            IWindow window = windowsStack.Peek();
            window.Hide();
        }
        else
        {
            if (Singleton<ItemPanelController>.Instance.IsOpened())
            {
                Singleton<ItemPanelController>.Instance.Close(false);
            }
            else if (!PausePanel.Instance.pauseGO.activeInHierarchy)
            {
                PausePanel.Instance.pauseButton.OnClick();
            }
        }
    }
}
