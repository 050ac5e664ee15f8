/// <summary>
/// Floor obstacle kinds, numbered to match ObstacleType so TrackFloor can cast between them.
/// </summary>
public enum FloorObstacleType
{
    None,
    Spikes,
    Hole,
    Wall
}
