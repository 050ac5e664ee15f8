/*
 * Resets a track segment for reuse. ResetTrack returns the walls it holds to their pools and
 * clears and recolours every floor, then places one obstacle in each half of the floors. A wall
 * also takes a pooled wall object from LevelManager and parents it to that floor, so the next
 * reset can hand it back.
 */
using System.Collections.Generic;
using UnityEngine;

public class Track : MonoBehaviour
{
    [SerializeField]
    private List<TrackFloor> floors = new List<TrackFloor>();

    private List<GameObject> walls = new List<GameObject>();

    public void ResetDefalutTrack()
    {
        ResetTrack(ObstacleType.NoObstacle, ObstacleType.NoObstacle);
    }

    public void ResetTrack(ObstacleType outer, ObstacleType inner)
    {
        foreach (GameObject wall in walls)
        {
            wall.GetComponent<PooledObject>().pool.ReturnObject(wall);
        }
        walls.Clear();

        Color color = LevelManager.instance.GetFloorColor();
        foreach (TrackFloor floor in floors)
        {
            floor.ResetFloor(color);
        }

        int half = floors.Count / 2;
        // With 12 floors, half is 6 and Random.Range(1, 5) gives 1 to 4. The outer obstacle lands
        // on floors 1 to 4 and the inner one on 7 to 10, so floors 0, 5, 6 and 11 stay clear.
        SetObstacle(floors[Random.Range(1, half - 1)], outer);
        SetObstacle(floors[half + Random.Range(1, half - 1)], inner);
    }

    void SetObstacle(TrackFloor floor, ObstacleType type)
    {
        floor.SetObstacle(type);
        if (type == ObstacleType.Wall)
        {
            GameObject wall = LevelManager.instance.GetWall();
            wall.transform.parent = floor.transform;
            wall.transform.localPosition = Vector3.zero;
            walls.Add(wall);
        }
    }

    public Vector3 GetEndPosition()
    {
        return floors[floors.Count - 1].transform.position;
    }

    public Queue<TrackFloor> GetFloorQueue()
    {
        return new Queue<TrackFloor>(floors);
    }
}
