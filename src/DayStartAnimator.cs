/*
 * Waits two seconds, then slides banner1 left, banner2 right and banner3 down at two units per
 * second. It destroys its own game object once the timer passes three, about five seconds after
 * the first frame.
 */
using UnityEngine;
using System ;

[Serializable]
public class DayStartAnimator : MonoBehaviour {

  public Transform banner1 ;

  public Transform banner2 ;
  public Transform banner3 ;

  float lerper ;

  public DayStartAnimator(){
  
    lerper = -2 ;
  
  }
	
	public virtual void Update () {
	
    	lerper += Time.deltaTime ;
      
    	if(lerper>=0){
      		// Destroy takes effect only after the frame, so the banners still move once more on
      		// this frame.
      		if(lerper>3)
        		Destroy(this.gameObject);

        	banner1.position =new Vector3(banner1.position.x - Time.deltaTime*2, banner1.position.y , banner1.position.z );
        	banner2.position =new Vector3(banner2.position.x +  Time.deltaTime*2, banner2.position.y , banner2.position.z );
        	banner3.position =new Vector3(banner3.position.x, banner3.position.y - Time.deltaTime*2 , banner3.position.z );
      
    	}
	}
}
