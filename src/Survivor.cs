/*
 * Moves a survivor toward the object tagged "Finish" while Update calls the current action with
 * the frame time, or makes it a ragdoll and disables it five seconds after its health reaches
 * zero. Trigger contact with a living enemy makes it run, stop or be attacked. Coming within three
 * units of the destination pays cash, updates counters, achievements and the GUI, and disables it.
 * A separate beacon object follows it on screen in viewport coordinates. Disabling the object
 * instead of destroying it lets ReSpawn reset and reuse it.
 */
using UnityEngine;
using System;

[Serializable]
public class Survivor : MonoBehaviour {

	public float moveOnlyWhenFrame = 1f;
	
	public CashAdd cashAdd ;
	public GameObject beacon;

	float life ;
	
	Beacon beaconLight;

	Transform nameTag;

	SurvivorManager survivorManager;
	SkinnedMeshRenderer skin;
	Health health;
	Animation anim;
	NavMeshAgent navAgent;
	/// <summary>
	/// Per-frame behaviour called from Update with the delta time while the survivor is alive.
	/// Start sets it to Escape.
	/// </summary>
	Action<float> action;
	float actCtr;
	Transform me;
	Vector3 dest;
	public float runSpeed = 2;
	
	GUIManager gui;

	Player player;

	Component[] rigidbodies;
	float justRespawn = 0 ;

	Camera cam;
	Renderer cRenderer;
	
	public virtual void Start () {
		cam = Camera.main ;
		skin = this.GetComponentInChildren(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		health = this.GetComponent(typeof(Health)) as Health;
		if(animation) anim = animation;
		else anim = GetComponentInChildren(typeof(Animation)) as Animation;
		navAgent = this.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
		me = this.transform;
		actCtr = 0;
		action = Escape;
		player = GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player)) as Player;
		gui = player.gui;
		
		rigidbodies = this.gameObject.GetComponentsInChildren(typeof(Rigidbody),true);
		
		survivorManager = Camera.main.GetComponent(typeof(SurvivorManager)) as SurvivorManager;
		// Replaces the prefab reference with this survivor's own copy, kept inactive until it is
		// used.
		cashAdd = Instantiate(cashAdd) as CashAdd ;
		cashAdd.gameObject.SetActive(false);
		beacon = Instantiate(beacon) as GameObject ;
		beaconLight = beacon.transform.FindChild("Beacon").GetComponent(typeof(Beacon)) as Beacon;
		ReSpawn(me.position);
		
		// Re-paths every three seconds, starting three seconds after Start.
		InvokeRepeating("RecalculateDest",3,3);
		
		anim.Play("Run");
		
		cRenderer = GetComponentInChildren(typeof(Renderer)) as Renderer ;

		navAgent.autoRepath = true;

	}

	public virtual void SetRigidBodiesKinematic(bool val){
		if(rigidbodies != null){
			// Uses the shared field i as its loop counter.
			for(i = 0 ; i < rigidbodies.Length;i++)
				(rigidbodies[i] as Rigidbody).isKinematic = val ;
		}
	}

	float stuckTimer;
	int i;
	RaycastHit hitInfo ;
	public virtual void ReSpawn(Vector3 newPosition){

	   	if(anim)anim.CrossFade(anim.clip.name,1);

		if(health)health.health = health.maxHealth;
		
		actCtr = 0;
		justRespawn = 1 ;
		
		if(!nameTag) nameTag = transform.FindChild("Tag");
		
		
		transform.position = newPosition ;
		gameObject.SetActive(true);
		beacon.SetActive(true);
		// Kinematic bodies follow the animation. Death switches them off so the body falls as a
		// ragdoll.
		SetRigidBodiesKinematic(true);
		if(anim)anim.Play("Run");
		
	}

	float timeToMove;
	public virtual void Update(){
		 
		// Once path computation has finished, an invalid path disables the survivor at once,
		// before the health check runs.
		if(!navAgent.pathPending && navAgent.pathStatus == NavMeshPathStatus.PathInvalid)
			Dead();


		if(health.health <=0){
			// Works as a once-only gate: anim.Stop makes isPlaying false, so later frames skip
			// this block.
			if(anim.isPlaying){
				
				anim.Stop();
				SetRigidBodiesKinematic(false);
				navAgent.Stop(true);
				navAgent.speed =0;
				// The IsInvoking check makes sure the kill is counted and the disable is scheduled
				// only once.
				if(!IsInvoking("Dead")){
					PlayerData.survivorsKilledToday ++;
					Achievments.CheckAchievement(AchievementIDs.bigZeroFGiven);
					Invoke("Dead",5);
				}
			}
			
		}else{
			action(Time.deltaTime);
		}
		
		
		
		// The beacon shows only while the survivor is active and in front of the camera, which
		// means a positive dot product with the camera's forward vector.
		beacon.SetActive( gameObject.activeInHierarchy 
		                 && Vector3.Dot(cam.transform.forward,me.position - cam.transform.position)>0  
		                 );
		
		beacon.transform.position = cam.WorldToViewportPoint(me.position + Vector3.up);
		
		// Clamping keeps an off-screen survivor's beacon on the screen edge. A viewport x of 1.3
		// becomes 1.
		beacon.transform.position = new Vector3(
		   	                                Mathf.Clamp01(beacon.transform.position.x)
		                                    ,Mathf.Clamp01(beacon.transform.position.y)
		                                    ,beacon.transform.position.z);
		                                    
		
	}

	public virtual void Dead(){
		beacon.SetActive(false);
		gameObject.SetActive(false);
	}

	#region Reactions to nearby zombies

	Transform zombie; 
	public LayerMask zLayer;
	
	public virtual void OnTriggerStay(Collider other){
		if(health.health <= 0) return;

		if(other.transform.root.CompareTag("Enemy")
		   ){ 

			zombie = other.transform.root;

			if(
			   zombie.gameObject.activeInHierarchy  
			   &&
			   !(((Health)zombie.GetComponent(typeof(Health))).health<=0) 
			   ){

				// If anything blocks the line from the zombie's head height (1.6 units up) to the
				// player, the method returns without reacting and without setting timeToMove.
				if(Physics.Linecast((zombie.position + Vector3.up * 1.6f) , player.transform.position ))
					return ;

				// Measures the angle from a point half a unit behind the survivor. At 45 degrees
				// or more it just runs. Within the cone it also runs, unless a line from its chest
				// to the zombie on zLayer first hits an enemy; then it stops and shows yellow
				// unless the beacon is already red.
				if(Vector3.Angle(zombie.position - (me.position - me.forward*.5f) ,me.forward ) >= 45) {
					anim.CrossFade("Run");
					navAgent.speed = runSpeed ;
					beaconLight.SetColor(new Color(0,255,255));
				}else {
					anim.CrossFade("Run");
					navAgent.speed = runSpeed ;
					beaconLight.SetColor(new Color(0,255,255));
					
					if(Physics.Linecast((me.position + Vector3.up) , zombie.position+Vector3.up,out hitInfo,zLayer.value )){
						if(hitInfo.collider.transform.root.CompareTag("Enemy"))
						{
							navAgent.speed = 0 ;
							anim.CrossFade("Stop");
							if(beaconLight.guiTexture.color != Color.red) beaconLight.SetColor(Color.yellow) ;
						} 
					}
				}

				// Within 1.5 units the zombie starts its attack on this survivor's health.
				if(Vector3.Distance(zombie.position,me.position)< 1.5f){
					((Zombie)zombie.GetComponent(typeof(Zombie))).Attack(health);
					beaconLight.SetColor(Color.red);
				}
				
			}

			// Escape restores running speed only after this timer has counted down one second with
			// no further contact.
			timeToMove = 1 ;
		}

	}

	public virtual void OnTriggerExit(Collider other){
		if(health.health <= 0) return;
		anim.CrossFade("Run");
		navAgent.speed = runSpeed ;
	}
	
	#endregion


	public virtual void RecalculateDest(){
		
		
		// Keeps an existing complete path. It only re-paths when there is no path or the path is
		// partial or invalid.
		if(this.navAgent.pathStatus == NavMeshPathStatus.PathComplete 
		   && this.navAgent.hasPath ){
			return ;
		}

		if(gameObject.activeSelf){
			dest =  GameObject.FindGameObjectWithTag("Finish").transform.position ;
			// Flattens the target to the survivor's own height.
			dest.y = transform.position.y;

		if(this.navAgent == null){
			this.navAgent = GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
		}

			// Copies the first five area costs from Invisibarrier.layerCost into the agent before
			// each path request.
			for( i = 0 ; i < 5 ; ++i)
				navAgent.SetLayerCost(i ,(int)Invisibarrier.layerCost[i]) ;

			this.navAgent.SetDestination(dest);
		}
	}


	public virtual void Escape(float dT){

		if(timeToMove<=0){
			anim.CrossFade("Run");
			navAgent.speed = runSpeed ;
			beaconLight.SetColor(new Color(0,255,255));
		}else	timeToMove-=dT ;

		// Coming within three units of the destination counts as saved and pays 250 cash. The
		// object is then disabled, but the rest of this call still runs.
		if(Vector3.Distance(me.position,dest)<3){

			PlayerData.cash += 250;
			cashAdd.Spawn(me.position + Vector3.up,250);
			PlayerData.survivorSaved ++ ;
			Achievments.CheckAchievement(AchievementIDs.letThemIn);
			Achievments.CheckAchievement(AchievementIDs.noOneLeftBehind);
			Achievments.CheckAchievement(AchievementIDs.itsGettingTightHere);
			Achievments.CheckAchievement(AchievementIDs.massDriver);
			gui.UpdateSurvivor(PlayerData.survivorSaved);
			gui.UpdateCash(PlayerData.cash);
			Dead();
		}

		// Turns the name tag to face the player.
		if(nameTag) nameTag.LookAt(player.transform);
		
	}
}
