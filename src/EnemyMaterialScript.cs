using UnityEngine;

public class EnemyMaterialScript : MonoBehaviour {
	private bool dead = false;
	private float deathTime;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(dead){
			// Raises _Cutoff by 0.75 per second since death, so after 2 s it is 1.5.
			gameObject.renderer.material.SetFloat("_Cutoff", (Time.time - deathTime)*0.75f);
			
		}
	}
	public void AnimateDeath(){
		// Only the first call records deathTime, so repeated calls do not restart the effect.
		if(!dead){
			dead = true;
			deathTime = Time.time;
		}
	}
}
