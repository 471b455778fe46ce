/*
 * Runs a fresh tap contest each time the component is enabled. OnEnable resets the counters and
 * sets Tapping. Update counts Fire1 presses until tapsRequired is reached (Success), or, with
 * useTimeLimit on, until timeLimit seconds of unpaused play pass (Fail). The result stays in
 * tapStatus for the caller to poll. Disabling mid-contest sets None, while a finished Success or
 * Fail is kept.
 */
using UnityEngine;

namespace SpiritSpecialBehaviour
{
    /// <summary>
    /// Tap-to-escape contest. The spirit enables this when it catches the player,
    /// the player taps Fire1, and the spirit polls tapStatus until Success or Fail.
    /// </summary>
    [AddComponentMenu("Project/Spirit/Action Tapping Script")]
    public class ActionTappingScript : MonoBehaviour
    {
        public enum TapStatus
        {
            None,       // no contest running
            Tapping,    // contest running
            Success,
            Fail
        }

        [Header("Tapping")]
        [Tooltip("Taps the player needs to escape")]
        public int tapsRequired = 10;

        [Header("Time Limit")]
        [Tooltip("Untick for spirits that only wait for Success (hide and seek sister, taunting spirit)")]
        public bool useTimeLimit = true;
        [Tooltip("Seconds the player has to reach the taps required")]
        public float timeLimit = 3f;

        [HideInInspector]
        public TapStatus tapStatus = TapStatus.None;

        private int tapCount;
        private float timeCounter;

        #region Contest
        private void OnEnable()
        {
            // every enable is a fresh contest
            tapCount = 0;
            timeCounter = 0f;
            tapStatus = TapStatus.Tapping;
        }

        private void OnDisable()
        {
            if (tapStatus == TapStatus.Tapping)
            {
                tapStatus = TapStatus.None;
            }
        }

        private void Update()
        {
            if (tapStatus != TapStatus.Tapping)
                return;

            // Returning before both the tap check and the timer stops the clock while paused, so
            // paused time never counts toward timeLimit.
            if (GameManager.PauseGame)
                return;

            if (RIKInputManager.IsFire1Down())
            {
                tapCount++;
                if (tapCount >= tapsRequired)
                {
                    tapStatus = TapStatus.Success;
                    // Returning here lets a tap that reaches the count win on the same frame the
                    // timer would otherwise have reached Fail.
                    return;
                }
            }

            if (useTimeLimit)
            {
                timeCounter += Time.deltaTime;
                if (timeCounter >= timeLimit)
                {
                    tapStatus = TapStatus.Fail;
                }
            }
        }
        #endregion
    }
}
