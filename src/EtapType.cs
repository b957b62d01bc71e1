/// <summary>
/// Kind of etap tile held by RoadTile: Straight, Left, Right.
/// </summary>
public enum EtapType
{
    Straight,
    Left,
    Right
}
