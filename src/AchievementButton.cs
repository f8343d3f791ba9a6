/*
 * Opens the achievement screen through the shared social controller when clicked.
 */
using UnityEngine;

public class AchievementButton : MonoBehaviour 
{
  void OnClick ()
  {
    Singleton<SocialController>.Instance.ShowAchievementUI ();
  }
}
