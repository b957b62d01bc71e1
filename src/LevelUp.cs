/*
 * On any trigger contact, grows the object by 0.5 per frame until its x scale reaches 5, shrinks
 * it the same way back to 1, and then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelUp : MonoBehaviour
{
    /// <summary>
    /// Fires for every collider that enters, so a second contact starts a second pulse that runs
    /// alongside the first.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        StartCoroutine(PickedUp());
    }

    IEnumerator PickedUp()
    {
        while (transform.localScale.x < 5)
        {
            transform.localScale += new Vector3(0.5f, 0.5f, 0.5f);

            yield return new WaitForEndOfFrame();
        }

        while (transform.localScale.x > 1)
        {
            transform.localScale -= new Vector3(0.5f, 0.5f, 0.5f);

            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }
}
