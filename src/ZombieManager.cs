/*
 * Keeps a fixed pool of zombies and spawns them on ground points inside a box around the player
 * and camTarget. Start sets the population limit from PlayerData.level. It puts level-dependent
 * big and armoured zombies at the front of the pool, fills the rest with regular zombies up to
 * sixteen, and places a first wave. Update then tries about once a second to respawn an inactive
 * zombie at a ground point outside the camera view. getObject looks only at the first maxZombie
 * slots, so maxZombie both limits the population and decides which pooled zombies can appear.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] 
[AddComponentMenu("Manager/Zombie Manager")]
public class ZombieManager : MonoBehaviour {

	public Zombie[] zombieS;
	public int maxZombie=20;
    
	public Texture[] zTextureMale;
	public Texture[] zTextureFemale;
    public Material bloodProjectorMat;

	public ArrayList enemyPool;
    int activeZombie;
    float time;
    Vector3 enemyPosition;
    float x;
    float z;
    Transform camTarget;
    Camera mainCamera;
    GameObject g;
    RaycastHit hit;
    float randValue;
    bool firstSpawn;
    int i;
    private Transform player;
	
    Zombie zombie;
    public virtual void  Start (){
		player=GameObject.FindGameObjectWithTag("Player").transform;
		mainCamera = Camera.main;
		camTarget = (GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player)) as Player).camTarget;
		// Clamped to 8..16: level 3 gives 8, level 12 gives 12, level 30 gives 16.
		maxZombie=Mathf.Clamp(PlayerData.level, 8, 16);
		enemyPool=new ArrayList();
		// Special zombies are added before regular ones, so they take the lowest indices, which
		// getObject scans first. Example: level 22 adds three big zombies (over 5, 10, 20) and one
		// armoured zombie (over 15).
		if(PlayerData.level>5)AddBigZombie();
		if(PlayerData.level>10)AddBigZombie();
		if(PlayerData.level>15)AddArmourZombie();
		if(PlayerData.level>20)AddBigZombie();
		if(PlayerData.level>25)AddArmourZombie();
		if(PlayerData.level>30)AddBigZombie();
		if(PlayerData.level>35)AddArmourZombie();
		if(PlayerData.level>40)AddBigZombie();
		if(PlayerData.level>45)AddArmourZombie();
		
        // Fills the pool with prefabs 1 and 0 in turn, starting with 1 because i starts at 1. At
        // most nine special zombies exist, so the pool always ends at exactly sixteen.
        for(i=1; enemyPool.Count<16; i++){
            zombie =Instantiate(zombieS[i%2]) as Zombie;
            zombie.gameObject.SetActive(false);
            enemyPool.Add(zombie);
            }
            
            
            // The first wave makes maxZombie attempts, casting down 200 units from height 100 and
            // keeping only Ground hits; activeZombie counts the zombies placed.
            for(i=0  ; i<maxZombie;i++){
            enemyPosition=GetRandomPlace();
            enemyPosition.y=100;
            g=getObject();
                if(Physics.Raycast(enemyPosition,-Vector3.up, out hit,200) ){
                    if(hit.collider.CompareTag("Ground")){
                        (g.GetComponent(typeof(Zombie)) as Zombie).ReSpawn(hit.point);
                        activeZombie++;
                     }else
                       g.SetActive(false);
                }else
                 g.SetActive(false);
            
            }
            
	}
	private void AddBigZombie (){
		  zombie =Instantiate(zombieS[2]) as Zombie;
            zombie.gameObject.SetActive(false);
            enemyPool.Add(zombie);
        }
    private void AddArmourZombie (){
		  zombie =Instantiate(zombieS[3]) as Zombie;
            zombie.gameObject.SetActive(false);
            enemyPool.Add(zombie);
        }
	/// <summary>
	/// Picks x and z uniformly in the rectangle spanning the player and camTarget, widened by 20 on
	/// each side; y stays 0 for callers to overwrite. Example: player x 0 and camTarget x 50 give x
	/// in -20..70.
	/// </summary>
	private Vector3 GetRandomPlace(){
		var randomPos=new Vector3();
		if(player.position.x>camTarget.position.x)
		randomPos.x=Random.Range(camTarget.position.x-20,player.position.x+20);
		else
		randomPos.x=Random.Range(player.position.x-20,camTarget.position.x+20);
		
		if(camTarget.position.z>player.position.z)
		randomPos.z=Random.Range(player.position.z-20,camTarget.position.z+20);
		else
		randomPos.z=Random.Range(camTarget.position.z-20,player.position.z+20);
        return randomPos;
	}
	float spAngle;
    Vector3 screenVec;
    
	public virtual void  Update (){
	// Attempts run once more than a second has built up; a failure sets time to 0.9, so the retry
	// follows about 0.1 seconds later.
	if(time>1){
    time=0;
	if((Random.value)<0.5f)spAngle=Camera.main.transform.eulerAngles.y-60; else	spAngle=Camera.main.transform.eulerAngles.y+60;
    
	randValue=Random.Range(20, 30);
            enemyPosition=GetRandomPlace();
            
	enemyPosition.y=100;
	g=getObject();
	
     if(g!=null){
	if(Physics.Raycast(enemyPosition,-Vector3.up, out hit,200) ){
		if(hit. collider.CompareTag("Ground")){
              
			enemyPosition.y=hit.point.y;
 			screenVec= Camera.main.WorldToViewportPoint(enemyPosition);
			// The respawn happens only when the spawn point is outside the viewport, with a 0.1
			// margin on every side.
			if(screenVec.x<-0.1f||screenVec.x>1.1f||screenVec.y<-0.1f|| screenVec.y>1.1f){
			(g.GetComponent(typeof(Zombie)) as Zombie).ReSpawn(enemyPosition);
			
		}else{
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
		// Slots at index maxZombie and above are never returned; null means every eligible slot is
		// active.
		for( i=0; i<maxZombie; i++){
			if(!(enemyPool[i] as Zombie).gameObject.activeSelf){
				return (enemyPool[i] as Zombie).gameObject;
		}
		}
		return null;
	}
}
