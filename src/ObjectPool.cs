/*
 * Reuses returned objects from a queue and instantiates the prefab only when the queue is empty.
 * Each object handed out is activated and given this pool through its PooledObject, so a holder
 * such as Track can return it later.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab;

    private Queue<GameObject> pooled = new Queue<GameObject>();

    public GameObject GetObject()
    {
        GameObject obj = pooled.Count > 0 ? pooled.Dequeue() : Instantiate(prefab, Vector3.zero, Quaternion.identity);
        obj.SetActive(true);
        obj.GetComponent<PooledObject>().pool = this;
        return obj;
    }

    public void ReturnObject(GameObject obj)
    {
        obj.SetActive(false);
        pooled.Enqueue(obj);
    }
}
