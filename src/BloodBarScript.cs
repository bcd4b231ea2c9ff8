/*
 * Drives a UI health bar. Setting CurrentValue clamps it to 0..MaxValue and stores its fraction of
 * MaxValue, and Update eases the image fill toward that fraction every frame.
 */
using UnityEngine.UI;
using UnityEngine;

public class BloodBarScript : MonoBehaviour
{
    [SerializeField] private Image filled;
    [SerializeField] private float lerpSpeed;
    float currentValue;
    float maxValue;
    float fillAmount;

    public float CurrentValue
    {
        set
        {
            currentValue = Mathf.Clamp(value, 0, MaxValue);
            fillAmount = Map(CurrentValue, 0, MaxValue, 0, 1);
        }
        get
        {
            return currentValue;
        }
    }

    public float MaxValue
    {
        set
        {
            maxValue = value;
        }
        get
        {
            return maxValue;
        }
    }

    /// <summary>
    /// MaxValue is set first because the CurrentValue setter clamps against it.
    /// </summary>
    public void InitValue(float value)
    {
        MaxValue = value;
        CurrentValue = value;
    }

    void Start()
    {
        filled.fillAmount = fillAmount;
    }

    void Update()
    {
        HandleBar();
    }

    void HandleBar()
    {
        if (filled.fillAmount != fillAmount)
        {
            // Each frame the fill closes a lerpSpeed*deltaTime share of the remaining gap, so the
            // bar slows as it nears the target.
            filled.fillAmount = Mathf.Lerp(filled.fillAmount, fillAmount, lerpSpeed * Time.deltaTime);
        }
    }
    float Map(float value, float inMin, float inMax, float outMin, float outMax)
    {
        // For example, 50 of a maximum of 200 maps to 0.25.
        return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }
}
