using UnityEngine;

[AddComponentMenu("Project/Director System/Hidden/Spawn Pos Calculation Script")]
public class SpawnPositionCalculation : MonoBehaviour 
{
	//calculate the spawn point
	public static Vector3 CalculateSpawnPoint(Transform center, float degreeOfSpawn, float distance)
	{
		
		// Float Range includes both ends, so the angle runs from 0 to degreeOfSpawn + 1 degrees.
		// It turns from world +Z toward +X and ignores the rotation of center.
		float radian = Random.Range(0, degreeOfSpawn + 1) * Mathf.Deg2Rad;

		Vector3 outReturn=new Vector3(Mathf.Sin(radian), 0, Mathf.Cos(radian)) * distance;
		outReturn = center.position + outReturn;

        return outReturn;
    }

	// calculate the spawn point from the front
	public static Vector3 PositionOfSpawnFront(Transform center, float distance)
	{
		return center.position + center.forward * distance;
	}

	//calculate the spawn point within the field of view of the camera
	public static Vector3 CalculateSpawnPointWithinFOV(Transform center, float distance)
	{
		// A 60 degree field of view gives offsets of ±3 along world X.
		float fov = Camera.main.fieldOfView/2/10;

		Vector3 outReturn = new Vector3(center.position.x + Random.Range(-fov, fov), center.position.y, center.position.z);

		outReturn += center.forward * distance;

        return outReturn;
	}

	//calculate the spawn point to the left or right of the center
	public static Vector3 CalculateSpawnPointBehind(Transform center, float distance)
	{
		Vector3 outReturn = new Vector3();

		// Int Range excludes 3, so this picks left or right with even odds.
		int i = Random.Range(1, 3);

		if( i == 1)
		{
			outReturn = center.position + -center.right * distance;
		}
		else
		{
			outReturn = center.position + center.right * distance;
		}
		return outReturn;
	}
}
