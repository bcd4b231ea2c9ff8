using System;
using UnityEngine;

/// <summary>
/// A minimal clip player for the traps: "idle" loops; any other clip plays once for ClipTime
/// seconds and then raises Ended.
/// </summary>
public class SimpleAnimator : MonoBehaviour
{
    private const string IDLE = "idle";
    private const float ClipTime = 1f;

    public event Action Ended;

    private string clip;
    private float time;

    public void Play(string clip)
    {
        this.clip = clip;
        time = 0f;
    }

    void Update()
    {
        if (clip == null || clip == IDLE)
        {
            return;
        }
        time += Time.deltaTime;
        if (time >= ClipTime)
        {
            clip = null;
            if (Ended != null)
            {
                Ended();
            }
        }
    }
}
