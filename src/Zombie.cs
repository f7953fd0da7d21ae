/*
 * Runs an enemy as a small state machine: action holds Idle, Stray, Chase or Attacking, and Update
 * calls it each frame while health is positive. Touching any non-enemy trigger switches to Chase
 * on that collider, and leaving a trigger returns to Stray. Attack, which Survivor calls at close
 * range, winds up for half a second, then hurts the target and goes back to Chase. On death the
 * zombie pays cash (triple for a head hit), updates counters and achievements, goes ragdoll and
 * disables itself; ReSpawn resets it for reuse.
 */
using UnityEngine;
using System;

[Serializable]
public class Zombie : MonoBehaviour {

	/// <summary>
	/// Stray and Chase set the agent speed to zero while the walk phase currHalfAnim lies strictly
	/// between stopFrameStart and stopFrameEnd.
	/// </summary>
	public float stopFrameStart = 0 ;

	public float stopFrameEnd = 1 ;
	public float speed = 1f;
	public int damage = 10;
	public int cashGain = 10;
	
	public CashAdd cashAdd ;

	public AudioClip[] idleSound;
	public AudioClip[] attackSound;
	public AudioClip[] dieSound;

	int difficulty;

	public GameObject deathFX;

	AudioSource audioS ;

	ZombieManager zombieManager;
	SkinnedMeshRenderer skin;
	public Health health;
	Animation anim;
	NavMeshAgent navAgent;
	Action<float> action;
	float actCtr;
	Transform me;
	Vector3 dest;

	GUIManager gui;
	Player player;

	Component[] rigidbodies;
	Transform target;
	float currHalfAnim ;
	Transform finish;

	public virtual void Start () {
		finish = GameObject.FindGameObjectWithTag("Finish").transform ;
		audioS = GetComponent(typeof(AudioSource)) as AudioSource;
		skin = this.GetComponentInChildren(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		health = this.GetComponent(typeof(Health)) as Health;
		// Halves the base maximum and adds five per level. A base of 100 at level 4 gives 50+20 =
		// 70.
		health.maxHealth = health.maxHealth*.5f + PlayerData.level * 5;
		health.health = health.maxHealth ;


		if(animation) anim = animation;
		else anim = GetComponentInChildren(typeof(Animation)) as Animation;
		navAgent = this.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
		me = this.transform;
		actCtr = 0;
		action = Stray;
		player = GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player)) as Player;
		gui = player.gui;

		rigidbodies = this.gameObject.GetComponentsInChildren(typeof(Rigidbody),true);

		zombieManager = Camera.main.GetComponent(typeof(ZombieManager)) as ZombieManager;
		cashAdd = Instantiate(cashAdd) as CashAdd ;
		cashAdd.gameObject.SetActive(false);

		ReSpawn(me.position);

		SetRigidBodiesKinematic(true,Vector3.zero);
		// Truncated, so level 7 gives 2. Each point adds 0.1 to the chances of leaving Idle and
		// staying in Stray.
		difficulty = (int)(PlayerData.level*.3f) ;

		if(deathFX != null){
			deathFX = Instantiate(deathFX) as GameObject ;
			deathFX.SetActive(false);
		}
	}

	int i ;
	public virtual void SetRigidBodiesKinematic(bool val , Vector3 forceDir){
		if(rigidbodies != null){
			for(i = 0 ; i < rigidbodies.Length;i++){
				(rigidbodies[i] as Rigidbody).isKinematic = val ;
				// An impulse is applied only when a non-zero direction is given.
				if(forceDir != Vector3.zero)
					(rigidbodies[i] as Rigidbody).AddForce(forceDir,ForceMode.Impulse);
			}
		}
	}

	public virtual void ReSpawn(Vector3 where){
		// A random detail-texture offset and a random animation start time make reused zombies
		// look different and move out of step.
		if(skin)skin.material.SetTextureOffset("_Detail",new Vector2 (UnityEngine.Random.value,UnityEngine.Random.value));
		if(anim) {
			anim[anim.clip.name].normalizedTime = UnityEngine.Random.value ;
		   anim.CrossFade("Idle");
		}
		if(health)health.health = health.maxHealth;
		actCtr = 0;
		action = Stray ;
		transform.position = where;
		gameObject.SetActive(true);
		SetRigidBodiesKinematic(true,Vector3.zero);
	}

	RaycastHit hitInfo ;

	Health targetHealth ;
	public virtual void Update(){
		if(health.health <=0){
			// Works as a once-only gate: anim.Stop below makes isPlaying false, so the reward is
			// paid once.
			if(anim.isPlaying){
				// A killing hit on a part whose name contains "Head" pays three times cashGain and
				// counts toward the head-shot streak.
				if(health.partHit.name.IndexOf("Head")>=0){
					PlayerData.cash += 3*cashGain ;
					PlayerData.headShotToday++;
					PlayerData.headShotTotal++;
					PlayerData.zombieKilledToday++;
					PlayerData.headShotStreak++;
					Achievments.CheckAchievement(AchievementIDs.melonPopper);
					Achievments.CheckAchievement(AchievementIDs.skullCracker);
					Achievments.CheckAchievement(AchievementIDs.theSurgeon);
					Achievments.CheckAchievement(AchievementIDs.thePerfectionist);
					cashAdd.Spawn(me.position + Vector3.up,3*cashGain);
				}
				else{
					PlayerData.cash += cashGain ;
					PlayerData.zombieKilledToday++;
					cashAdd.Spawn(me.position + Vector3.up,cashGain);
					if(deathFX){
						deathFX.transform.position = me.position ;
						deathFX.SetActive(true);
						if(deathFX.particleSystem != null ) deathFX.particleSystem.Play();
						// With a death effect, the body is disabled after two frame lengths, well
						// before the five-second disable that is also scheduled.
						Invoke("Dead" ,Time.deltaTime*2 );
					}
				}
				gui.UpdateCash(PlayerData.cash);
				anim.Stop();
				SetRigidBodiesKinematic(false,Vector3.zero);
				navAgent.Stop(true);
				Invoke("Dead",5);
			}
			
		}else{
			action(Time.deltaTime);
		}

		// Phase within each half of the walk cycle. A normalizedTime of 1.7 gives 0.2.
		currHalfAnim = anim["Walk"].normalizedTime%.5f ;
	}

	public virtual void Dead()=> gameObject.SetActive(false);

	public virtual void Flinch(float dT){
		
	}

	public virtual void OnTriggerStay(Collider other){
		// Ignores other enemies. Any other collider becomes the chase target.
		if(other.CompareTag("Enemy"))
			return;
		if(action !=Chase && action != Attacking ){
			action = Chase ;
			if(SettingData.sound){
				// Flooring a value in [0, length-0.01] gives a valid index. With three clips the
				// range is [0, 2.99], which gives 0, 1 or 2.
				audioS.clip = attackSound[Mathf.FloorToInt(UnityEngine.Random.Range(0, attackSound.Length -.01f))];
				audioS.Play();
			}
		}
		target = other.transform ;
	}
	
	/// <summary>
	/// Any trigger exit, including an enemy's, sends a chasing or attacking zombie back to Stray.
	/// </summary>
	public virtual void OnTriggerExit(Collider other){
		if(action !=Stray){
			action = Stray ;
			if(SettingData.sound){
				audioS.clip = idleSound[Mathf.FloorToInt(UnityEngine.Random.Range(0, idleSound.Length -.01f))];
				audioS.Play();
			}
		}
	}

	public virtual void Idle(float dT){
		anim.CrossFade("Idle");
		if(currHalfAnim >= 1)
			anim.Rewind(anim.clip.name);
		navAgent.speed = navAgent.angularSpeed = 0;

		// Every 3 to 5 seconds it may groan and may start straying. At difficulty 2 the chance of
		// straying is 0.2+0.2 = 40 percent.
		if(actCtr<=0){
			if(UnityEngine.Random.value < .25f && SettingData.sound){
				audioS.clip = idleSound[Mathf.FloorToInt(UnityEngine.Random.Range(0, idleSound.Length-.01f))];
				audioS.Play();
			}
			if(UnityEngine.Random.value < .2f + difficulty * .1f){
				action = Stray ;
			}
			actCtr = 3 + UnityEngine.Random.value*2 ;
		}
		actCtr-=dT;
	}

	public virtual void Stray(float dT){
		anim.CrossFade("Walk");anim["Walk"].speed = 1; 
		if(currHalfAnim >= 1)
			anim.Rewind("Walk");
		if(currHalfAnim > stopFrameStart && currHalfAnim < stopFrameEnd)
			navAgent.speed = 0;
		else navAgent.speed = speed ;
		navAgent.angularSpeed = navAgent.speed * 250;
		if(actCtr<=0){
			if(UnityEngine.Random.value < .25f && SettingData.sound){
				audioS.clip = idleSound[Mathf.FloorToInt(UnityEngine.Random.Range(0, idleSound.Length-.01f))];
				audioS.Play();
			}
			// One time in four it heads for the finish. Otherwise it picks a random point within
			// 40 units of the midpoint between the player and the player's camTarget.
			if(UnityEngine.Random.value < .25f){
				dest = finish.position;
				dest.y = transform.position.y ;
			}else{
				dest = (player.camTarget.position +  player.transform.position)*.5f;
				dest += UnityEngine.Random.insideUnitSphere*40;
				dest.y = transform.position.y ;
			}

			navAgent.SetDestination(dest);
			actCtr = 3+ UnityEngine.Random.value*2;
			// The chance of staying in Stray is 0.2+0.1*difficulty, so at difficulty 0 it goes
			// Idle 80 percent of the time.
			if(UnityEngine.Random.value > .2f+ difficulty* .1f){
				action = Idle;
			}
		}
		actCtr-=dT;
	}

	public virtual void Attack(Health _targetHealth) {
		// Ignores dead targets and requests made while an attack is already under way.
		if(_targetHealth.health <= 0 
		   || action ==Attacking)
			return ;
		targetHealth = _targetHealth ;
		action = Attacking ;
		actCtr = .5f;
		if(anim["Attack"]) anim["Attack"].speed = 2;
		navAgent.Stop();
	}

	public virtual void Attacking(float dT){
		if(anim["Attack"])anim.CrossFade("Attack");

		actCtr-=dT ;

		if(targetHealth)me.LookAt(targetHealth.transform);

		// After the half-second windup, damage is dealt once and the target is cleared, so one
		// Attack call hurts only once.
		if(actCtr<=0){
			if(targetHealth)targetHealth.Hurt(damage, null, Vector3.zero);
			targetHealth = null;
			navAgent.Resume();
			action = Chase ;
		}

	}

	public virtual void Chase(float dT){
		anim.CrossFade("Walk");anim["Walk"].speed = 2; 
		if(currHalfAnim >= 1)
			anim.Rewind("Walk");
		if(currHalfAnim > stopFrameStart && currHalfAnim < stopFrameEnd)
			navAgent.speed = 0;
		else navAgent.speed = speed*2 ;
		navAgent.angularSpeed = navAgent.speed * 150;
		// Re-targets after a random wait of up to one second, at double walk speed and a lower
		// turn factor than Stray.
		if(actCtr<=0){
			if(UnityEngine.Random.value < .25f && SettingData.sound){
				audioS.pitch = UnityEngine.Random.Range(.5f,1.5f);
				audioS.clip = attackSound[Mathf.FloorToInt(UnityEngine.Random.Range(0, attackSound.Length-.01f))];
				audioS.Play();
			}
			dest = target.position;
			dest.y = transform.position.y ;
			navAgent.SetDestination(dest);
			actCtr = UnityEngine.Random.value;
		}
				// Idle and Stray can leave up to five seconds on the counter, so this cap makes
				// sure a new chase re-targets within one second.
				if(actCtr>1)actCtr = 1 ;
		actCtr-=dT;

		// Goes back to Stray once the target's root object has been disabled, for example a
		// survivor that was saved or killed.
		if(!target.root.gameObject.activeSelf)
			action = Stray ;
		

	}
}
