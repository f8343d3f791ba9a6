/*
 * Damageable item that lists itself in GamingManager.ExplodingItems while enabled and takes player
 * damage only while its health is above zero.
 */
using UnityEngine;

public class ExplodingItemDamageHanlder : vp_DamageHandler,IBase {
	public bool isAlive {
		get{
			return m_CurrentHealth>0;	
		}
	}
	void OnEnable(){
		GamingManager.ExplodingItems.Add (this);
	}
	void OnDisable(){
		if (GamingManager.ExplodingItems != null) {
			GamingManager.ExplodingItems.Remove (this);
		}
	}

	public void PlayerCauseDamage (float damage, bool isHeadShot = false)
	{
		if (isAlive) {
			this.Damage (damage);
		}
	}

	public void SetExploasion ()
	{
	}
}
