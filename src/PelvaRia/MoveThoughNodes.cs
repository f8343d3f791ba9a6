using UnityEngine;

namespace PelvaRia
{
	/// <summary>
	/// Moves this transform from node to node at Speed, turning toward each node's rotation, and
	/// calls onComplete once the last node is reached.
	/// </summary>
	public class MoveThoughNodes : MonoBehaviour
	{
		public Transform[] Nodes;
		public float Speed = 5;
		public System.Action onComplete;

		private int m_Index;
		private Transform m_Transform;

		void OnEnable()
		{
			m_Transform = transform;
			m_Index = 0;
			if (Nodes != null && Nodes.Length > 0)
			{
				m_Transform.position = Nodes[0].position;
				m_Transform.rotation = Nodes[0].rotation;
			}
		}

		void Update()
		{
			if (Nodes == null || m_Index >= Nodes.Length) return;
			Transform node = Nodes[m_Index];
			Vector3 from = m_Transform.position;
			float distance = Vector3.Distance(from, node.position);
			float step = Speed * Time.deltaTime;
			if (step >= distance)
			{
				m_Transform.position = node.position;
				m_Transform.rotation = node.rotation;
				if (++m_Index >= Nodes.Length && onComplete != null)
				{
					onComplete();
				}
				return;
			}
			m_Transform.position = Vector3.MoveTowards(from, node.position, step);
			m_Transform.rotation = Quaternion.Slerp(m_Transform.rotation, node.rotation, step / distance);
		}
	}
}
