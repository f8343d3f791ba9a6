// Stand-in for iTween: ValueTo tweens a float from "from" to "to" over "time", reporting by message each frame and on completion.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float m_From, m_To, m_Time, m_Delay, m_Elapsed, m_LastRealTime;
	bool m_RealTime, m_Stopped;
	string m_OnUpdate, m_OnComplete;
	GameObject m_UpdateTarget, m_CompleteTarget;
	object m_CompleteParams;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// Hash drops an unpaired trailing argument and keeps the rest, unlike iTween, which logs
		// an error for an odd number of arguments and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		return table;
	}

	// Eases linearly; "delay" waits before the value starts moving; "ignoretimescale" runs on real time.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.m_From = System.Convert.ToSingle(args["from"]);
		t.m_To = System.Convert.ToSingle(args["to"]);
		t.m_Time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1;
		t.m_Delay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0;
		t.m_RealTime = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
		t.m_OnUpdate = args["onupdate"] as string;
		t.m_OnComplete = args["oncomplete"] as string;
		t.m_UpdateTarget = (args["onupdatetarget"] as GameObject) ?? target;
		t.m_CompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
		t.m_CompleteParams = args["oncompleteparams"];
		t.m_LastRealTime = Time.realtimeSinceStartup;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			t.m_Stopped = true;
			Destroy(t);
		}
	}

	void Update()
	{
		if (m_Stopped)
			return;
		float now = Time.realtimeSinceStartup;
		m_Elapsed += m_RealTime ? now - m_LastRealTime : Time.deltaTime;
		m_LastRealTime = now;
		if (m_Elapsed < m_Delay)
			return;
		float p = m_Time <= 0 ? 1 : Mathf.Clamp01((m_Elapsed - m_Delay) / m_Time);
		if (m_OnUpdate != null && m_UpdateTarget != null)
			m_UpdateTarget.SendMessage(m_OnUpdate, Mathf.Lerp(m_From, m_To, p), SendMessageOptions.DontRequireReceiver);
		if (p < 1 || m_Stopped)
			return;
		m_Stopped = true;
		Destroy(this);
		if (m_OnComplete == null || m_CompleteTarget == null)
			return;
		if (m_CompleteParams != null)
			m_CompleteTarget.SendMessage(m_OnComplete, m_CompleteParams, SendMessageOptions.DontRequireReceiver);
		else
			m_CompleteTarget.SendMessage(m_OnComplete, SendMessageOptions.DontRequireReceiver);
	}
}
