/*
 * Hands out pooled objects: track pieces returned as their Track component, and obstacle objects
 * from a separate serialized pool.
 */
using UnityEngine;

public class GamePools : MonoBehaviour
{
    public ObjectPool trackPool;
    [SerializeField]
    private ObjectPool obstacleMovePool;

    private void Awake()
    {

    }

    public Track GetSprial()
    {
        return trackPool.GetObject().GetComponent<Track>();
    }

    public GameObject GetObstacle()
    {
        return obstacleMovePool.GetObject();
    }
}
