using UnityEngine;
using System.Runtime.CompilerServices;
/// <summary>
/// XData.
/// </summary>
public class xData : MonoBehaviour
{
	/// <summary>
	/// Get the instanced.
	/// </summary>
	public static xData Instance{ get; private set;}
	/// <summary>
	/// Awake this xData instance.
	/// </summary>
	private void Awake()
	{
		//ensure singleton
		if(!Instance)
		{
			// The first instance wins and survives scene loads.
			Instance = this;
			Debug.Log(string.Format("[xData] [{0}] Instantiate.", name));
            Debug.Log(string.Format("[xData] [{0}]", xDataPrefs.UniqueIdentifier));
			//focus persistent instance
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Debug.LogWarning("[xData] Already instantiated.");
			// Removes only this component; the duplicate's GameObject stays.
			Destroy(this);
		}
	}
	/// <summary>
	/// raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		//save all saveable keys
        xDataPrefs.SaveAll();
	}
	/// <summary>
	/// raises the application pause event.
	/// </summary>
	/// <param name="isPause">If set to <c>true</c> is pause.</param>
	private void OnApplicationPause(bool isPause)
	{
		// Saves on pause only, not on resume. A paused mobile app may be killed without
		// OnApplicationQuit running.
		if(isPause)
		{
			//save all saveable keys
            xDataPrefs.SaveAll();
		}	
	}
	/// <summary>
	/// raises the application quit event.
	/// </summary>
	private void OnApplicationQuit()
	{
		//save all saveable keys
        xDataPrefs.SaveAll();
	}
}
