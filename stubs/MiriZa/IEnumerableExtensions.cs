// Replacement for MiriZa.SDK.Extensions.IEnumerableExtensions, written from its callers.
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
