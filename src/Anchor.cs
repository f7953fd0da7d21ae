/*
 * Once after each enable, and one fixed timestep later through Invoke, this sets the world
 * position on each chosen axis from the local position plus half a unit. Start also calls
 * OnEnable, so the first enable queues two calls, and runOnce makes the later one return at once.
 */
using UnityEngine;
using System ;

[AddComponentMenu("GUI/Anchor")]
[Serializable]
public class Anchor : MonoBehaviour {

	bool runOnce;

	public bool horizontal = true ;

	public bool vertical;

	public virtual void Start()=> OnEnable();

	public virtual void OnEnable(){
		Invoke("Readjust",Time.fixedDeltaTime);
	}

	void Readjust(){
		if(runOnce ) return ;
		
	   	if(gameObject.activeInHierarchy){
		
		runOnce = true;
			if(horizontal){		
		        	// Below 0.5 the local x is only shifted, so 0.2 becomes 0.7. Otherwise it is
		        	// scaled by the root, so 0.8 with a root scale of 1 gives 0.8*2*0.5+0.5 = 1.3.
		        	if(transform.localPosition.x<.5f)
		        	{
		          		transform.position = new Vector3(transform.localPosition.x + .5f, transform.position.y , transform.position.z );
		        	}else{
		          		transform.position = new Vector3(transform.localPosition.x * (1+ transform.root.localScale.x)* .5f  + .5f, transform.position.y , transform.position.z );
		        	}
			}
		
			if(vertical){
		  		if(transform.localPosition.y<.5f)
		  		{
		    			transform.position = new Vector3(transform.position.x, transform.localPosition.y + .5f   , transform.position.z );
		  		}else{
		    			transform.position = new Vector3(transform.position.x, transform.localPosition.y * (1+ transform.root.localScale.y)* .5f  + .5f, transform.position.z );
		  		}
			}
		}else
			CancelInvoke("Readjust");
	}

}
