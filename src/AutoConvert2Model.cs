/*
 * In edit mode, ticking excuteNow copies shared materials from each direct child of orgin onto the
 * child of target with the same name, then clears itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoConvert2Model : MonoBehaviour
{
    public Transform orgin;
    public Transform target;

    public bool excuteNow = false;

	// Use this for initialization
	void Start ()
	{
	    
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (excuteNow)
	    {
	        excuteNow = false;
	        foreach (Transform t in orgin)
	        {
	            Transform t_target = target.Find(t.name);

	            t_target.renderer.sharedMaterials = t.renderer.sharedMaterials;


	        }
	    }
	}
}
