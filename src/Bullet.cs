/*
 * Drives one pooled projectile. Awake makes the bullet's own inactive copies of its spark, blood,
 * flower, decal and muzzle effects, then hides the object until Spawn places and activates it.
 * Each FixedUpdate linecasts the segment travelled since the previous step. On a hit it hurts any
 * root that has a Health component (double damage on a part named Head), plays one of the effects
 * and deactivates the bullet. When Spawn's forward ray predicts a killing head shot on an Enemy,
 * CinematicStart swaps the player for a shared slow-motion camera and slows time, and CinematicEnd
 * restores both.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Core/Bullet")]
public class Bullet : MonoBehaviour
{
    Transform target;
    /// <summary>
    /// Static, so one change scales the damage of every bullet; Spawn's kill prediction and
    /// FixedUpdate's Hurt calls both multiply by it.
    /// </summary>
    public static int damageMultiplier = 1;

    Vector3 lastPost;
    float ctr;
    public int damage = 1;
    public float life = 1;

    ParticleSystem spark;
    RaycastHit hitInfo;
    public Muzzle muzzle;
    Transform myParent;

    public Vector3 rotate;
    public ParticleSystem sparkS;
    public Transform blood;
    float vY;
    public Transform flower;
    public float speed = 3;
    public Transform bloodDecal;
    public float gravityEffect;
    public bool bounce;

    /// <summary>
    /// Shared by all bullets, so only one cinematic can be tracked at a time; prevTimeScale holds
    /// the scale to restore when it ends.
    /// </summary>
    static Camera slowMoCam;
    static bool isCinematic;
    public static bool bulletCinematic;
    static Transform player;
    static float prevTimeScale;

    Vector3 initForward;
    bool hitBlood;
    Rigidbody _rb;

    static bool foggy;

    Transform hitRoot;
    bool isDead;

    TrailRenderer trail;
    float trailTime;

    int staticLayer;

    float zRotation;

    float dist;

    public virtual void Awake()
    {
        // Recomputed by every bullet's Awake; when either object exists, blood decals are not
        // placed.
        foggy = GameObject.Find("Fog") != null || GameObject.Find("MurkyWater") != null;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Found once and reused by later bullets, then hidden until a cinematic shows it.
        if (slowMoCam == null)
            slowMoCam = GameObject.Find("SlowMoCam").camera;
        slowMoCam.gameObject.SetActive(false);

        ctr = life;
        lastPost = transform.position;
        // Stays inactive until Spawn, so FixedUpdate does not run for parked bullets.
        gameObject.SetActive(false);
        // Each bullet owns one instance of every effect and moves it to each new hit, so a new hit
        // restarts that effect rather than adding another.
        spark = (ParticleSystem)Instantiate(sparkS, Vector3.zero, transform.rotation);
        bloodDecal = (Transform)Instantiate(bloodDecal);
        bloodDecal.gameObject.SetActive(false);
        spark.gameObject.SetActive(false);
        spark.Stop();

        if (blood)
        {
            blood = (Transform)Instantiate(blood, Vector3.zero, transform.rotation);
            blood.gameObject.SetActive(false);
        }
        if (flower)
        {
            flower = (Transform)Instantiate(flower, Vector3.zero, transform.rotation);
            flower.gameObject.SetActive(false);
        }
        if (muzzle)
        {
            muzzle = (Muzzle)Instantiate(muzzle, Vector3.zero, transform.rotation);
            muzzle.gameObject.SetActive(false);
        }

        trail = (TrailRenderer)GetComponent(typeof(TrailRenderer));
        if (trail)
        {
            trailTime = trail.time;
            // A zero trail time hides the trail while the bullet is parked; Spawn restores the
            // saved time, and a hit saves and zeros it again.
            trail.time = 0;
        }
    }

    public virtual void SetParent(Transform _myParent)
    {
        myParent = _myParent;
    }

    public virtual void Spawn(Vector3 post, Vector3 dir, float damage, float _distance)
    {
        // Kept hidden except during a cinematic, where CinematicStart shows it.
        renderer.enabled = false;
        isDead = false;
        transform.position = post;
        transform.eulerAngles = dir;

        if (trail)
            trail.time = trailTime;

        if (muzzle)
            muzzle.Spawn(transform.position, transform.rotation);

        // The muzzle flash uses the unshifted spawn point; the bullet itself starts a tenth of a
        // unit along its own up axis.
        transform.position = post + transform.up * .1f;
        ctr = life;
        gameObject.SetActive(true);
        _distance *= .01f;
        vY = 0;
        lastPost = transform.position;
        // Predicts the outcome before the bullet moves. The ray reaches up to 999 units, and the
        // cinematic starts only for a part named Head on an Enemy root whose health would reach
        // zero or below from doubled damage. Example: health 2, multiplier 1, damage 1 gives 2 - 2
        // = 0, so it starts.
        if (Physics.Raycast(transform.position, transform.forward, out hitInfo, 999))
            if (hitInfo.transform.root.CompareTag("Enemy"))
                if (hitInfo.transform.name.IndexOf("Head") >= 0)
                    if (!(((Health)hitInfo.transform.root.GetComponent(typeof(Health))).health - damageMultiplier * damage * 2 > 0))
                        CinematicStart(hitInfo.transform);
        // Saved before any cinematic steering, so the knock-back forces and the decal use the
        // firing direction.
        initForward = transform.forward;
    }

    void CinematicStart(Transform _target)
    {
        bulletCinematic = true;
        renderer.enabled = true;
        prevTimeScale = Time.timeScale;
        Time.timeScale = .1f;
        // Tying fixedDeltaTime to the time scale keeps the number of physics steps per real second
        // unchanged while time is slowed.
        Time.fixedDeltaTime = .05f * Time.timeScale;
        target = _target;
        isCinematic = true;
        player.gameObject.SetActive(false);
        // Places the camera 80% of the way from the bullet to a point two units above the target,
        // then two units to the target's right, so it watches the shot from the side.
        slowMoCam.transform.position = transform.position * .2f + (target.position + Vector3.up * 2) * .8f + target.right * 2;
        slowMoCam.gameObject.SetActive(true);
        slowMoCam.audio.Play();
    }

    void CinematicEnd()
    {
        bulletCinematic = false;
        slowMoCam.gameObject.SetActive(false);
        player.gameObject.SetActive(true);
        isCinematic = false;
        Time.timeScale = prevTimeScale;
        Time.fixedDeltaTime = .05f * Time.timeScale;
        target = null;
        gameObject.SetActive(false);
    }

    public virtual void FixedUpdate()
    {
        // Once isDead is set, only a cinematic bullet is still active (see the hit branch below),
        // so this holds time at quarter speed until CinematicEnd runs.
        if (isDead)
        {
            Time.timeScale = .25f;
            Time.fixedDeltaTime = .05f * Time.timeScale;
        }
        else
        {
            if (isCinematic)
            {
                if (target)
                    transform.LookAt(target.collider.bounds.center);
                slowMoCam.transform.LookAt(transform);
                dist = Vector3.Distance(transform.position, slowMoCam.transform.position);
                // Time slows as the bullet nears the camera. The scale is 0.005 times the squared
                // distance, clamped to 0.005–0.25. Example: 4 units gives 0.08, and 10 units gives
                // 0.5, clamped to 0.25.
                Time.timeScale = .005f * dist * dist;
                Time.timeScale = Mathf.Clamp(Time.timeScale, .005f, .25f);
                Time.fixedDeltaTime = .05f * Time.timeScale;
                // Rolls the bullet 30 degrees per step for the slow-motion view; a hit on a body
                // with Health zeroes this roll.
                zRotation -= 30;
                var euler = transform.eulerAngles;
                euler.z = zRotation;
                transform.eulerAngles = euler;
            }

            // Life is counted in scaled fixed steps, so a slowed bullet lives longer in real time.
            // Running out resets the head-shot streak and ends any cinematic.
            ctr -= Time.fixedDeltaTime;
            if (ctr < 0)
            {
                PlayerData.headShotStreak = 0;
                if (isCinematic)
                    CinematicEnd();
                else
                    gameObject.SetActive(false);
            }
            // Tests the segment moved since the last step, so a fast bullet cannot pass through
            // thin colliders between steps.
            if (Physics.Linecast(lastPost, transform.position, out hitInfo))
            {
                hitBlood = false;
                hitRoot = hitInfo.transform.root;
                if (hitRoot.GetComponent(typeof(Health)))
                {
                    var localEuler = transform.localEulerAngles;
                    localEuler.z = 0;
                    transform.localEulerAngles = localEuler;
                    if (hitInfo.transform.root.CompareTag("Enemy"))
                        PlayerData.shotsHitToday++;

                    if (hitInfo.transform.root.name.IndexOf("Survivor") >= 0)
                    {
                        PlayerData.survivorsShot++;
                        Achievments.CheckAchievement(AchievementIDs.friendOrFoe);
                    }
                    // Head parts take double damage and keep the streak, while any other part
                    // resets it. Hurt's result decides whether the ragdoll and impulse below
                    // apply.
                    if (hitInfo.transform.name.IndexOf("Head") >= 0)
                        isDead = ((Health)hitRoot.GetComponent(typeof(Health))).Hurt(damageMultiplier * damage * 2, hitInfo.transform, transform.forward);
                    else
                    {
                        isDead = ((Health)hitRoot.GetComponent(typeof(Health))).Hurt(damageMultiplier * damage, hitInfo.transform, transform.forward);
                        PlayerData.headShotStreak = 0;
                    }
                    if (isDead)
                    {
                        if (hitRoot.GetComponent(typeof(Zombie)))
                            ((Zombie)hitRoot.GetComponent(typeof(Zombie))).SetRigidBodiesKinematic(false, initForward * (5 + damage * .0025f));
                        if (hitRoot.GetComponent(typeof(Survivor)))
                            ((Survivor)hitRoot.GetComponent(typeof(Survivor))).SetRigidBodiesKinematic(false);

                        if (hitInfo.rigidbody)
                            hitInfo.rigidbody.AddForce(initForward * (20 + damage * .025f), ForceMode.Impulse);
                    }

                    hitBlood = true;

                    if (SettingData.gore && !foggy)
                    {
                        // The decal sits half a unit back from the hit point along the firing line
                        // and faces forward and slightly down. It then gets a random tilt of up to
                        // 15 degrees.
                        bloodDecal.position = hitInfo.point - initForward * .5f;
                        bloodDecal.LookAt(bloodDecal.position + initForward + Vector3.down * .25f);
                        bloodDecal.Rotate(0, Random.Range(-15, 15), Random.Range(-15, 15), Space.Self);
                        // DeltaAngle turns the 0–360 pitch into a signed angle before clamping, so
                        // 300 becomes -60 and then -45.
                        var pitch = Mathf.Clamp(Mathf.DeltaAngle(0, bloodDecal.eulerAngles.x), -45, 45);
                        var decalEuler = bloodDecal.eulerAngles;
                        decalEuler.x = pitch;
                        bloodDecal.eulerAngles = decalEuler;
                        bloodDecal.gameObject.SetActive(true);
                    }
                }
                // Any root with Health shows blood, or flowers when gore is off; other surfaces
                // show sparks and reset the head-shot streak.
                if (hitBlood)
                {
                    if (blood && SettingData.gore)
                    {
                        blood.position = hitInfo.point;
                        blood.rotation = Quaternion.LookRotation(hitInfo.normal);
                        blood.gameObject.SetActive(true);
                        ((ParticleSystem)blood.gameObject.GetComponent(typeof(ParticleSystem))).Play();
                    }
                    else if (flower && !SettingData.gore)
                    {
                        flower.position = hitInfo.point;
                        flower.rotation = Quaternion.LookRotation(hitInfo.normal);
                        flower.gameObject.SetActive(true);
                        ((ParticleSystem)flower.gameObject.GetComponent(typeof(ParticleSystem))).Play();
                    }
                }
                else
                {
                    if (spark)
                    {
                        spark.transform.position = hitInfo.point;
                        spark.transform.rotation = Quaternion.LookRotation(hitInfo.normal);
                        spark.gameObject.SetActive(true);
                        ((ParticleSystem)spark.gameObject.GetComponent(typeof(ParticleSystem))).Play();
                    }
                    PlayerData.headShotStreak = 0;
                }

                if (trail)
                {
                    // Saves and zeros the trail time so the trail disappears with the bullet and
                    // Spawn can restore it.
                    trailTime = trail.time;
                    trail.time = 0;
                }

                // Invoke counts scaled time, so at the quarter speed forced while isDead is set,
                // the half-second hold lasts about two real seconds.
                if (isCinematic)
                {
                    renderer.enabled = false;
                    // Stays active so the camera holds on the hit, and hits nothing more.
                    // CinematicEnd deactivates it.
                    isDead = true;
                    Invoke("CinematicEnd", .5f);
                }
                else
                    gameObject.SetActive(false);
            }
            else
            {
                // On a miss, the segment start moves to the current point before the bullet steps
                // forward by speed times the fixed step, so the next linecast covers exactly the
                // new movement.
                lastPost = transform.position;
                transform.Translate(Vector3.forward * speed * Time.fixedDeltaTime);
            }

        }
    }
}
