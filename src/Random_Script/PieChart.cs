using UnityEngine;

[System.Serializable]
public class PieChart
{
	[Header("Agent")]
	public PieChartData physicAgentData;
	public PieChartData shakerAgentData;
	public PieChartData areaShakerAgentData;
	public PieChartData interactiveAgentData;
	public PieChartData floaterAgentData;
	public PieChartData ExplodeAgentData;

	public PieChartData awakeningSpirit;
	public PieChartData peekingSpirit;
	public PieChartData followingSpirit;
	public PieChartData tauntingSpirit;
	public PieChartData wanderingSpirit;
	public PieChartData chasingSpirit;

	[HideInInspector]
	public DirectorSystemScript directorSystem;

	[Header("Spirit")]
	[Range(1,100)]
	public int spawn_ChanceToSpawnSpiritWithAgent = 20;

	//Initialize the value of the pie chart data
	public void Initialize(DirectorSystemScript directorSystem, GameObject awakeningPool, GameObject peekingPool, GameObject followingPool, GameObject tauntingPool, GameObject wanderingPool, GameObject chasingPool)
	{
		// Agent slices are laid end to end from 0. With chances 30 and 20, physic covers 0–29 and
		// shaker covers 30–49.
		physicAgentData.SetBetweenValue(0);
		shakerAgentData.SetBetweenValue(physicAgentData.endingValue +1);
		areaShakerAgentData.SetBetweenValue(shakerAgentData.endingValue +1);
		interactiveAgentData.SetBetweenValue(areaShakerAgentData.endingValue +1);
		floaterAgentData.SetBetweenValue(interactiveAgentData.endingValue +1);
		ExplodeAgentData.SetBetweenValue(floaterAgentData.endingValue +1);

		// These spirit slices are laid again each time GetTotalPercentage_Spirit runs, and that
		// pass covers only the spirits that are present.
		awakeningSpirit.SetBetweenValue(0);
	    peekingSpirit.SetBetweenValue(awakeningSpirit.endingValue +1);
		followingSpirit.SetBetweenValue(peekingSpirit.endingValue +1);
		tauntingSpirit.SetBetweenValue(followingSpirit.endingValue +1);
		wanderingSpirit.SetBetweenValue(tauntingSpirit.endingValue +1);
		chasingSpirit.SetBetweenValue(wanderingSpirit.endingValue +1);

		this.directorSystem = directorSystem;

		awakeningSpirit.objectPool = awakeningPool;
		peekingSpirit.objectPool = peekingPool;
		followingSpirit.objectPool = followingPool;
		tauntingSpirit.objectPool = tauntingPool;
		wanderingSpirit.objectPool = wanderingPool;
		chasingSpirit.objectPool = chasingPool;
	}

	//Get the total percentage of the pie chart
	public int GetTotalPercentage()
	{

		// Only the agent chances count here. A value from 0 to this total minus one falls in
		// exactly one agent slice.
		return physicAgentData.spawnChance +
					shakerAgentData.spawnChance + 
					areaShakerAgentData.spawnChance +
					interactiveAgentData.spawnChance +
					floaterAgentData.spawnChance +
					ExplodeAgentData.spawnChance;
	}

	//Spawning the agent
	public void SpawnRelatedField(int value)
	{
		//Check whether or not to spawn spirit
		if(!GameManager.GMSelf.demoGame)
		Spawn_SpawnSpiritCheck();

		//Depends on the pie chart, it will spawn certain agent
		if(physicAgentData.CheckIsBetween(value))
		{
			// Agent kinds are numbered 1 to 6 in slice order. A value outside every slice spawns
			// no agent.
			directorSystem.SpawnAgent(1, true);
		}
		else if(shakerAgentData.CheckIsBetween(value))
		{
			directorSystem.SpawnAgent(2, true);
		}
		else if(areaShakerAgentData.CheckIsBetween(value))
		{
			directorSystem.SpawnAgent(3, true);
		}
		else if(interactiveAgentData.CheckIsBetween(value))
		{
			directorSystem.SpawnAgent(4, true);
		}
		else if(floaterAgentData.CheckIsBetween(value))
		{
			directorSystem.SpawnAgent(5, true);
		}
		else if(ExplodeAgentData.CheckIsBetween(value))
		{
			directorSystem.SpawnAgent(6, true);
		}
	}

	/// <summary>
	/// Outside the demo game this roll runs on every agent spawn, before the agent is picked. It
	/// does not depend on the agent value.
	/// </summary>
	void Spawn_SpawnSpiritCheck()
	{
		//check whether or not to spawn spirit
		if(Decision_SpawnSpirit())
		{
			// The total is computed, and the spirit slices laid, before the pick is checked
			// against them. With no spirit present every slice is empty, so nothing spawns.
			SpawnRelatedField_Spirit(Random.Range(0, GetTotalPercentage_Spirit()));
		}
	}

	//Get the total percentage of the spirit pie chart, laying its slices over the spirits present in the arena (the others get none)
	int GetTotalPercentage_Spirit()
	{
		
		// An absent pool or a null pool gets an empty slice, one whose end is one below its start,
		// so CheckIsBetween never matches it. With awakening 30 present and peeking absent,
		// awakening covers 0–29 and peeking covers 30–29.
		int total = 0;

		//if the spirit is present in the arena, then it will be counted as part of the pie chart
		awakeningSpirit.startingValue = total;
		if(awakeningSpirit.objectPool != null)
		if(awakeningSpirit.objectPool.activeInHierarchy)
			total += awakeningSpirit.spawnChance;
		awakeningSpirit.endingValue = total - 1;

		//if the spirit is present in the arena, then it will be counted as part of the pie chart
		peekingSpirit.startingValue = total;
		if(peekingSpirit.objectPool != null)
		if(peekingSpirit.objectPool.activeInHierarchy)
			total += peekingSpirit.spawnChance;
		peekingSpirit.endingValue = total - 1;

		//if the spirit is present in the arena, then it will be counted as part of the pie chart
		followingSpirit.startingValue = total;
		if(followingSpirit.objectPool != null)
		if(followingSpirit.objectPool.activeInHierarchy)
			total += followingSpirit.spawnChance;
		followingSpirit.endingValue = total - 1;

		//if the spirit is present in the arena, then it will be counted as part of the pie chart
		tauntingSpirit.startingValue = total;
		if(tauntingSpirit.objectPool != null)
		if(tauntingSpirit.objectPool.activeInHierarchy)
			total += tauntingSpirit.spawnChance;
		tauntingSpirit.endingValue = total - 1;

		//if the spirit is present in the arena, then it will be counted as part of the pie chart
		wanderingSpirit.startingValue = total;
		if(wanderingSpirit.objectPool != null)
		if(wanderingSpirit.objectPool.activeInHierarchy)
			total += wanderingSpirit.spawnChance;
		wanderingSpirit.endingValue = total - 1;

		//if the spirit is present in the arena, then it will be counted as part of the pie chart
		chasingSpirit.startingValue = total;
		if(chasingSpirit.objectPool != null)
		if(chasingSpirit.objectPool.activeInHierarchy)
			total += chasingSpirit.spawnChance;
		chasingSpirit.endingValue = total - 1;
		
		return total;
	}

	//Spawning the spirit
	public void SpawnRelatedField_Spirit(int value)
	{
		//if the spirit is present in the arena, then it will be spawned
		if(awakeningSpirit.CheckIsBetween(value))
		{
			// This reads the slices from the last GetTotalPercentage_Spirit, and the pool is
			// checked again before spawning.
			if(awakeningSpirit.objectPool.activeInHierarchy)
			{
				awakeningSpirit.objectPool.GetComponent<AwakeningSpiritPoolScript>().Spawn(false);
			}
		}
		//if the spirit is present in the arena, then it will be spawned
		else if(peekingSpirit.CheckIsBetween(value))
		{
			if(peekingSpirit.objectPool.activeInHierarchy)
			{
				peekingSpirit.objectPool.GetComponent<PeekabooPoolScript>().Spawn(false);
			}
		}
		//if the spirit is present in the arena, then it will be spawned
		else if(followingSpirit.CheckIsBetween(value))
		{
			if(followingSpirit.objectPool.activeInHierarchy)
			{
				followingSpirit.objectPool.GetComponent<FollowingSpiritPoolScript>().Spawn(false);
			}
		}
		//if the spirit is present in the arena, then it will be spawned
		else if(tauntingSpirit.CheckIsBetween(value))
		{
			if(tauntingSpirit.objectPool.activeInHierarchy)
			{
				tauntingSpirit.objectPool.GetComponent<TauntingSpiritPoolScript>().Spawn(false);
			}
		}
		//if the spirit is present in the arena, then it will be spawned
		else if(wanderingSpirit.CheckIsBetween(value))
		{
			if(wanderingSpirit.objectPool.activeInHierarchy)
			{
				wanderingSpirit.objectPool.GetComponent<WanderGhostPoolScript>().Spawn(false);
			}
		}
		//if the spirit is present in the arena, then it will be spawned
		else if(chasingSpirit.CheckIsBetween(value))
		{
			if(chasingSpirit.objectPool.activeInHierarchy)
			{
				chasingSpirit.objectPool.GetComponent<ChasingGhostPoolScript>().Spawn(false);
			}
		}
	}

	//return true if the pie chart spawn the spirit
	bool Decision_SpawnSpirit()
	{
		// Int Range excludes 100, so the value is 0–99. With the <= below, a chance of 20 passes
		// on 0–20, which is 21 of 100, and a chance of 100 always passes.
		int value = Random.Range(0, 100);

		//if the spawn chance is higher than the random number, then it will return true
		if(value <= spawn_ChanceToSpawnSpiritWithAgent)
		{
			return true;
		}
		return false;
	}
}
