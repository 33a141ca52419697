// Replacement for the breakable-glass script BreakGlass: its thresholds, and BreakIt, which
// removes the pane (there are no shards to simulate here).
using UnityEngine;

public class BreakGlass : MonoBehaviour
{
	public float SlowdownCoefficient = 0.6f;
	public bool BreakByVelocity = true;
	public float BreakVelocity = 2;
	public bool BreakByImpulse;
	public float BreakImpulse = 2;

	public void BreakIt()
	{
		Destroy(gameObject);
	}
}
