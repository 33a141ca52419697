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
	private static Vector3 applied; // the offset this shake has put on the camera
	
	private float realTimeCounter;
	
	// Use this for initialization
	void Start () {
		// Requires an object tagged MainCamera in the scene.
		_camera = GameObject.FindGameObjectWithTag("MainCamera").transform;	
		applied = Vector3.zero;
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
					// Each step replaces the last step's offset, so steps don't accumulate.
					float sin = Mathf.Sin((1.57f)/(shakeSteps-currentStep));
					_camera.rotation = Quaternion.Euler(a*shakeMultiplier*sin-applied.x+_camera.rotation.eulerAngles.x, b*shakeMultiplier*sin-applied.y+_camera.rotation.eulerAngles.y, c*shakeMultiplier*sin-applied.z+_camera.rotation.eulerAngles.z);
					applied = new Vector3(a, b, c)*shakeMultiplier*sin;
					currentStep++;
				} else {
					// After the last step, the next frame picks a new random direction.
					currentStep = 0;
				}
				// Real time is used, so shakes run at the same speed under any Time.timeScale.
				timer += Time.realtimeSinceStartup-realTimeCounter;
			} else {
				shaking = false;
				// Takes the last offset back, so the camera ends where the shake found it.
				_camera.rotation = Quaternion.Euler(_camera.rotation.eulerAngles - applied);
				applied = Vector3.zero;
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
