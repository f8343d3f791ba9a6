/*
 * Opens Chartboost's more-apps screen at the default location when clicked.
 */
using UnityEngine;
using ChartboostSDK;

public class ChartBoostMoreGameButton : MonoBehaviour 
{
  void OnClick ()
  {
    Chartboost.showMoreApps (CBLocation.Default);
  }
}
