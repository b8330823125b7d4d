/*
 * Shakes a camera by jittering it around a stored origin with a strength that shrinks every frame,
 * then snaps it back, and destroys its own GameObject once removeAfterTime runs out. Start saves
 * the inspector strength and duration, falls back to the main camera, and after the optional delay
 * calls StartShake, which arms Update. The shake and the self-removal timers run independently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tools.Effect
{
    public class ShakeCamera : MonoBehaviour
    {
        public Camera shakeCamera;
        public float decay = 0.8f;
        public float shakeTime = 1;
        public bool playOnAwake = true;
        public Vector3 cameraOrigin;
        public float removeAfterTime = 1;

        public Vector3 strength;
        Vector3 strengthDefault;
        float shakeTimeDefault;

        public float delay;

        public bool isShaking;

        public IEnumerator Start()
        {
            // Keeping the starting values lets StartShake restart a full shake even after Update
            // has decayed strength and used up shakeTime.
            strengthDefault = strength;
            shakeTimeDefault = shakeTime;
            if (shakeCamera == null)
            {
                shakeCamera = Camera.main;
            }
            cameraOrigin = new Vector3(shakeCamera.transform.position.x, shakeCamera.transform.position.y,
                shakeCamera.transform.position.z);

            if (playOnAwake)
            {
                yield return StartCoroutine(WaitASec(delay));

                StartShake();
            }
        }

        // Update is called once per frame
        public void Update()
        {
            if (isShaking)
            {
                if (shakeTime > 0)
                {
                    shakeTime -= Time.deltaTime;

                    Vector3 newPosition = shakeCamera.transform.position;
                    // Each axis is offset from cameraOrigin rather than from the current position,
                    // so the jitter never drifts.
                    newPosition.x = cameraOrigin.x + UnityEngine.Random.Range(-strength.x, strength.x);
                    newPosition.y = cameraOrigin.y + UnityEngine.Random.Range(-strength.y, strength.y);
                    newPosition.z = cameraOrigin.z + UnityEngine.Random.Range(-strength.z, strength.z);
                    shakeCamera.transform.position = newPosition;

                    // Decay is applied per frame: with 0.8, ten frames leave 0.8^10, about 0.11 of
                    // the starting strength.
                    strength *= decay;
                }
                else if (shakeCamera.transform.position != cameraOrigin)
                {
                    shakeTime = 0;
                    shakeCamera.transform.position = cameraOrigin;
                    isShaking = false;
                }
            }

            //remove
            removeAfterTime -= Time.deltaTime;
            // This countdown runs from the first frame whether or not a shake is active.
            if (removeAfterTime <= 0)
            {
                Destroy(gameObject);
            }

        }

        public void StartShake()
        {
            isShaking = true;
            strength = strengthDefault;
            shakeTime = shakeTimeDefault;
        }

        public IEnumerator WaitASec(float time)
        {
            yield return new WaitForSeconds(time);
        }
    }
}
