/*
 * Plain MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class ResultUIState : MonoBehaviour
{
	void Start ()
    {
	}
	
	void Update ()
    {
	}
}
