/*
 * Holds serialized Chartboost app IDs and signatures for iOS and Android, set in the inspector.
 */
using UnityEngine;

public class ChartBoostInit : MonoBehaviour 
{
  [SerializeField] string iosAppID;
  [SerializeField] string iosAppSignature;
  [SerializeField] string androidAppID;
  [SerializeField] string androidAppSignature;

  void Start ()
  {
  }
}
