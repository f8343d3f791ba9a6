/*
 * Empty component: Start does nothing and it holds no state.
 */
using UnityEngine;
using LitJson;

public class DeviceQualityManage : MonoBehaviour
{
	void Start ()
	{
	}
}
