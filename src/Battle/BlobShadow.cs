using UnityEngine;

namespace Battle
{
    public class BlobShadow : MonoBehaviour
    {
        public Transform pelvis;

        void Update()
        {
            //our new pos
            Vector3 newPos = transform.position;
            //keep y at the parent's height
            newPos.x = pelvis.position.x;
            newPos.z = pelvis.position.z;
            newPos.y = transform.parent.position.y;

            transform.position = newPos;
        }
    }
}
