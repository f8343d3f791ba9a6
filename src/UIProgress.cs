/*
 * Shows progress through sprite.fillAmount and can animate it with iTween in segments of at most
 * one full fill. Dynamic splits a target such as 2.3 into 1, 1 and 0.3. Each segment tweens from
 * the current Value over val minus Value seconds, and onDynamicComplete resets a full bar to 0
 * before starting the next. In loop mode the queue is refilled with 1 each time, so the bar keeps
 * refilling until StopDynamic.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIProgress : MonoBehaviour {

	public UISprite sprite;
	float mValue;

	public float Value
	{
		get { 
				return mValue; 
		}
		
		set
		{	mValue = value;
			if (sprite){
				sprite.fillAmount = mValue;

			}
			
			
				
		}
	}
	bool isDynamic =false;
	bool isLoop = false;
	List<float> values ;
	void onDynamicUpdate(float value){

		Value = value;
	}
	void onDynamicComplete(){
		if(Value ==1){
			Value =0;
		}
		doDynamic();
	}

	private void doDynamic(){
	
		if(isLoop)
		{
			values.Clear();
			values.Add(1);
		}
		
		if(values.Count>0){
			float val = values[0];
			values.RemoveAt(0);

			iTween.ValueTo(gameObject,iTween.Hash("from",Value,"to",val,"time",val-Value,"onupdate","onDynamicUpdate","oncomplete","onDynamicComplete","ignoretimescale",true));
		}else{
			StopDynamic();
		}
	}
	private void Dynamic(float val,bool loop ){
		isLoop = loop;
		values = new List<float>();
		while(val>1){
			values.Add(1);

			val--;
		}
		values.Add(val);
		if(!isDynamic){
			isDynamic=true;
			doDynamic();
		}

	}
	public void DynamicValue(float val){
		Dynamic(val,false);

	}
	public void DynamicValue2(float val){
		Value =0;
		Dynamic(val,false);
	}
	public void StartDynamic(){
		Value =0;
		Dynamic(1, true);
	}

	public void StopDynamic(){
		Purge();

		isDynamic =false;
	}
	void Purge(){
		iTween.Stop(gameObject);
		if(values != null)
			values.Clear();
		isLoop = false;
	}
}
