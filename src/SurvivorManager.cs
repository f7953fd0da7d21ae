/*
 * Spawns a limited number of survivors from a small reusable pool at ground points, then ends the
 * day once the level's quota is used up and none are active. Start sets the quota and active cap
 * from PlayerData.level and fills the pool. Update tries one spawn about every five seconds
 * through getObject, which also refreshes the active count that the day-end check reads. The
 * shared counter survCtr rotates both the pool scan and the spawn point choice.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] 
[AddComponentMenu("Manager/survivor Manager")]
public class SurvivorManager : MonoBehaviour {

    public int numbOfnpc=20;
    public Survivor[] survivorS;
	public Transform[] spawnPoints;
	public int maxsurvivor=10;
    
    public Result result;
	public int survivorSpawned;

	
	Transform tag;
	public virtual void  Awake (){
        maxsurvivor=1;
    }
    int activesurvivor;
    float time;
    Vector3 npcPosition;
    float x;
    float z;
    Transform camTarget;
    Camera mainCamera;
    ArrayList npcPool;
    GameObject g;
    RaycastHit hit;
    bool firstSpawn;
    int i;
    Transform player;
    float spAngle;
    bool dayEnded;
    int activeSurvivor;
    int survCtr;
    public virtual void  Start (){
        // Example: level 12 gives 3+2=5 spawns and a cap of 2 active; level 20 gives 7, clamped to
        // 6.
        numbOfnpc =3+(int)Mathf.Floor(PlayerData.level/5);
        maxsurvivor=PlayerData.level>=10?2:1;
        if(numbOfnpc>6)numbOfnpc=6;
        if(maxsurvivor>3)  maxsurvivor=3;
        if(PlayerData.level==0){
            numbOfnpc=1;
           maxsurvivor=1;
        
        }
	    player=GameObject.FindGameObjectWithTag("Player").transform;
        mainCamera = Camera.main;
       camTarget = (GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player)) as Player).camTarget;
	   camTarget = GameObject.FindGameObjectWithTag("Finish").transform;
        npcPool=new ArrayList();
		// Three pooled objects alternate prefabs 0, 1, 0, so survivorS needs at least two entries.
		for(i=0;i<3;i++){
            var survivor = Instantiate(survivorS[i%2]) as Survivor;
            survivor.gameObject.SetActive(false);
         npcPool.Add(survivor);
	} 
		dayEnded=false;
        // Counts down the spawns left today; Update decrements it after each placement and also on
        // the day-end pass.
        survivorSpawned=numbOfnpc;
	}
    public virtual void  EndingDay (){
        PlayerData.level+=1;
         result.ShowResult();
     }
     public virtual void  Update (){
       if(time>5){
         time=0;
	if(Random.value<0.5f)spAngle=Camera.main.transform.eulerAngles.y-60; else	spAngle=Camera.main.transform.eulerAngles.y+60;
	// The integer Random.Range excludes its upper bound, and adding survCtr before the modulo
	// shifts the pick.
	npcPosition=spawnPoints[ Mathf.FloorToInt(Random.Range(0, spawnPoints.Length)+survCtr)%spawnPoints.Length].position;

	npcPosition.y=50;
	g=getObject();
 	if(g!=null){
	if(Physics.Raycast(npcPosition,-Vector3.up, out hit,100) ){
		if(hit.collider.CompareTag("Ground")){
              
			npcPosition.y=hit.point.y;
			  // Placement continues only when the line from just above the ground to the player
			  // hits some collider.
			  if(Physics.Linecast(npcPosition+Vector3.up,player.position,out hit)){
                     
                     
                     if(survivorSpawned<=0){
                        // The day ends only once: dayEnded and the IsInvoking check block repeats
                        // during the 10 second delay, and getObject must have seen no active
                        // survivor.
                        if((!IsInvoking("EndingDay"))&&!dayEnded&& activeSurvivor==0){
                            dayEnded=true;
                                    
                                Invoke("EndingDay", 10);
                                (player.GetComponent(typeof(Player)) as Player).EndDay();

                              ((GameObject.Find("Heli").GetComponent(typeof(Heli))) as Heli).DayEnd();
                         }
                     }else {
                                   
                                   (g.GetComponent(typeof(Survivor)) as Survivor).ReSpawn(npcPosition);
                     }
                      survivorSpawned--;
                      
                       
                
                }else{
                     // A failed attempt sets time to 0.9, so the next try comes about 4.1 seconds
                     // later instead of 5.
                     time=0.9f;
                     g.SetActive(false);
			    }
				
				
			}else {
                    time=0.9f;
                    g.SetActive(false);
            }
			
			}else {
                time=0.9f;
                g.SetActive(false);
           }
			

	
		}
		}
		time+=Time.deltaTime;
    }
    public virtual GameObject getObject (){
		 activeSurvivor=0;
		
		// Adding the pool size to survCtr visits every entry once and leaves survCtr on the same
		// slot modulo the pool size.
		for(i=0; i<npcPool.Count; i++){
			survCtr++;
		if((npcPool[survCtr%npcPool.Count] as Survivor).gameObject.activeSelf)
			activeSurvivor++;
		}
		
		// Returns the first inactive survivor after the counter, or null when the cap is already
		// reached.
		if(activeSurvivor<maxsurvivor ){
		
		for( i=0; i<npcPool.Count; i++){
			survCtr++;
			if(!(npcPool[survCtr%npcPool.Count] as Survivor).gameObject.activeSelf){
			print("Spawning Survivor");
				 return  (npcPool[survCtr%npcPool.Count] as Survivor).gameObject;
 		}
		}
			print("No Available Survivor Slot");
		return null;
		}else{
		
		print("Already Max Survivor Active "+maxsurvivor);
		}
		return null;

	}
}
