// Stand-in for Firebase's FirebaseAnalytics: an event is only printed.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Debug.Log("Analytics " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
