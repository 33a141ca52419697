using UnityEngine;

/// <summary>
/// All state is static, so the last Shake call's duration, offset and multiplier carry over to
/// later calls that don't set them.
/// </summary>
public class CameraShaker : MonoBehaviour {
	public static int shakeOffset = 2;
	public static float shakeMultiplier = 1.0f;
	public static float shakeSteps = 6;
	public static float duration = 0.1f;
	
	public static Transform _camera;
	
	public static int currentStep;
	public static float a,b,c;
	
	private static float timer;
	private static bool shaking = false;
	private static bool x,y,z;
	
	private float realTimeCounter;
	
	// Use this for initialization
	void Start () {
		// Requires an object tagged MainCamera in the scene.
		_camera = GameObject.FindGameObjectWithTag("MainCamera").transform;	
	}
	
	// Update is called once per frame
	void Update () {
		if(shaking){
			if(timer<duration){
				if(currentStep == 0){
					
					// Int Random.Range excludes the max, so an offset of 2 gives a whole number
					// from -2 to 1.
					a = x ? Random.Range(-CameraShaker.shakeOffset,CameraShaker.shakeOffset) : 0;
					b = y ? Random.Range(-CameraShaker.shakeOffset,CameraShaker.shakeOffset) : 0;
					c = z ? Random.Range(-CameraShaker.shakeOffset,CameraShaker.shakeOffset) : 0;
					currentStep++;
				}
				
				//movement
				if(currentStep != shakeSteps){
					// With 6 steps, step 1 gives sin(0.314) ≈ 0.31 and step 5 gives sin(1.57) ≈ 1.
					// Each step adds to the current rotation, so steps accumulate.
					float sin = Mathf.Sin((1.57f)/(shakeSteps-currentStep));
					_camera.rotation = Quaternion.Euler(a*shakeMultiplier*sin+_camera.rotation.eulerAngles.x, b*shakeMultiplier*sin+_camera.rotation.eulerAngles.y, c*shakeMultiplier*sin+_camera.rotation.eulerAngles.z);
					currentStep++;
				} else {
					// After the last step, the next frame picks a new random direction.
					currentStep = 0;
				}
				// Real time is used, so shakes run at the same speed under any Time.timeScale.
				timer += Time.realtimeSinceStartup-realTimeCounter;
			} else {
				shaking = false;
				Debug.Log(_camera.rotation + " reset");
			}
			
		}
		realTimeCounter = Time.realtimeSinceStartup;
	}
	
	// Shake x and y with the current settings
	public static void Shake() {
		StartShake(true, true, false);
	}
	
	public static void Shake(bool shakeX, bool shakeY, bool shakeZ) {
		StartShake(shakeX, shakeY, shakeZ);
	}
	
	public static void Shake(float durationTime) {
		duration = durationTime;
		StartShake(true, true, false);
	}
	
	public static void Shake(float durationTime, bool shakeX, bool shakeY, bool shakeZ) {
		duration = durationTime;
		StartShake(shakeX, shakeY, shakeZ);
	}
	
	public static void Shake(float durationTime, int shakeOffsetValue, float shakeMultiplierValue) {
		duration = durationTime;
		shakeOffset = shakeOffsetValue;
		shakeMultiplier = shakeMultiplierValue;
		StartShake(true, true, false);
	}
	
	public static void Shake(float durationTime, int shakeOffsetValue, 
		float shakeMultiplierValue, bool shakeX, bool shakeY, bool shakeZ) {
		duration = durationTime;
		shakeOffset = shakeOffsetValue;
		shakeMultiplier = shakeMultiplierValue;
		StartShake(shakeX, shakeY, shakeZ);
	}
	
	/// <summary>
	/// Restarting resets the timer but not currentStep, so a new shake continues the current cycle.
	/// </summary>
	private static void StartShake(bool shakeX, bool shakeY, bool shakeZ){
		shaking = true;
		x = shakeX;
		y = shakeY;
		z = shakeZ; 
		timer = 0;
	}
}
