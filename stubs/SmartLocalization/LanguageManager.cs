// Replacement for the SmartLocalization library, written from its callers.
namespace SmartLocalization
{
    public class LanguageManager
    {
    }
}

namespace SmartLocalization.Editor
{
    public class LocalizedText : UnityEngine.MonoBehaviour
    {
    }
}
