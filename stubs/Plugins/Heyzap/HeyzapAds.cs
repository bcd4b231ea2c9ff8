// Stand-in for the Heyzap SDK's HeyzapAds (starting the ad network).
using UnityEngine;

namespace Heyzap
{
    public class HeyzapAds
    {
        public static void Start(string publisherId, int options)
        {
            Debug.Log("Heyzap started");
        }
    }
}
