/*
 * Plays a repair clip chosen by RoadType index, ignoring requests while any clip plays.
 */
using UnityEngine;

public class RepairSoundManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource _audioSource;

    [SerializeField]
    private AudioClip[] _clips;

    public void PlayRepairSound(RoadType type)
    {
        if (_audioSource.isPlaying)
            return;

        // Clip order must match RoadType: Road 0, Bridge 1, Tunnel 2.
        _audioSource.clip = _clips[(int)type];
        _audioSource.Play();
    }
}
