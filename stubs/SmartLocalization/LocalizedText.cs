// Replacement for SmartLocalization's LocalizedText component, in the form the game's scripts use
// it (SmartLocalization.Editor; SetKey, CheckRT and a public Start are the game's own additions),
// written from its callers. It shows the text of its key in the Text on the same object.
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    public class LocalizedText : MonoBehaviour
    {
        public string localizedKey;
        public Text textObject;

        /// <summary>Finds the Text and shows the key's text, if a key is set. Callers also run it themselves.</summary>
        public void Start()
        {
            Refresh();
        }

        public void SetKey(string key)
        {
            SetKey(key, false);
        }

        /// <summary>
        /// Sets the key and shows its text. What the game's flag selects is not seen from its
        /// callers; with the one English language both forms show the key's text as it is.
        /// </summary>
        public void SetKey(string key, bool flag)
        {
            localizedKey = key;
            Refresh();
        }

        /// <summary>Right-to-left text would be reordered here; English is left to right, so the text stays as it is.</summary>
        public void CheckRT()
        {
        }

        void Refresh()
        {
            if (textObject == null)
                textObject = GetComponent<Text>();
            if (textObject != null && !string.IsNullOrEmpty(localizedKey))
                textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
