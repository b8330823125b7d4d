/*
 * Moves a transform from a start position to an end position over time with a coroutine, without a
 * tween library.
 */
using UnityEngine;
using System.Collections;

namespace TalroDor.Utils
{

    public static class SimpleTween
    {
        public static void DOMove(this Transform transform, Vector3 startPosition, Vector3 endposition, float time = 1f, float delay = 0f)
        {
            // Needs a MonoBehaviour on the same object to host the coroutine. The move stops if
            // that object is deactivated.
            var behaviour = transform.GetComponent<MonoBehaviour>();
            behaviour.StartCoroutine(DOMoveCoroutine(transform, startPosition, endposition, time, delay));
        }

        public static IEnumerator DOMoveCoroutine(Transform transform, Vector3 startPosition, Vector3 endPosition, float time = 1, float delay = 1)
        {
            yield return new WaitForSeconds(delay);

            transform.position = startPosition;

            float count = 0;
            while (count < time)
            {
                count += Time.deltaTime;
                // Lerp clamps count / time to 1, so an overshooting last frame lands on the end. A
                // time of 0 skips the loop, and the final assignment snaps to the end.
                transform.position = Vector3.Lerp(startPosition, endPosition, count / time);
                yield return null;
            }
            transform.position = endPosition; // Just in case
        }
    }
}
