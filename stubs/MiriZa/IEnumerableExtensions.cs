// Replacement for the MiriZa SDK's IEnumerableExtensions (namespace
// MiriZa.SDK.Extensions.IEnumerableExtensions), written from its callers: ToList on an array. Where
// System.Linq is imported too, this one is picked for arrays (the closer match), so nothing clashes.
using System.Collections.Generic;

namespace MiriZa.SDK.Extensions.IEnumerableExtensions
{
    public static class IEnumerableExtensions
    {
        public static List<T> ToList<T>(this T[] array)
        {
            return new List<T>(array);
        }
    }
}
