using UnityEngine;

/// <summary>
/// On the player's camera. Shakes the camera's local position around its rest position:
/// StartShake() until StopShake() (a spirit holding the player), or ShakeCamera() for a while (demon steps, demon spawn).
/// The rest position is restored when the shaking ends.
/// </summary>
[AddComponentMenu("Project/Player/Camera Shake")]
public class CameraShake : MonoBehaviour
{
    [Header("Start Shake")]
    [Tooltip("Shake distance (metres) between StartShake and StopShake")]
    public float continuousShakeAmount = 0.05f;

    [Header("Shake Camera")]
    [Tooltip("Metres of shake per unit of the amount given to ShakeCamera")]
    public float amountToDistance = 0.02f;

    private bool continuousShake;

    private float timedShakeAmount;
    private float timedShakeDuration;
    private float timedShakeCounter;
    private bool timedShakeFadeOut;

    private bool isShaking;
    private Vector3 restPosition;

    #region Shake Control
    public void StartShake()
    {
        continuousShake = true;
    }

    public void StopShake()
    {
        continuousShake = false;

        if (timedShakeCounter <= 0f)
            RestorePosition();
    }

    /// <summary>
    /// Shake for a duration. fadeOut: the shake dies down over the duration, otherwise it keeps the amount until the end.
    /// </summary>
    public void ShakeCamera(float amount, float duration, bool fadeOut)
    {
        if (duration <= 0f)
            return;

        // a weaker shake does not cut a stronger one that is still going
        if (timedShakeCounter > 0f && CurrentTimedAmount() > amount * amountToDistance)
            return;

        timedShakeAmount = amount;
        timedShakeDuration = timedShakeCounter = duration;
        timedShakeFadeOut = fadeOut;
    }
    #endregion

    #region Shaking
    private void LateUpdate()
    {
        float amount = continuousShake ? continuousShakeAmount : 0f;

        if (timedShakeCounter > 0f)
        {
            amount = Mathf.Max(amount, CurrentTimedAmount());
            timedShakeCounter -= Time.deltaTime;
        }

        if (amount > 0f)
        {
            if (!isShaking)
            {
                isShaking = true;
                restPosition = transform.localPosition;
            }
            transform.localPosition = restPosition + Random.insideUnitSphere * amount;
        }
        else
        {
            RestorePosition();
        }
    }

    private float CurrentTimedAmount()
    {
        float amount = timedShakeAmount * amountToDistance;
        if (timedShakeFadeOut)
            amount *= Mathf.Clamp01(timedShakeCounter / timedShakeDuration);
        return amount;
    }

    private void RestorePosition()
    {
        if (!isShaking)
            return;

        isShaking = false;
        transform.localPosition = restPosition;
    }

    private void OnDisable()
    {
        timedShakeCounter = 0f;
        continuousShake = false;
        RestorePosition();
    }
    #endregion
}
