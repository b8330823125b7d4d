/*
 * Counts removeAfter down by frame time and destroys its own GameObject once it reaches zero or
 * below.
 */
using UnityEngine;

namespace Tools.Effect
{
    public class RemoveAfter : MonoBehaviour
    {
        public float removeAfter = 1;

        // Update is called once per frame
        public void Update()
        {
            removeAfter -= Time.deltaTime;
            if (removeAfter <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
