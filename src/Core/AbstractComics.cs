using UnityEngine;

namespace Core
{
    /// <summary>
    /// One comic: its frames in order. Its sprites and voice lines are found in the comics bundle
    /// by indexInResourcesFolder ("n_sprite", "Phrase_n…"), and "comics_n" marks it as seen.
    /// </summary>
    public class AbstractComics : MonoBehaviour
    {
        public int indexInResourcesFolder;
        public ComicsEntry[] entries;
    }
}
