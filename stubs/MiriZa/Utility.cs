// Replacement for the MiriZa SDK's Utility (MiriZa.Utils), written from its callers: a random item
// of a collection (UnityEngine.Random; the default value for an empty one).
using System.Collections.Generic;

namespace MiriZa.Utils
{
    public static class Utility
    {
        public static T Random<T>(IEnumerable<T> items)
        {
            List<T> list = new List<T>(items);
            if (list.Count == 0)
                return default(T);
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
