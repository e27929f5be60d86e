using System.Collections.Generic;
using UnityEngine;

namespace Valdavio
{
    /// <summary>
    /// Marks where the lesson arrow points for a lesson and state (shifted sideways by offset.x).
    /// A magnet registers itself when it wakes and is dropped when destroyed; GetMagnet finds the
    /// one matching its type and state now.
    /// </summary>
    public class IngameTutorialArrowMagnet : MonoBehaviour
    {
        private static readonly List<IngameTutorialArrowMagnet> magnets = new List<IngameTutorialArrowMagnet>();

        public IngameTutorial.IngameTutorialTypes type;
        public IngameTutorialState state;
        public Vector3 offset;

        void Awake()
        {
            Register();
        }

        void OnDestroy()
        {
            magnets.Remove(this);
        }

        public void Register()
        {
            if (!magnets.Contains(this))
            {
                magnets.Add(this);
            }
        }

        /// <summary>
        /// The magnet for the lesson and state, or null when there is none.
        /// </summary>
        public static IngameTutorialArrowMagnet GetMagnet(IngameTutorial.IngameTutorialTypes type, IngameTutorialState state)
        {
            magnets.RemoveAll(magnet => magnet == null);
            foreach (IngameTutorialArrowMagnet magnet in magnets)
            {
                if (magnet.type == type && magnet.state == state)
                {
                    return magnet;
                }
            }
            return null;
        }
    }
}
