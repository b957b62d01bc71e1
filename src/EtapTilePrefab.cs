/*
 * Pairs an EtapType with the prefab RoadBuilder instantiates for that type.
 */
using UnityEngine;

[System.Serializable]
public class EtapTilePrefab
{
    public EtapType Type;
    public GameObject Prefab;
}
