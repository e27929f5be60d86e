// Stand-ins for UnityEngine.Camera, Canvas and CanvasGroup. A camera keeps its orthographic size and
// maps screen points to the world as a plain orthographic camera of Screen's size would; main is
// the first active camera tagged MainCamera. Nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Active<Camera>())
                    if (c.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unitsPerPixel, p.y + (position.y - Screen.height / 2f) * unitsPerPixel, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            Vector3 p = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - p.x) * pixelsPerUnit, Screen.height / 2f + (position.y - p.y) * pixelsPerUnit, position.z - p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}
