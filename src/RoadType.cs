/// <summary>
/// Road repair kinds; their order also indexes the repair sound clips.
/// </summary>
public enum RoadType
{
    Road,
    Bridge,
    Tunnel
}
