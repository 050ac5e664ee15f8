/// <summary>
/// Obstacle kinds, numbered to match FloorObstacleType for TrackFloor's cast.
/// </summary>
public enum ObstacleType
{
    NoObstacle,
    Spikes,
    Hole,
    Wall
}
