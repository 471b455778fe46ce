/*
 * Tracks the player's bravery, a float meter capped at maxBravery, and regenerates it while the
 * player stands still. Every frame, Update runs BraveryBehavior. Once the movement axes have
 * stayed inside a dead zone for timeNeededBeforeStartRegen seconds, it adds bravery in steps every
 * 0.2 seconds, at a rate chosen by the current value. Other scripts lower or raise the meter
 * through AddBravery and the reset methods. BraveryData is written and read through SaveGameFree's
 * Saver, so a death can reload the last saved state.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using SaveGameFree;

[AddComponentMenu("Project/Player/Player Status Script")]
public class PlayerStatusScript : MonoBehaviour 
{
	/// <summary>
	/// Bravery gained per second in each band of currentBravery. The bands use the raw value, not a
	/// share of maxBravery.
	/// </summary>
	[System.Serializable]
    public class RegenSpeed 
    {
        public float belowTwenty;
        public float aboveTwenty;
        public float aboveFourty;
        public float aboveSixty;
        public float aboveEighty;
    }

	[System.Serializable]
    public class BraveryData 
    {
        public float maxBravery;

        public float currentBravery;
        public float timeNeededBeforeStartRegen;
    }

    [Header("Bravery Details")]
    public BraveryData braveryData;
    public RegenSpeed regenSpeed;

    /// <summary>
    /// Seconds spent standing still so far, and seconds since the last regen step. Both restart at
    /// zero on movement or on StopBraveryGain.
    /// </summary>
    float stopMovingCounter;
    float regenInterval;

    [HideInInspector]
    public bool playerDead;

    [Header("Bravery Hurting")]
    public float minimunBraveryGetReduce = 5;
    private string statusFileName = "PlayerStatus";


    void Awake()
    {
        if (GameManager.GMSelf.demoGame) return;
        if (!Saver.Initialized)
        {
            Saver.Initialize(FormatType.Binary, PathType.PersistentDataPath);
        }

        //check game mode
        if (PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.Continue)
        {
            braveryData = Saver.Load<PlayerStatusScript.BraveryData>(statusFileName);
        }
        else
        {
            // A retry before the first checkpoint restores the new game's bravery
            SavePlayerStatus();
        }
    }

    void Update()
    {
        BraveryBehavior();
    }

    void BraveryBehavior()
    {
        // A pause returns before any counter changes, so it neither advances nor resets the wait.
        if (GameManager.PauseGame) return;

        // Each axis must stay within ±0.1 for the player to count as standing still. Any larger
        // input resets both counters below.
        float vertical = Input.GetAxis("Vertical");
        float horizontal = Input.GetAxis("Horizontal");
        //check player movement override
        bool isAllowed = (vertical <= 0.1f && vertical >= -0.1f && horizontal <= 0.1f && horizontal >= -0.1f);
        //check player is not move
        //if true
        if (isAllowed)
        {
            // Regen starts only after the full delay. With timeNeededBeforeStartRegen at 3, about
            // 3 seconds of stillness pass before the step timer even starts counting.
            if (stopMovingCounter >= braveryData.timeNeededBeforeStartRegen)
            {
                if (regenInterval >= 0.2f)
                {
                    regenInterval = 0;

                    // At full bravery the step is used up with no gain, because the interval has
                    // already been reset.
                    if (braveryData.currentBravery >= braveryData.maxBravery) return;

                    //the speeds are per second: each step gains its 0.2 seconds' worth
                    if (braveryData.currentBravery > 80)
                    {
                        // The bands use strict greater-than, so exactly 80 falls into aboveSixty.
                        // At 50 with aboveFourty set to 5, each step adds 1, which is 5 per
                        // second.
                        braveryData.currentBravery += regenSpeed.aboveEighty * 0.2f;
                    }
                    else if (braveryData.currentBravery > 60)
                    {
                        braveryData.currentBravery += regenSpeed.aboveSixty * 0.2f;
                    }
                    else if (braveryData.currentBravery > 40)
                    {
                        braveryData.currentBravery += regenSpeed.aboveFourty * 0.2f;
                    }
                    else if (braveryData.currentBravery > 20)
                    {
                        braveryData.currentBravery += regenSpeed.aboveTwenty * 0.2f;
                    }
                    else
                    {
                        braveryData.currentBravery += regenSpeed.belowTwenty * 0.2f;
                    }
                    // not past the maximum, where AddBravery would ignore every scare
                    braveryData.currentBravery = Mathf.Min(braveryData.currentBravery, braveryData.maxBravery);

                }
                else
                {
                    regenInterval += 1 * Time.deltaTime;
                }

            }
            else
            {
                stopMovingCounter += 1 * Time.deltaTime;
            }
        }
        else // if false
        {
            stopMovingCounter = 0;
            regenInterval = 0;
        }
    }

    /// <summary>
    /// Negative amounts lower bravery and positive ones raise it. The result is clamped to
    /// -0.1..maxBravery, so 3 plus -10 ends at -0.1. When the result is under 60% of the maximum
    /// (under 60 when the maximum is 100), the candle heal hint is shown.
    /// </summary>
    public void AddBravery(float amount)
    {
        if (braveryData.currentBravery <= braveryData.maxBravery)
        {
            braveryData.currentBravery += amount;
            braveryData.currentBravery = Mathf.Clamp(braveryData.currentBravery, -0.1f, braveryData.maxBravery);

            if(HintSystemScript.instance != null && braveryData.currentBravery < (braveryData.maxBravery * 0.6f))
            {
                HintSystemScript.instance.Heal_DisplayCandleToHealGuideText();
            }
        }
        
    }

    public void IncreaseMaximumBravery(float amount)
    {
        braveryData.maxBravery += amount;
    }

    /// <summary>
    /// This only ever lowers the meter. A value already below minimunBraveryGetReduce stays as it
    /// is, so 3 stays 3 with the default of 5. The hint is shown in either case whenever the hint
    /// system exists.
    /// </summary>
    public void ReduceBraveryToMinimum()
    {
        if (braveryData.currentBravery >= minimunBraveryGetReduce)
        {
            braveryData.currentBravery = minimunBraveryGetReduce;
        }

        if (HintSystemScript.instance != null)
        {
            HintSystemScript.instance.Heal_DisplayCandleToHealGuideText();
        }
    }

    /// <summary>
    /// Leaves the meter 5 under the maximum, for example 95 of 100.
    /// </summary>
    public void Bravery_RestoreFullBravery()
    {
        braveryData.currentBravery = braveryData.maxBravery - 5;
    }

    /// <summary>
    /// Forces the full stand-still delay to start over before regen resumes.
    /// </summary>
    public void StopBraveryGain()
    {
        stopMovingCounter = 0;
        regenInterval = 0;
    }

    void PlayerDeadChecking()
    {
        if (playerDead)
            return;

        if(braveryData.currentBravery <= 0)
        {
            playerDead = true;
            GameManager.GMSelf.PlayerDead("No Bravery");
        }
    }

    /// <summary>
    /// Demo games never touch the save file.
    /// </summary>
    public void SavePlayerStatus()
    {
        if (!GameManager.GMSelf.demoGame)
        {
            Saver.Save(braveryData, statusFileName);
        }
    }

    /// <summary>
    /// The order matters. Loading first brings back the saved maxBravery, and the refill then
    /// overwrites the loaded currentBravery with that maximum minus 5.
    /// </summary>
    public void ResetPlayerDeadStatus()
    {
        if (!GameManager.GMSelf.demoGame)
        {
            braveryData = Saver.Load<PlayerStatusScript.BraveryData>(statusFileName);
        }

        Bravery_RestoreFullBravery();

        playerDead = false;
    }

    /// <summary>
    /// Empties bravery and sets the dead flag directly, without notifying GameManager.
    /// </summary>
    public void RegisterPlayerDead()
    {
        braveryData.currentBravery = 0f;
        playerDead = true;
    }
}
