// Stand-in for the Heyzap SDK's HZInterstitialAd: showing one only prints.
using UnityEngine;

namespace Heyzap
{
    public class HZInterstitialAd
    {
        public static void Fetch()
        {
        }

        public static void Show()
        {
            Debug.Log("Interstitial ad shown");
        }
    }
}
