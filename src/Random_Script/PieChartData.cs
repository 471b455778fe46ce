using UnityEngine;

[System.Serializable]
public class PieChartData
{
	[HideInInspector]
	public GameObject objectPool;
	[Range(1, 100)]
	public int spawnChance;

	[HideInInspector]
	public int startingValue;
	[HideInInspector]
	public int endingValue;

	//Calculate the starting value and ending value of each element in the pie chart
	public void SetBetweenValue(int min)
	{
		startingValue = min;
		// Both ends are inclusive. Min 10 with chance 25 covers 10–34, so the next slice starts at
		// 35.
		endingValue = min + spawnChance - 1;
	}

	//returns true if the value is in accordance to the starting and ending value
	public bool CheckIsBetween(int value)
	{
		if(startingValue <= value && endingValue >= value)
		{
			return true;
		}
		return false;
	}
}
