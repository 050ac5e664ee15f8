/*
 * Holds one floor piece and its spike and hole children. SetObstacle shows only the child that
 * matches the type and hides the piece for a hole. A Wall only changes the recorded type, since
 * Track parents the wall object itself.
 */
using UnityEngine;

public class TrackFloor : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer piece;
    [SerializeField]
    private GameObject spikes;
    [SerializeField]
    private GameObject hole;

    private FloorObstacleType obstacleType = FloorObstacleType.None;

    public void ResetFloor(Color color)
    {
        piece.material.SetColor("_Color", color);
        SetObstacle(ObstacleType.NoObstacle);
    }

    public void SetObstacle(ObstacleType type)
    {
        obstacleType = (FloorObstacleType)type;
        spikes.SetActive(type == ObstacleType.Spikes);
        hole.SetActive(type == ObstacleType.Hole);
        piece.gameObject.SetActive(type != ObstacleType.Hole);
    }

    public FloorObstacleType GetObstacleType()
    {
        return obstacleType;
    }
}
