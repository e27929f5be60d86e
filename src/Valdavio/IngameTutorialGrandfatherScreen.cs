using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

namespace Valdavio
{
    /// <summary>
    /// The grandfather's screen that tells a lesson: the text of a localization key and the
    /// character's picture. Unless shown without changing the interface, it hides the background
    /// elements until closed. Close raises IngameTutorialEvents.OnCloseGFScreen.
    /// </summary>
    public class IngameTutorialGrandfatherScreen : Singleton<IngameTutorialGrandfatherScreen>
    {
        public LocalizedText text;
        public Image character;

        private bool interfaceChanged;

        /// <summary>
        /// Registered when made, as the screen waits hidden until a lesson shows it.
        /// </summary>
        public IngameTutorialGrandfatherScreen()
        {
            Instance = this;
        }

        /// <summary>
        /// A null sprite keeps the picture shown last.
        /// </summary>
        public void Show(string key, bool withoutChangeInterface, Sprite sprite)
        {
            gameObject.SetActive(true);
            text.SetKey(key);
            if (sprite != null)
            {
                character.sprite = sprite;
            }
            if (!withoutChangeInterface && !interfaceChanged)
            {
                interfaceChanged = true;
                InterfaceController.instance.SetActiveBackGroundElements(false);
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);
            if (interfaceChanged)
            {
                interfaceChanged = false;
                InterfaceController.instance.SetActiveBackGroundElements(true);
            }
            IngameTutorialEvents.OnCloseGFScreen.Call();
        }
    }
}
