using UnityEngine;
using System.Collections.Generic;

public class NavManager : MonoBehaviour {

	public static List<NavPoint> NavPoints = new List<NavPoint>();

	// Use this for initialization
	void Awake () {

		// Static list, cleared in Awake; this object comes first in a level, so NavPoints register
		// after it.
		NavPoints.Clear();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void AddNavPoint(NavPoint aNew)
	{
		NavPoints.Add(aNew);
        Debug.Log(NavPoints);
	}

	public static Vector3 GetClosestNavPoint(Vector3 aPosition)
	{
		float min = int.MaxValue;
		NavPoint selected = null;
		
		foreach(NavPoint point in NavPoints)
		{
			if (Vector3.Distance(point.transform.position, aPosition) < min)
			{
				min = Vector3.Distance(point.transform.position, aPosition);
				selected = point;
			}
		}
		// With no waypoints the given position is returned.
		return (selected != null ? selected.transform.position : aPosition);
	}
}
