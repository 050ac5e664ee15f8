/*
 * Tags an obstacle object with the FloorObstacleType it represents.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public FloorObstacleType obstacleType;
}
