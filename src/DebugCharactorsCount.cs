/*
 * Destroys its own GameObject on Awake, so this label never stays in the scene.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class DebugCharactorsCount : MonoBehaviour
{
    void Awake()
    {
        Destroy(gameObject);
    }
}
