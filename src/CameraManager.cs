/*
 * Keeps the camera behind the player at the depth gap it had at start, while easing sideways
 * toward TargetX at Speed units per second. PlayerManager sets Speed and TargetX, and it sets Stop
 * to freeze the camera.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

public class CameraManager : MonoBehaviour
{
    [SerializeField] private Transform _player;
    private float _speed = 1;
    /// <summary>
    /// Start resets this to the camera's own x, so the camera holds its lane until a new x is
    /// assigned.
    /// </summary>
    private float _targetX = 1;

    /// <summary>
    /// Player z minus camera z, measured once in Start; Update aims the camera at the player's
    /// current z minus this gap.
    /// </summary>
    private float _minusZ;
    public bool Stop = false;

    #region Public Fields

    public float Speed { get => _speed; set => _speed = value; }
    public float TargetX { get => _targetX; set => _targetX = value; }
    #endregion

    // Start is called before the first frame update
    private void Start()
    {
        _minusZ = this._player.position.z - transform.position.z;
        TargetX = transform.position.x;
    }

    private void Update()
    {
        // Once Stop is set, the camera stays where it is for good.
        if (Stop)
        {
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position,
            new Vector3(TargetX, transform.position.y, this._player.position.z - _minusZ),
            _speed * Time.deltaTime);
    }
}
