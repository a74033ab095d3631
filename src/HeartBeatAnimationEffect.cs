using UnityEngine;

/// <summary>
/// Pulses its object's scale while enabled (GlobalGameManager enables it on the name label of the
/// side whose turn it is) and puts the scale back when disabled.
/// </summary>
public class HeartBeatAnimationEffect : MonoBehaviour
{
    [Header("Pulse")]
    public float pulseAmount = 0.1f;
    public float pulseSpeed = 6f;

    private Vector3 restScale;
    private float pulseTime;

    void OnEnable()
    {
        // OnDisable restores the scale, so the scale at enable time is the resting one.
        restScale = transform.localScale;
        pulseTime = 0;
    }

    void Update()
    {
        pulseTime += Time.deltaTime;
        transform.localScale = restScale * (1 + pulseAmount * Mathf.Abs(Mathf.Sin(pulseTime * pulseSpeed)));
    }

    void OnDisable()
    {
        transform.localScale = restScale;
    }
}
