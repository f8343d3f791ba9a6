using UnityEngine;

public class TestTrigger : MonoBehaviour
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
	/// The parameterless form still gets the message on every physics step while overlapping.
	/// </summary>
	void OnTriggerStay()
	{
		print (1);
	}

	void OnTriggerEnter(Collider other)
	{
		print("enter");
	}

	void OnTriggerExit(Collider other)
	{
		print("exit");
	}
}
