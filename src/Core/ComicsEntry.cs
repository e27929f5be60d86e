using System;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// One frame of a comic: where its sprite sits on the page, the subtitle key and voice line,
    /// and whether it joins the frames already on the page.
    /// </summary>
    [Serializable]
    public class ComicsEntry
    {
        public Vector2 spriteAnchorMin;
        public Vector2 spriteAnchorMax;
        public Vector2 spritePosition;
        public Vector2 spriteSize;
        public string subtitles;
        public int spriteIndex;
        public int voiceSoundIndex;
        public bool addToPrevious;
    }
}
