/*
 * Wraps three iTween calls that move, turn or aim the object named "Main Camera" over a duration,
 * with an easing name that defaults to linear. Each call looks the camera up only when no
 * reference is held, and ignoretimescale keeps the tween running whatever the time scale is.
 */
using UnityEngine;

public class CameraAction : MonoBehaviour {
	
	private GameObject _camera;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void FindCamera()
	{
		_camera = GameObject.Find("Main Camera");
	}
	
	public void Move(Vector3 offset, float duration, string ease = "linear")
	{
		if(!_camera)
			FindCamera();
		
		iTween.MoveBy(_camera, iTween.Hash("amount", offset, "time", duration, "easetype", ease, "ignoretimescale", true));
	}
	
	public void Rotate(Vector3 offset, float duration, string ease = "linear")
	{
		if(!_camera)
			FindCamera();
		
		iTween.RotateBy(_camera, iTween.Hash("rotation", offset, "time", duration, "easetype", ease, "ignoretimescale", true));
	}
	
	public void LookAt(Vector3 target, float duration, string ease = "linear")
	{
		if(!_camera)
			FindCamera();
		
		iTween.LookTo(_camera, iTween.Hash("looktarget", target, "time", duration, "easetype", ease, "ignoretimescale", true));
	}
}
