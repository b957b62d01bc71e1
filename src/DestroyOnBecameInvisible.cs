/*
 * Destroys its own object once no camera renders it any longer.
 */
using UnityEngine;

public class DestroyOnBecameInvisible : MonoBehaviour
{
    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
