using UnityEngine;
using System.Collections;

[System.Serializable]
[AddComponentMenu ("Core/Sniper")]

public class Sniper : MonoBehaviour {
	
	private Transform me;
	
	private ArrayList zombies;
	private ArrayList bulletPool;
	private Transform spine;
	private AudioSource audioSource;
	[SerializeField]	private Bullet bullet; 
	[SerializeField]	private Transform muzzlePoint;
	private int targetI;
	
	private System.Action<float> act;
	private float actTimer;
	
	private Quaternion targetAngle;
	private RaycastHit rayHit;
	
	IEnumerator Start ()
	{
		
		audioSource = audio;
		spine = transform.Find("Spine");
		me = transform;
		
		//Bullets pool
		//Now it use a Array.list of bullets instead of Instantiate each time we Fire
		//This could save a lot of CPU time
		bulletPool = new ArrayList();
		Bullet tempBullet = null;
		for (var i = 0; i < 5; i++) {	
			tempBullet = (Bullet)Instantiate(bullet);
			tempBullet.gameObject.SetActive(false);
			tempBullet.damage = 999;
			bulletPool.Add(tempBullet);
		}
		
		var position = transform.position;
		position.y = transform.position.y - 0.6519763f;
		transform.position = position;
		
		act = this.ScanTarget;
		
		yield return new WaitForSeconds(1);
		zombies = (Camera.main.GetComponent(typeof(ZombieManager)) as ZombieManager).enemyPool;
		
	}
	
	void ScanTarget (float dt) {
		if(zombies == null) return;
		targetI = Random.Range(0, zombies.Count);
		// Walks forward cyclically from the random index and stops at the first zombie that is
		// active or has no health left. With none such, it scans again next frame.
		int left = zombies.Count;
		while(!(zombies[targetI] as Zombie).gameObject.activeSelf && (zombies[targetI] as Zombie).health.health > 0)	{
			if(--left == 0) return;
			targetI++;
			targetI %= zombies.Count;
		}
		
		//Line cast to make sure the ray hit the enemy
		if(Physics.Linecast(muzzlePoint.position, 
		(zombies[targetI]as Zombie).transform.position,out rayHit) && 
		!rayHit.transform.CompareTag("Enemy")) {
			
			// A blocked line of sight only moves to the next index; that zombie is not rechecked
			// here.
			targetI++;
			targetI %= zombies.Count;
		}
		
		if (!(actTimer <= 2)) {
			act = this.Aim;
			// The timer restarts in [-0.5, 0.5), so Aim fires after roughly 0.5 to 1.5 seconds.
			actTimer = Random.value - 0.5f;
		}
	}
	
	void Aim(float dt) {
		if(zombies == null) return;
		//Look at target
		targetAngle = Quaternion.LookRotation((zombies[targetI]as Zombie).transform.position - me.position);
		me.rotation = Quaternion.Lerp(me.rotation,targetAngle,dt*2);
		
		//Clamp the rotaion of the bot
		//This is a hard clamp
		var meAngles = me.eulerAngles;
		// The body only yaws; the spine below takes the pitch.
		meAngles.x = 0;
		me.eulerAngles = meAngles;
		meAngles = me.eulerAngles;
		meAngles.z = 0;
		me.eulerAngles = meAngles;
		var spineAngles = spine.eulerAngles;
		spineAngles.x = targetAngle.eulerAngles.x;
		spine.eulerAngles = spineAngles;
		
		if(actTimer > 1) {
			Shoot();
		}
	}
	
	//Method to generate real damage
	public void Shoot() {
		
		//use pooled bullet
		for(var i = 0; i< 5; i++){
			// If all five bullets are in flight, nothing fires and Aim retries next frame.
			if(!(bulletPool[i] as Bullet).gameObject.activeSelf){
				(bulletPool[i] as Bullet).Spawn(muzzlePoint.position, targetAngle.eulerAngles, 999, 999);
				if(SettingData.sound) audioSource.Play();
				act = this.ScanTarget;
				// ScanTarget waits until the timer passes 2, giving a 1.5 to 2.5 second pause.
				actTimer = Random.value - 0.5f;
				break;
			}
		}
	}
	
	void Update () {
		
		if(act != null) act(Time.deltaTime);
		actTimer+= Time.deltaTime;
	}
	
	void LateUpdate () {
	}
}
