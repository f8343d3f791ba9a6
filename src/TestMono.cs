using UnityEngine;
/// <summary>
/// 测试MONO的真正开始时机用的类
/// </summary>
public class TestMono : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	  
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

	/// <summary>
	/// Both messages fire only when this object has a Renderer.
	/// </summary>
	void OnWillRenderObject()
	{
		print("OnWillRenderObject");
	}

	void OnBecameVisible()
	{
		print("OnBecameVisible");
	}
}
