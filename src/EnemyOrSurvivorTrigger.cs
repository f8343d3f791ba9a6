/*
 * Trigger relay: in enemy mode, layer 25 colliders get EnemyEnteredTarget sent up their hierarchy;
 * otherwise, layer 22 colliders get SurvivorSaved. Enabling or disabling the component switches
 * its collider to match.
 */
using UnityEngine;

public class EnemyOrSurvivorTrigger : MonoBehaviour {
	
	public bool enemy = true;

	private Collider m_Collider;

	private void Awake ()
	{
		m_Collider = collider;
	}
	
	private void OnEnable()
	{
	    m_Collider.enabled = true;
	}
	
	private void OnDisable()
	{
	    m_Collider.enabled = false;
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if ((enemy) && (other.gameObject.layer == 25)){//entering building
			other.SendMessageUpwards("EnemyEnteredTarget", SendMessageOptions.DontRequireReceiver);
		}
		else if ((!enemy) && (other.gameObject.layer == 22)){
			other.SendMessageUpwards("SurvivorSaved", SendMessageOptions.DontRequireReceiver);
		}
	}
}
