/*
 * Gives no obstacle with chance 4/(10+level), which is 40% at level 0. Otherwise it gives Spikes,
 * adds Hole from level 3 and Wall from level 6.
 */
using UnityEngine;

public class ObstacleBuilder
{
    public ObstacleType RandomObstacleType(int level)
    {
        if (Random.Range(0, 10 + level) < 4)
        {
            return ObstacleType.NoObstacle;
        }
        int kinds = level < 3 ? 1 : level < 6 ? 2 : 3;
        return (ObstacleType)Random.Range(1, kinds + 1);
    }
}
