/*
 * Kicks the body backward with one impulse at spawn, then raises its material _Cutoff by 0.75 per
 * second so it fades away.
 */
using UnityEngine;

public class firstEnemyThrower : MonoBehaviour {
	
	private float deathTime;
	
	public SkinnedMeshRenderer renderer;
	
	void Start () {
		rigidbody.AddForce(transform.forward * -700, ForceMode.Impulse);
		deathTime = Time.time;
	}
	
	void Update () {
		if(renderer != null) {
			renderer.material.SetFloat("_Cutoff", (Time.time - deathTime) * 0.75f);
		}
	}
}
