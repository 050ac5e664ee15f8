/*
 * Records the ObjectPool that owns this object, so it can be returned there.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
    public ObjectPool pool;
}
