using UnityEngine;

public class FormatTest : MonoBehaviour {


	// Use this for initialization
	void Start () {

        // Extra format arguments are ignored; this prints "123123aa666".
        Debug.Log(string.Format("123{0}aa{1}",123,666,7777) );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
