using UnityEngine;
using UnityEngine.UI;

namespace DorlenexFunctions
{
    /// <summary>
    /// An image to fade between two colours, optionally scaling it too; offset delays its fade.
    /// </summary>
    public class ComicsImageEntry
    {
        public Image image;
        public Color min;
        public Color max;
        public bool needChangeScale;
        public float offset;
    }
}
