using System;
using UnityEngine;
using UnityEngine.UI;

namespace Valdavio
{
    /// <summary>
    /// An arrow on the screen's edge that points to a target in the world while the target is off
    /// screen; over a target on screen its image hides. It is placed each LateUpdate; SkipNextUpdate
    /// leaves one placement out, for a target that has just been moved.
    /// </summary>
    public class IngameTutorialScreenArrow : MonoBehaviour
    {
        private const float EDGE = 100f;

        public Image image;

        private Transform target;
        private bool skipNextUpdate;

        public void Show(Transform target)
        {
            this.target = target;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            target = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Makes the object the arrow's target.
        /// </summary>
        public void SetParent(GameObject target)
        {
            this.target = target.transform;
        }

        public void SkipNextUpdate()
        {
            skipNextUpdate = true;
        }

        public void LateUpdate()
        {
            if (skipNextUpdate)
            {
                skipNextUpdate = false;
                return;
            }
            if (target == null)
            {
                return;
            }

            Vector3 point = InterfaceController.MainCamera.WorldToScreenPoint(target.position);
            bool onScreen = point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height;
            image.enabled = !onScreen;
            if (onScreen)
            {
                return;
            }

            float x = Mathf.Min(Mathf.Max(point.x, EDGE), Screen.width - EDGE);
            float y = Mathf.Min(Mathf.Max(point.y, EDGE), Screen.height - EDGE);
            transform.position = new Vector3(x, y, 0);
            double angle = Math.Atan2(point.y - Screen.height / 2f, point.x - Screen.width / 2f) * 180 / Math.PI;
            transform.rotation = Quaternion.Euler(0, 0, (float)angle);
        }
    }
}
