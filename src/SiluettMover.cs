/*
 * Keeps the silhouette on the camera's x and 25 units ahead of it in z. Once the camera reaches z
 * 150, only x keeps following. It also switches the eye material for the ending.
 */
using UnityEngine;

public class SiluettMover : MonoBehaviour
{
    [SerializeField] private Transform _cameraTransform;
    [SerializeField] private Renderer _monsterRenderer;
    [SerializeField] private Material _eyeLight;
    [SerializeField] private Material _eyeLightGreen;
    private void Update()
    {
        if (_cameraTransform.position.z < 150f)
        {
            transform.position = new Vector3(_cameraTransform.position.x, transform.position.y, _cameraTransform.position.z + 25f);
        }
        else
        {
            transform.position = new Vector3(_cameraTransform.position.x, transform.position.y, transform.position.z);
        }
    }

    /// <summary>
    /// Called by PlayerManager two seconds into the ending sequence.
    /// </summary>
    public void ChangeEyeColor()
    {
        _monsterRenderer.material = _eyeLightGreen;
    }

    private void OnDestroy()
    {
        // Puts the original eye material back when the object is destroyed.
        _monsterRenderer.material = _eyeLight;
    }
}
