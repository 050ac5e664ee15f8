/*
 * Keeps the last awakened instance in a static field. CreateBoom instantiates a new copy of the
 * boom prefab at the given position and starts it playing.
 */
using UnityEngine;

namespace TalroDor.Spiral
{
    public class ParticleManager : MonoBehaviour
    {
        public static ParticleManager instance = null;

        [SerializeField]
        private ParticleSystem boomPrefab;

        void Awake()
        {
            instance = this;
        }

        public void CreateBoom(Vector3 position)
        {
            Instantiate(boomPrefab, position, Quaternion.identity).Play();
        }
    }
}
