/// <summary>
/// Lane of a road tile; None marks a tile not yet placed.
/// </summary>
public enum Track
{
    Left,
    Right,
    None
}
