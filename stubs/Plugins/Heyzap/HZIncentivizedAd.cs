// Stand-in for the Heyzap SDK's HZIncentivizedAd (rewarded video): Fetch makes an ad available; Show plays it to
// the end, reports "incentivized_result_complete" and uses it up until the next Fetch.
using UnityEngine;

namespace Heyzap
{
    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static bool available;
        static AdDisplayListener listener;

        public static void Fetch()
        {
            available = true;
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Show()
        {
            if (!available) return;
            available = false;
            Debug.Log("Rewarded video played");
            listener?.Invoke("incentivized_result_complete", "default");
        }
    }
}
