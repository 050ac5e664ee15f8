/*
 * Eases the camera down toward a followed transform plus a vertical offset each frame; it never
 * moves the camera up.
 */
using UnityEngine;

namespace TalroDor.Spiral
{
    public class CameraFollow : MonoBehaviour
    {
        [SerializeField] Transform transformToFollow;
        [SerializeField] float OFFSET=1f;
        void Update()
        {
            // The factor 5*deltaTime closes about 8% of the gap per frame at 60 fps.
            if (transformToFollow.position.y + OFFSET < this.transform.position.y)
            {
                this.transform.position = Vector3.Lerp(this.transform.position,new Vector3(this.transform.position.x,transformToFollow.position.y + OFFSET,this.transform.position.z),5f*Time.deltaTime);
            }
        }
    }
}
