/*
 * Pairs a RoadType with the prefab DrawLevel instantiates for tiles of that type.
 */
using UnityEngine;

[System.Serializable]
public class RoadTilePrefab
{
    public RoadType Type;
    public GameObject Prefab;
}
