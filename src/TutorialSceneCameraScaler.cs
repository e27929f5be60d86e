/*
 * Runs a tutorial camera sequence: it can pan and zoom in toward a point at fixed height, waits
 * through a middle phase, can pan and zoom back, and then calls the end callback. The middle phase
 * is either a caller coroutine or a wait until TutorialSceneController.NPC_HIDE turns true, which
 * TutorialSceneCloud sets when it is enabled. Follow is disabled for the zoom-in and turned back
 * on only after the zoom-out.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutorialSceneCameraScaler : Singleton<TutorialSceneCameraScaler>
{
    public float zoomInState;
    public float zoomOutState;
    public FollowBehaviour follow;
    public Camera camera;

    private Vector3 startPOsition;
    
    public TutorialSceneCameraScaler()
    {
        Instance = this;
    }

    public void StartZoom(float posX, Action callback, Action MiddleStartCallback, Action MiddleEndCallback, bool startAnimate, bool endAnimate)
    {
        var pos = new Vector3(posX, 2.085f, -1);
        StartCoroutine(ZoomPingPong(pos, callback, MiddleStartCallback, MiddleEndCallback, null, startAnimate, endAnimate));
    }

    public void StartZoom(float posX, IEnumerator MiddleAction, Action endCallback)
    {
        var pos = new Vector3(posX, 2.085f, -1);
        StartCoroutine(ZoomPingPong(pos, endCallback, null, null, MiddleAction, true, true));
    }

    private IEnumerator ZoomPingPong(Vector3 pos, Action callback, Action MiddleStartCallback, Action MiddleEndCallback, IEnumerator MiddleAction, bool startAnimate = true, bool endAnimate = true)
    {
        float t = 0;
        if (startAnimate) {
            // The return point is stored only when zooming in. With startAnimate false, the
            // zoom-out goes back to whatever an earlier run stored.
            startPOsition = transform.position;
            follow.enabled = false;
            while (t <= 1) {
                yield return null;
                transform.position = Vector3.Lerp(startPOsition, pos, t);
                camera.orthographicSize = Mathf.Lerp(zoomOutState, zoomInState, t);
                // Unscaled time at double rate makes each leg take about half a second, even when
                // Time.timeScale is zero.
                t += Time.unscaledDeltaTime * 2;
            }
        }

        MiddleStartCallback?.Invoke();
        if (MiddleAction != null) {
            yield return MiddleAction;
        } else {
            // This is reset first so that a true left from an earlier cloud does not end the wait
            // at once.
            TutorialSceneController.NPC_HIDE = false;
            while (!TutorialSceneController.NPC_HIDE) {
                yield return null;
            }
        }
        MiddleEndCallback?.Invoke();

        if (endAnimate) {
            t = 0;
            while (t <= 1) {
                yield return null;
                transform.position = Vector3.Lerp(pos, startPOsition, t);
                camera.orthographicSize = Mathf.Lerp(zoomInState, zoomOutState, t);
                t += Time.unscaledDeltaTime * 2;
            }
            transform.position = startPOsition;
            camera.orthographicSize = zoomOutState;
            follow.enabled = true;
        }
        callback?.Invoke();
    }
}
