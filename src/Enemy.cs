/*
 * Runs one guard as a state machine. Update acts on CurrentState each frame, SetAiState runs the
 * entry steps for a new state, and CheckVision raycasts toward Player to switch into Attack. In
 * Attack the guard turns toward the player and fires bursts of bullet prefabs, half aimed straight
 * at the player and half led by the player's movement since the previous shot. Kill moves to Dead,
 * hides the gun, spawns drops and informs MobManager, while the two ragdoll-hit methods queue an
 * impulse that the Dead branch applies a few frames later. Guards not in TurretMode register with
 * MobManager in Awake, and MobManager can send them into RunToPoint.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public enum AiState
    {
        Idle,
        Wander,
        RunToPoint,
        Attack,
        Dead,
		/// <summary>
		/// TurretMode guards skip MobManager registration and animator updates, and fire at
		/// TurretTarget from their own position at a fixed interval.
		/// </summary>
		TurretMode
    }

    public AiState CurrentState = AiState.Wander;
    /// <summary>
    /// Written by SetAiState, so Attack entry can tell a fresh entry from a repeated one.
    /// </summary>
    protected AiState PreviousState;
    public GameObject Player;

    public Vector3 CurrentDestination;
    protected NavMeshAgent navAgent;
    protected Animator animator;
	public float VisionRange = 10;
    /// <summary>
    /// Grows by frame time in CheckVision until the player is confirmed; RunToPoint gives up after
    /// 4 s of this and Attack after 2 s.
    /// </summary>
    private float TimeSincePlayerLastSeen = 0;
    private Vector3 lookAtDest = Vector3.zero;
    public Transform Bullet;
    public Transform GunEnd;
    public Transform GunModel;
    public Transform Glasses;
    /// <summary>
    /// Distance in metres within which a Wander destination counts as reached.
    /// </summary>
    private float epsilon = 1.1f;
    /// <summary>
    /// Delay between shots in a burst, plus up to 0.1 s; after a burst it is doubled plus up to 0.5
    /// s, so 0.3 gives 0.3–0.4 s, then 0.6–1.1 s.
    /// </summary>
    public float ShootSpeed = 0.3f;
    private float timeSinceLastShoot = 0;
    public Transform temp;
    public AudioSource shotSound;
    public AudioSource shotSound1;
    public AudioSource shotSound2;
    public AudioSource Splat1;
    public AudioSource NeckCrack;
    /// <summary>
    /// Player position and time last sampled, set on entering Attack and after each Attack shot;
    /// the lead shot divides the distance moved by the time passed.
    /// </summary>
    private Vector3 prevPlayerPosition;
    private float prevPlayerPositionSampleTime;
    public SpawnGroup SpawnGroup;
    public Transform TurretTarget;


    private float deathTime;
    public float Health = 100;
    public float Spread = 0.2f;

    public GameObject muzzleFlash;
    public Light muzzleLight;

    public float flashTime;
    public float flashIntensity;
    private float lastShootTime;
    public float VisionAngle = 60;

    public GameObject ragdollRoot;
    /// <summary>
    /// CheckVision casts rays only on every fifth call.
    /// </summary>
    private int visionCounter;

    GameObject BloodPrefab;
    private LayerMask layersEnemyCanSee;
    /// <summary>
    /// Shots left in the current burst; int Random.Range(3,6) yields 3 to 5.
    /// </summary>
    private int shotsInSeries;

    float bulletSpeed = 28;
    /// <summary>
    /// Countdown in seconds; only Attack and TurretMode reduce it, so the first shot comes about
    /// one second after either state begins.
    /// </summary>
    private float nextShotTime = 1.0f;

    /// <summary>
    /// Kick impulse, torque and point, held until noFlyCounter counts down to zero in the Dead
    /// branch.
    /// </summary>
    Vector3 queuedKick = Vector3.zero;
    Vector3 queuedTorque = Vector3.zero;
    Vector3 queuedKickPoint = Vector3.zero;
    /// <summary>
    /// Frames left before the queued kick is applied.
    /// </summary>
    int noFlyCounter = 0;
    Rigidbody queuedRigidBody;
    private int shotno;

    void Start()
    {
        // Vision rays hit only the Level and PlayerController layers, so walls block sight and
        // other guards do not.
        layersEnemyCanSee = (1 <<  LayerMask.NameToLayer("Level")) | (1 << LayerMask.NameToLayer("PlayerController"));
        BloodPrefab = Resources.Load("Prefabs/BloodSplat") as GameObject;
        muzzleFlash.renderer.enabled = false;
        muzzleLight.enabled = false;
        animator = this.GetComponent<Animator>();
        shotsInSeries = Random.Range(3,6);
        // Runs the entry steps for the state chosen in the Inspector; Wander picks its first nav
        // point here. TurretMode has no case in SetAiState, so nothing happens for it.
        SetAiState(CurrentState);

        if (Player == null)
        {            
            Player = GameObject.FindGameObjectWithTag("Player");
        }
        // Each child rigidbody gets drag 1 and an EnemyBulletAbsorber component.
        Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody body in rigidbodies)
        {
            body.drag = 1;
            body.gameObject.AddComponent("EnemyBulletAbsorber");
        }

        Glasses = transform.Find("Root/Spine1/Spine2/Neck/okulary");
    }

    void Awake()
    {
        // Keeps turret guards out of MobManager.Enemies, so NotifyNearby, AlertEnemies and
        // TheyAreAllDead ignore them.
        if(CurrentState!=AiState.TurretMode)
            MobManager.AddEnemy(this);
        navAgent = GetComponent<NavMeshAgent>();
    }

    void Update()
    {
        if (CurrentState != AiState.TurretMode)
        {
            navAgent = GetComponent<NavMeshAgent>();
            UpdateAnimSystem();
        }
        switch (CurrentState)
        {
            case AiState.Wander:
                // Picks a new random nav point once within epsilon of the current one.
                if (Vector3.Distance(transform.position, CurrentDestination) <= epsilon)
                {
                    SetRandomTarget();
                }
                CheckVision();
                break;

            case AiState.RunToPoint:                
                CheckVision();
                // Runs to the destination MobManager set and returns to Wander once more than 4 s
                // pass without a sighting.
                if (TimeSincePlayerLastSeen > 4)
                {
                    SetAiState(AiState.Wander);
                }
                break;
            case AiState.Attack:
                Vector3 current = transform.forward;
                Vector3 target = (Player.transform.position - transform.position).normalized; 
                current.y = 0;
                target.y = 0;
                // Adds the flattened heading difference scaled by deltaTime*30, about half the gap
                // per frame at 60 fps, so the guard swings toward the player over a few frames
                // instead of snapping.
                transform.forward += (target - current) * Time.deltaTime * 30;
                if (nextShotTime <= 0)
                {

                    Vector3 origin = GunEnd.position;

                    // scary unity sounds to protect developers' brain from goo
                    int shotSoundIndex = Random.Range(1, 4);
                    // Random.Range(1, 4) returns 1, 2 or 3, so each sound plays about a third of
                    // the time.
                    if (shotSoundIndex == 1)
                    {
                        shotSound.Play();
                    }
                    else if (shotSoundIndex == 2)
                    {
                        shotSound1.Play();
                    }
                    else
                    {
                        shotSound2.Play();
                    }

                    shotno++;
                    Vector3 playerDirection;
                    Vector3 direction;
                    // 50% shoot at player, 50% shoot ahead of player
                    if (Random.value < .5f)
                    {
                        // Aims 0.6 m above the player's pivot.
                        playerDirection = Player.transform.position + Vector3.up * 0.6f;
                        direction = (playerDirection - origin).normalized;
                        Debug.DrawRay(origin, direction * 50, Color.cyan, 1);
                    }
                    else
                    {
                        Vector3 deltaPlayer = Player.transform.position - prevPlayerPosition;
                        // Speed measured since the previous shot or the start of the attack; the
                        // sample is updated only then, so this spans the whole gap between shots.
                        float playerVelocity = Vector3.Distance(Player.transform.position, prevPlayerPosition) / (Time.time - prevPlayerPositionSampleTime);
                        float distance = Vector3.Distance(Player.transform.position, transform.position);
                        float eta = distance / bulletSpeed;
                        // Example: distance 14 m and bulletSpeed 28 give eta 0.5 s; a 2 m move
                        // over 0.4 s gives velocity 5, so leadFactor is 0.5*5*0.632 = 1.58 and the
                        // target lies 1.58*2 = 3.16 m ahead along that move.
                        float leadFactor = eta * playerVelocity * 0.632f;
                        Vector3 targetPosition = Player.transform.position + leadFactor * deltaPlayer;
                        playerDirection = targetPosition + Vector3.up * 0.6f;
                        direction = (playerDirection - origin).normalized;
                        Debug.DrawRay(origin, direction * 50, Color.red, 1);
                    }
                    
                    // spawn bullet
                    Transform bullet = Instantiate(Bullet, origin, Quaternion.identity) as Transform;

                    // add some random variance
                    direction += Random.insideUnitSphere * Spread;

                    // add bullet forces
                    bullet.rigidbody.AddForce(direction.normalized * 1.4f, ForceMode.VelocityChange);
                    
                    bullet.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
                    bullet.tag = "EnemyBullet";

                    // Resets the ShootTime value that UpdateAnimSystem sends to the animator.
                    timeSinceLastShoot = 0;

                    // Restarts the current animator state from its beginning for each shot.
                    animator.ForceStateNormalizedTime(0f);
                    muzzleFlash.renderer.enabled = true;
                    muzzleFlash.animation.Rewind();
                    muzzleFlash.animation.Play("EnemyMuzzleFlash");
                    muzzleLight.enabled = true;

                    // reload and burst settings
                    shotsInSeries--;
                    if (shotsInSeries > 0)
                    {
                        nextShotTime = ShootSpeed + Random.value * 0.1f;
                    }
                    else
                    {
                        nextShotTime = ShootSpeed * 2 + Random.value * 0.5f;
                        shotsInSeries = Random.Range(3, 6);
                    }                    
                    
                   
                    // Lets the check below hide the muzzle flash 0.2 s after the latest shot.
                    lastShootTime = Time.time;

                    // Resamples the player so the next lead shot measures movement since this one.
                    prevPlayerPosition = Player.transform.position;
                    prevPlayerPositionSampleTime = Time.time;
                }
                else
                {
                    nextShotTime -= Time.deltaTime;
                    timeSinceLastShoot += Time.deltaTime;
                }

                if (Time.time - lastShootTime > 0.2f)
                {
                    muzzleFlash.renderer.enabled = false;
                    muzzleLight.enabled = false;
                    muzzleFlash.animation.Stop();
                }


                CheckVision();
                // Leaves Attack once more than 2 s pass without CheckVision confirming the player.
                if (TimeSincePlayerLastSeen > 2)
                {
                    Debug.Log("Where did he go??!??!?!");
                    SetAiState(AiState.Wander);
                }
                break;

            case AiState.Idle:
                
                break;
            case AiState.Dead:
                SkinnedMeshRenderer skin =  GetComponentInChildren<SkinnedMeshRenderer>();
                // The alpha cutoff rises by 0.75 per second, passing 1.0 about 1.33 s after death;
                // Kill destroys the object after 3 s.
                skin.material.SetFloat("_Cutoff", (Time.time - deathTime) * .75f);
                // With a counter of 3 the frames run 2, 1, 0: on 2 and 0 the root's motion is
                // zeroed, and on 0 the queued impulse is applied to the still ragdoll.
                if (noFlyCounter > 0)
                {
                    noFlyCounter--;
                    if ((noFlyCounter % 2) == 0)
                    {
                        ragdollRoot.rigidbody.velocity = Vector3.zero;
                        ragdollRoot.rigidbody.angularVelocity = Vector3.zero;
                    }

                    if (noFlyCounter == 0)
                    {
                        queuedRigidBody.AddForceAtPosition(queuedKick, queuedKickPoint, ForceMode.Impulse);
                        queuedRigidBody.AddTorque(queuedTorque, ForceMode.Impulse);
                    }
                }
                break;
            case AiState.TurretMode:
                // Unlike Attack there is no burst logic and no turning; the interval is always
                // ShootSpeed.
                if (nextShotTime <= 0)
                {
                    
                    Vector3 origin = transform.position;

                    // scary unity sounds to protect developers' brain from goo
                    int shotSoundIndex = Random.Range(1, 4);
                    if (shotSoundIndex == 1)
                    {
                        shotSound.Play();
                    }
                    else if (shotSoundIndex == 2)
                    {
                        shotSound1.Play();
                    }
                    else
                    {
                        shotSound2.Play();
                    }

                    Vector3 direction = (TurretTarget.position - origin).normalized;
                    Debug.DrawRay(origin, direction * 50, Color.blue, 1);

                    // spawn bullet
                    Transform bullet = Instantiate(Bullet, origin, Quaternion.identity) as Transform;

                    // add some random variance
                    direction += Random.insideUnitSphere * Spread;

                    // add bullet forces
                    bullet.rigidbody.AddForce(direction * 1.4f, ForceMode.VelocityChange);

                    bullet.transform.forward = direction.normalized;
                    bullet.tag = "EnemyBullet";

                    nextShotTime = ShootSpeed;
                    timeSinceLastShoot = 0;
                }
                else
                {
                    nextShotTime -= Time.deltaTime;
                    timeSinceLastShoot += Time.deltaTime;
                }
                break;
        }
    }

    void SetRandomTarget()
    {
        // With no nav points the destination is left unchanged.
        if (NavManager.NavPoints.Count == 0)
            return;
        // Int Random.Range excludes the max, so the index stays below Count.
        int select = Random.Range(0, NavManager.NavPoints.Count);
        SetDestination(NavManager.NavPoints[select].transform.position);
    }

    public void SetDestination(Vector3 aDest)
    {
        navAgent.SetDestination(aDest);
        CurrentDestination = aDest;
    }

    void StopMovement()
    {
        // Aims the agent at its own position and stops it, so CurrentDestination matches where the
        // guard stands.
        navAgent.SetDestination(this.transform.position);
        CurrentDestination = this.transform.position;
        navAgent.Stop();
    }

    void UpdateAnimSystem()
    {
        // Feeds speed, health and time since the last shot to the animator each frame outside
        // TurretMode.
        animator.SetFloat("Velocity", navAgent.velocity.magnitude);
        animator.SetFloat("Health", Health);
        animator.SetFloat("ShootTime", timeSinceLastShoot);        
    }

    void CheckVision()
    {
		visionCounter++;
		
		// On four calls out of five only the unseen time grows, with no raycasts.
		if (visionCounter<5)
		{
			TimeSincePlayerLastSeen += Time.deltaTime;
			return;
		}
			
		visionCounter = 0;
		
		int seenTimes = 0;
		// Up to 8 noisy rays; three hits on the Player tag trigger Attack.
		for (int i = 0; i<8; i++)
		{
			// Rays start 1.4 m above the guard's pivot.
			Vector3 emittingPointPosition = this.transform.position;		
			emittingPointPosition.y += 1.4f;
			
			Vector3 forward = this.transform.TransformDirection(Vector3.forward);
			Vector3 toPlayer = (Player.transform.position - emittingPointPosition);

        //vision cone

			float angle = Vector3.Angle(forward,toPlayer);
			// Direction to the player is the same on every pass, so outside the cone (VisionAngle
			// each side of forward) the first pass stops the loop.
			if (angle>VisionAngle)
			{
				break;
			}

			
			Vector3 noiseVector = Random.insideUnitSphere;
			// The 0.5 m jitter is added before normalising, so its angular effect shrinks with
			// distance, about 3 degrees at 10 m.
			toPlayer += noiseVector*0.5f;
			
			
			
			RaycastHit hitInfo;
			bool hit = Physics.Raycast(emittingPointPosition,toPlayer.normalized, out hitInfo, VisionRange, layersEnemyCanSee);			
			if (hit)
			{		

				Debug.DrawLine(emittingPointPosition,hitInfo.point, Color.magenta);
				Debug.DrawLine(hitInfo.collider.transform.position,new Vector3(hitInfo.collider.transform.position.x,hitInfo.collider.transform.position.y+2,hitInfo.collider.transform.position.z), Color.magenta);
			}
			
			if (hit)
			{
				if (hitInfo.collider.tag == "Player")
				{				
					seenTimes++;
				}
			}
			
			if (seenTimes>=3)
			{
                SetAiState(AiState.Attack);
                TimeSincePlayerLastSeen = 0;
				return;
			}
		}
		
		// Reached only when the player was not confirmed this call.
		TimeSincePlayerLastSeen += Time.deltaTime;
		
    }

    public void SetAiState(AiState aNewState)
    {
        PreviousState = CurrentState;
        CurrentState = aNewState;

        switch (CurrentState)
        {
            case AiState.Idle:
                // Idle only sets speed to 0; the agent keeps its current destination.
                navAgent.speed = 0;

                break;
            case  AiState.Wander:
                animator.SetBool("EnterAttack", false);
                navAgent.speed = 2;
                TimeSincePlayerLastSeen = 0;
                // Resets the unseen timer and heads for a random nav point at speed 2.
                SetRandomTarget();

                break;
            case AiState.RunToPoint:
                TimeSincePlayerLastSeen = 0;
                navAgent.speed = 5;
                break;

            case AiState.Attack:
                navAgent.speed = 0;
                animator.SetBool("EnterAttack", true);
                StopMovement();

                // Only a fresh entry alerts nearby guards and takes the first player sample;
                // repeated Attack calls from CheckVision skip both.
                if (PreviousState != AiState.Attack)
                {
                    MobManager.NotifyNearby(this);
                    // The lead shot's first position sample is taken here.
                    prevPlayerPosition = Player.transform.position;
                    prevPlayerPositionSampleTime = Time.time;
                }


                break;

            case AiState.Dead:
                navAgent.speed = 0;
                StopMovement();
                animator.SetFloat("Health", 0);                
                break;
        }
    }



    public void Kill(bool aRemoveGun = false)
    {
        Splat1.Play();
        Splat1.pitch = Time.timeScale;
        // Subtracting 120 drops full health of 100 to -20, so MobManager.TheyAreAllDead counts
        // this guard as dead.
        Health -= 120;
        deathTime = Time.time;
        SetAiState(AiState.Dead);
        animator.enabled = false;
        // In the ArtLobby level, shows the spawner's remaining units plus living registered
        // guards; this guard is already Dead, so it is not counted.
        if (Application.loadedLevelName == "ArtLobby")
        {
            int unitsToBeSpawned = GameObject.FindWithTag("Spawner").GetComponent<SpawnGroup>().UnitsToBeSpawned;
            foreach (Enemy enemy in MobManager.Enemies)
            {
                if (enemy.CurrentState != AiState.Dead)
                {
                    unitsToBeSpawned++;
                }
            }
            string textString = " " + unitsToBeSpawned.ToString() + " ";
            TextOverlay.Display(textString);
        }

        MusicManager.Play();

        SkinnedMeshRenderer skin =  GetComponentInChildren<SkinnedMeshRenderer>();
        skin.material = Resources.Load("Materials/RED STUFF") as Material;

        // The DeadBody layer is not in layersEnemyCanSee, so other guards' vision rays pass
        // through the body.
        gameObject.layer = LayerMask.NameToLayer("DeadBody");
        if (SpawnGroup != null)
        {
            // Frees a slot in the SpawnGroup that spawned this guard.
            SpawnGroup.SpawnCount--;
        }

        // disable gun rendering
        
        MeshRenderer[] gunMeshes = GunModel.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in gunMeshes)
        {
            renderer.enabled = false;
        }

		
		
        // spawn gun pickup
		
		if (!aRemoveGun)
		{
			GameObject gunPickup = Instantiate(Resources.Load("Prefabs/Gun Pickup") , GunModel.transform.position , Quaternion.Euler (90,180,180) ) as GameObject;
			gunPickup.rigidbody.AddForce(new Vector3(Random.value * 1.5f, Random.value * 1.5f, Random.value * 1.5f),ForceMode.VelocityChange);
            gunPickup.rigidbody.AddTorque(new Vector3(1, 0.2f, 0.5f), ForceMode.VelocityChange);
		}

		// Drops a glasses prefab at the Glasses transform and hides the worn one, except when
		// LevelEnder marks the end of the level.
		if (!GameObject.Find("ScriptsPlace").GetComponent<LevelEnder>().isEndLevel)
		{
			GameObject droppedGlasses = Instantiate(Resources.Load("Prefabs/okulary") , Glasses.transform.position , Glasses.rotation ) as GameObject;
			droppedGlasses.rigidbody.AddForce(new Vector3(Random.value * 0.1f, Random.value *0.1f, Random.value *0.1f),ForceMode.VelocityChange);
			droppedGlasses.rigidbody.AddTorque(new Vector3(.5f,.1f,.25f), ForceMode.VelocityChange);
			Glasses.gameObject.SetActive(false);
		}
        
        // KillEnemy raises EnemyKilled; NotifyNearby then sends idle or wandering guards toward
        // the player.
        MobManager.KillEnemy(this);
        MobManager.NotifyNearby(this);
        Destroy(gameObject,3);
    }

    /// <summary>
    /// Plays the neck crack, spawns blood at the kick point and queues an upward-biased kick of
    /// 1000 times the direction plus 400 up, with torque, for three frames later.
    /// </summary>
    public void takeDownKicker(Vector3 kickDirection, Vector3 kickPoint)
    {

        NeckCrack.Play();

        queuedRigidBody = ragdollRoot.rigidbody;
        queuedKick = kickDirection * 1000 + Vector3.up * 400;
        queuedTorque = new Vector3(100, 200, 0);


        GameObject blood = Instantiate(BloodPrefab, kickPoint, Quaternion.identity) as GameObject;
        blood.transform.parent = ragdollRoot.transform;
        Destroy(blood, 5.0f);

        queuedKickPoint = kickPoint;
        noFlyCounter = 3;
    }

    public void RagdollElementHit(KickParameters kickParameters)
    {
        Rigidbody kickElement = kickParameters.kickElement;
        Vector3 hitVelocity = kickParameters.collision.relativeVelocity;
        Vector3 hitPoint = kickParameters.collision.contacts[0].point;

        queuedRigidBody = kickElement;

        // queue forces for ragdoll element
        queuedKick = hitVelocity * 11f;
        queuedKickPoint = hitPoint;
        // Slow motion stretches the delay: timeScale 0.25 gives 3/0.5 = 6 frames, timeScale 1
        // gives 3.
        noFlyCounter = Mathf.RoundToInt(3 / Mathf.Sqrt(Time.timeScale));

        // spawn blood splat on hit point
        Quaternion surfaceRotation = Quaternion.FromToRotation(Vector3.down, kickParameters.collision.contacts[0].normal);
        // Rotates the splat's down axis onto the contact normal and moves it 1 cm back from the
        // hit point.
        GameObject blood = Instantiate(BloodPrefab, hitPoint - kickParameters.collision.contacts[0].normal * 0.01f, surfaceRotation) as GameObject;
        blood.transform.parent = kickElement.gameObject.transform;
        Destroy(blood, 5.0f);

        // kick dude off his feet
        if (CurrentState != AiState.Dead)
        {
            // The first hit on a living guard kills it; later hits only queue forces and add
            // blood.
            Kill();
        }
        else // already dead - just hit a muuuuuuche
        {
            // halve the amount of particles
            blood.particleSystem.emissionRate *= 0.5f;
        }
        
    }
}
