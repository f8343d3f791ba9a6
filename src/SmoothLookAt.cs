/*
 * Turns this object toward target in LateUpdate. In smooth mode it eases there with Slerp.
 * Otherwise it turns at once with its back facing the target, fading alpha down when near the
 * target and up when away from it.
 */
using UnityEngine;
 
[AddComponentMenu("Camera-Control/Smooth Look At CS")]
 
public class SmoothLookAt : MonoBehaviour {
	public float damping = 6.0f;
	public bool smooth= true;
	
	public float minDistance = 10.0F;
	public Transform target;
	
	public string property = string.Empty;
	float alpha = 1F;
	Color color;
	Transform _myTransform;
          
	void  Awake (){
		_myTransform = transform;
	}
         
	void  Start (){
		
	}
          
	void  Update (){
			
	}
         
	void  LateUpdate (){
	    if (target) {
		        if (smooth) {
		            var rotation = Quaternion.LookRotation (target.position - _myTransform.position);
		            // The Slerp fraction is Time.deltaTime * damping, so at 60 fps with damping 6
		            // each frame covers one tenth of the remaining angle.
		            _myTransform.rotation = Quaternion.Slerp (_myTransform.rotation, rotation, Time.deltaTime * damping);
		        } else {
		           _myTransform.rotation = Quaternion.FromToRotation(-Vector3.forward, (new Vector3(target.position.x, target.position.y , target.position.z) - _myTransform.position).normalized);
					float dist = Vector3.Distance(target.position,_myTransform.position);
					if(dist<minDistance){
						alpha = Mathf.Lerp(alpha,0,Time.deltaTime*2);
					}else{
						alpha = Mathf.Lerp(alpha,1,Time.deltaTime*2);
					}
		        }
	    }
	}

}
