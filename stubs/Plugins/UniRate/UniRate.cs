// Stand-in for onevcat's UniRate (global namespace): rating opens the store address and tells listeners; the
// rate prompt only prints.
using UnityEngine;

public class UniRate : MonoBehaviour
{
    public delegate void OnUserAttemptToRateDelegate();

    public event OnUserAttemptToRateDelegate OnUserAttemptToRate;

    static UniRate instance;

    /// Created on first use and kept across scene loads, as the plug-in does.
    public static UniRate Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("UniRateManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UniRate>();
            }
            return instance;
        }
    }

    public void RateIfNetworkAvailable()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
        OnUserAttemptToRate?.Invoke();
    }

    public void PromptIfNetworkAvailable()
    {
        Debug.Log("Rate this app? [Rate] [No, Thanks] [Remind Me Later]");
    }
}
