/*
 * Kills the player when an EnemyBullet-tagged collider enters this trigger or the parent falls too
 * low. It disables player and camera look and movement, sweeps the camera, tweens a grayscale ramp
 * from 0 to 1 and then reloads the current level. The dying flag makes the sequence run once per
 * life.
 */
using UnityEngine;

public class PlayerHitByBullet : MonoBehaviour {

	private GameObject _camera;
	private CameraAction _cameraAction;
	private GrayscaleEffect _grayscale;
	private ColorCorrectionCurves _correction;
    private Enemy _enemy;

    public bool dying;
    public bool isAFuckingGod;
	private float grayscaleDuration = 0.8f;

    /// <summary>
    /// Caches the camera effects, which must exist on "Main Camera" before any death can trigger.
    /// </summary>
    void Start() {
	    _camera = GameObject.Find("Main Camera");
		_cameraAction = _camera.GetComponent<CameraAction>();
		_grayscale = _camera.GetComponent<GrayscaleEffect>();
		_correction = _camera.GetComponent<ColorCorrectionCurves>();
	}

    void Update() {

        // Falling below this height counts as death; DyingEffect plays once per death.
        if (transform.parent.position.y < -3f)
        {
            DyingEffect();
        }
	}

    void OnTriggerEnter(Collider collision) {
        if (collision.gameObject.tag == "EnemyBullet") {
            _enemy = collision.GetComponent<BulletTrailEnemy>().enemy;

            if (!isAFuckingGod) {
				DyingEffect ();
			}
		}
	}

    private void DyingEffect() {
		if (dying) return;
		dying = true;
		GameObject player = GameObject.Find("Ziomboy");
		player.GetComponent<MouseLook>().enabled = false;
		player.GetComponent<CharacterMotor>().enabled = false;
		_camera.GetComponent<MouseLook>().enabled = false;
		// The move takes 0.6 s and the rotation takes 0.8 s, so the camera settles before the fade
		// ends.
		_cameraAction.Move(new Vector3(-0.5f, -1f, 0.5f), grayscaleDuration - 0.2f, "easeinoutback");
		_cameraAction.Rotate(new Vector3(0, 20, 0), grayscaleDuration, "easeinoutcubic");
		if (!_grayscale.enabled) {
			_grayscale.enabled = true;
		}
		// Runs on unscaled time so a slowed Time.timeScale does not stretch the fade. RestartLevel
		// fires when the tween completes.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", grayscaleDuration, "onupdate", "ChangeGreyscale", "oncomplete", "RestartLevel", "ignoretimescale", true));
		CameraShaker.Shake(1, 1, 2, true, true, true);
		Debug.Log ("oh my. i seem to have been ever so slightly shot!");
	}

	private void ChangeGreyscale(float val) {
		_grayscale.rampOffset = val;
	}

	private void RestartLevel() {
        // Static lists survive a level load, so they are emptied first.
        NavManager.NavPoints.Clear();
        MobManager.Enemies.Clear();
		Application.LoadLevel(Application.loadedLevel);		
	}
}
