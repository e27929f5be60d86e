// Stand-ins for UnityEngine.WWW and WWWForm (the obsolete web request API): there is no network,
// so a request completes at once with an error.
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }
    }

    public class WWW : CustomYieldInstruction
    {
        public WWW(string url, WWWForm form)
        {
            Debug.Log("WWW " + url + ": no network");
        }

        public string error
        {
            get { return "No network"; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }
    }
}
