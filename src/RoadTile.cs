/*
 * A placed road piece with a row, a Track lane and an optional etap role. It records repair, plays
 * a reversed animation and a sound, and gives world entry and exit points, plus a center point for
 * etaps. It destroys itself once off-screen and unregisters from its RepairManager when destroyed.
 */
using System;
using UnityEngine;

public class RoadTile : MonoBehaviour
{
    [HideInInspector]
    public int CurrentRow = -1;

    [HideInInspector]
    public Track CurrentPosition = Track.None;

    [SerializeField]
    private Transform _entryPoint, _exitPoint, _centerPoint;

    [SerializeField]
    private Animator _animator;

    public RoadType Type;

    public EtapType EtapType;

    public bool IsEtap = false;

    private bool _isRepaiered;

    public bool IsRepaiered => _isRepaiered;

    private RepairManager _repairManager;

    private RepairSoundManager _repairSoundManager;

    private void Awake()
    {
        // A random speed of 0.2–0.8 desynchronises the idle animations of neighbouring tiles.
        if(_animator != null)
            _animator.speed = UnityEngine.Random.Range(0.2f, 0.8f);
    }

    private void Start()
    {
        // The sound comes from a RepairSoundManager on a parent; without one, RepairAnimation
        // plays no sound.
        _repairSoundManager = GetComponentInParent<RepairSoundManager>();
    }

    public RoadTile SetRowAndPosition(int row, Track position, RepairManager manager)
    {
        _repairManager = manager;
        CurrentPosition = position;
        CurrentRow = row;
        // Clearing IsEtap lets a tile placed earlier as an etap be used as a plain tile.
        IsEtap = false;
        return this;
    }

    public RoadTile SetRowAndPositionAsEtap(int row, Track position, EtapType type, RepairManager manager)
    {
        IsEtap = true;
        EtapType = type;
        _repairManager = manager;
        CurrentPosition = position;
        CurrentRow = row;
        return this;
    }

    public void Repair()
    {
        // Only the flag is set; visuals and sound come from RepairAnimation.
        _isRepaiered = true;
    }

    public void RepairAnimation()
    {
        if (_animator != null)
        {
            // Speed returns to 1 so the reversed clip plays at normal pace rather than the random
            // idle speed.
            _animator.speed = 1;
            _animator.Play("Take 001 Backwards");
        }
        _repairSoundManager?.PlayRepairSound(Type);
    }

    public (Vector3 enter, Vector3 end, RoadType roadType) GetPositionsAndType()
    {
        return (_entryPoint.position, _exitPoint.position, Type);
    }

    public (Vector3 enter, Vector3 exit, Vector3 end, EtapType type) GetPositionsAndTypeAsEtap()
    {
        return (_entryPoint.position, _exitPoint.position, _centerPoint.position, EtapType);
    }

    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Needs a manager from one of the SetRowAndPosition methods before the tile is destroyed.
        _repairManager.RemoveTile(this);
    }
}
