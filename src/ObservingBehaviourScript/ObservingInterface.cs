/*
 * Tracks how long the player has watched an object using a gauge, and fires callbacks once the
 * gauge fills. Each ObserveObject call adds gaugeIncreaseSpeed × deltaTime to currentGaugevalue;
 * reaching gaugeValue sets observed and runs PerformBehavior, which sends Observing to
 * requireToActive, invokes observedEvent and calls observeDelegate. While the object is not yet
 * observed, FixedUpdate speeds the gauge up once per second as long as it keeps rising, and once
 * it stalls it resets the speed and lets the gauge drain. With useCustomObserveFunction set, the
 * gauge is bypassed and CustomObserve is sent instead.
 */
using UnityEngine;
using UnityEngine.Events;

[AddComponentMenu("Project/Asset/Observing Interface")]
public class ObservingInterface : MonoBehaviour{
	public delegate void ObservedDelegate();
	[HideInInspector]
	public ObservedDelegate observeDelegate;

    [Space(8)]
    public ObservationType observationType;

    [HeaderAttribute("Observation Details")]
    [Tooltip("IF player stop watching before success, the next time the player watch it require more")]
    public bool increaseGaugeValueIfStopObserve = true;
    public float gaugeIncreaseSpeed = 1f;

    [Header("Regen")]
    [Tooltip("Either gauge value will decrease or not if player stop watching")]
    public bool regenAbility = true;

    [Header("Custom Obsercation")]
	[Tooltip("If this is ticked, all the Gauge value calculation will handle by the Require To Active component")]
	public bool useCustomObserveFunction;
	[Tooltip("Value to consider as finish observation/HP")]
	public float gaugeValue;
	#region Variable Declare
	[Header("Component To Send")]
	[Tooltip("Component that use to receive the 'Observing' message")]public Component requireToActive;
	public float percentageForIncrement;

    [HeaderAttribute("Player Crouch")]
    [Tooltip("Tick this if you want it to appear when player crouch")]
    public bool isClueNarrativeObject = false;

    [Header("Bravery")]
	public bool bonusBravery = false;
	public float bonusBraveryValue = 0;
	
	[HideInInspector]
	public bool observed;
	[HideInInspector]
	public bool isObversing;
	
	//Gauge value cache
	[HideInInspector]
	public float currentGaugevalue = 0;
	

	[Header("Observed")]
	public UnityEvent observedEvent;

	[Header("Others")]
	[HideInInspector]public bool flashVignettePlayed;
	public bool noNeedToPlayFlashVignette = false;
	public bool resetIfDisable;
	public bool sendDisableMessageIfStopWatching;
	#endregion
	
	/// <summary>
	/// Inspector threshold captured in Awake, so Reset can undo the increments added when watching
	/// stops early.
	/// </summary>
	private float originalGaugeValue;
	private bool beginReduce = false;
	/// <summary>
	/// Gauge value at the last once-per-second check; a rise since then means the player kept
	/// watching.
	/// </summary>
	private float lastValue = 0.0f;
	/// <summary>
	/// False from the first ObserveObject call until watching is judged stopped; only then does
	/// FixedUpdate run the per-second boost check.
	/// </summary>
	private bool noNeedForGaugeBoost = true;
	private float boastTimeChecking = 0;
	private bool bonusBraveryGave = false;

	private void Awake()
	{
		originalGaugeValue = gaugeValue;
		flashVignettePlayed = noNeedToPlayFlashVignette;
	}

	private void FixedUpdate()
    {
        if (useCustomObserveFunction || observed)
            return;

        // Reduce Buildup value
        if (beginReduce && regenAbility)
        {
            currentGaugevalue -= Time.deltaTime * 1;

            if (currentGaugevalue <= 0)
            {
                currentGaugevalue = 0;
                beginReduce = false;
            }
        }
        else if (!observed && !noNeedForGaugeBoost)
        {
			
			if(boastTimeChecking >= 1)
			{
				if(currentGaugevalue > lastValue){
					// The boost grows with progress: at a gauge of 30 with percentageForIncrement
					// 10, the speed rises by 3.
					gaugeIncreaseSpeed += currentGaugevalue/100 * percentageForIncrement;
					lastValue = currentGaugevalue;
				}
				else{
					//Reset value
					gaugeIncreaseSpeed = 1;
					
					//Balanced Game Experience
					if(increaseGaugeValueIfStopObserve)
						++gaugeValue;
					
					// No rise in the last second counts as having stopped watching: the boost
					// check halts, draining starts, and gaugeValue may have been raised by one.
					noNeedForGaugeBoost = true;
					
					beginReduce = true;
				}
				boastTimeChecking = 0;	
			}
			else
				boastTimeChecking += Time.deltaTime;
        }
    }

    #region Class Behaviours
    public void ObserveObject()
    {
        if (!useCustomObserveFunction)
        {
            // The gauge builds only until the object is observed; after that every call goes
            // straight to PerformBehavior, which fires the callbacks again each time.
            if (!observed)
            {
                if (beginReduce)
                {
                    // Resuming cancels the drain and rebases lastValue, so the next check measures
                    // only new progress.
                    beginReduce = false;
                    lastValue = currentGaugevalue;
                }

                if (noNeedForGaugeBoost)
                    noNeedForGaugeBoost = false;

                currentGaugevalue += gaugeIncreaseSpeed * Time.deltaTime;

                if (currentGaugevalue >= gaugeValue)
                {
                    observed = true;
                    
                    //If this object is Clue Narrative Object, update its status
                    if (isClueNarrativeObject)
                        UpdateStatus();
                    
                    //Perform CallBacks
                    PerformBehavior();
                }
            }
            else
                PerformBehavior();
        }
       else
       {
            requireToActive.SendMessage("CustomObserve");
       }
    }

    public void UpdateStatus()
    {
        GameManager.playerBehaviourScript.observedObject.Add(this);
    }

    public void PerformBehavior()
    {
        if (requireToActive != null)
        {
            // The bravery bonus goes out with the first Observing message only; later messages,
            // and all messages when bonusBravery is off, carry no value. Reset re-arms it.
            if (!bonusBravery || bonusBraveryGave)
                requireToActive.SendMessage("Observing");
            else
            {
                requireToActive.SendMessage("Observing", bonusBraveryValue);
                bonusBraveryGave = true;
            }
        }

        // Only listeners set in the Inspector are counted here, so the event fires only when at
        // least one exists.
        if (observedEvent.GetPersistentEventCount() != 0)
            observedEvent.Invoke();

        if (observeDelegate != null)
            observeDelegate();
    }
    #endregion

    //Reset Value
    public void Reset()
    {
        lastValue = 0;
        boastTimeChecking = 0;
        currentGaugevalue = 0;
        gaugeIncreaseSpeed = 1;
        observed = false;
        beginReduce = true;
        noNeedForGaugeBoost = true;
        flashVignettePlayed = noNeedToPlayFlashVignette;
        bonusBraveryGave = false;
        // Restores the threshold captured in Awake, dropping any increments from stopped attempts.
        gaugeValue = originalGaugeValue;
    }

    private void OnDisable()
    {
        if (resetIfDisable)
            Reset();
    }
}
