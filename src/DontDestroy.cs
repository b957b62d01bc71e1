/*
 * Keeps one object per name alive across scene loads; a later object with the same name destroys
 * itself instead.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    void Awake()
    {
        DontDestroy[] music = FindObjectsOfType<DontDestroy>();
        foreach (var item in music)
        {
            if (item.gameObject.name == name && item.gameObject != gameObject)
            {
                Destroy(gameObject);
                return;
            }
        }
        DontDestroyOnLoad(gameObject);
    }
}
