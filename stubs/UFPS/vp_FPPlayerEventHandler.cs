// Stand-in for UFPS's vp_FPPlayerEventHandler: the first-person player's events.
public class vp_FPPlayerEventHandler : vp_EventHandler
{
	public vp_Activity Attack;
	public vp_Activity Reload;
	public vp_Activity Zoom;
	public vp_Activity Freeze;
	public vp_Activity<int> SetWeapon;
	public vp_Attempt<string> SetWeaponByName;
	public vp_Attempt<object> AddItem;
	public vp_Attempt<object> RemoveItem;
	public vp_Value<int> CurrentWeaponAmmoCount;
}
