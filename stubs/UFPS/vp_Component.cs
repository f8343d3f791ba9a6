// Stand-in for UFPS's vp_Component: base of player components, registered with the event handler of their hierarchy while enabled.
using UnityEngine;

public class vp_Component : MonoBehaviour
{
	protected Transform m_Transform;
	protected vp_EventHandler m_EventHandler;

	// Frame time in 60 fps units.
	protected float Delta { get { return Time.deltaTime * 60; } }

	protected virtual void Awake()
	{
		m_Transform = transform;
		m_EventHandler = m_Transform.root.GetComponentInChildren<vp_EventHandler>();
	}

	protected virtual void OnEnable()
	{
		if (m_EventHandler != null)
			m_EventHandler.Register(this);
	}

	protected virtual void OnDisable()
	{
		if (m_EventHandler != null)
			m_EventHandler.Unregister(this);
	}

	public virtual void Activate()
	{
		enabled = true;
		vp_Utility.Activate(gameObject);
	}
}
