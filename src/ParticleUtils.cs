/*
 * Advances the attached particle system by hand each frame, using real elapsed time when
 * m_IgnoreTimeScale is set, so effects keep running while Time.timeScale is 0.
 */
using UnityEngine;

public class ParticleUtils : MonoBehaviour {
    public bool m_IgnoreTimeScale = true;

    private ParticleSystem m_ParticleSystem;

    private void Awake()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    float _deltaTime;
    float lastTime;
    private void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    private void OnEnable()
    {
        // Resetting here keeps the time spent disabled from being simulated in one jump.
        lastTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        if (m_ParticleSystem == null)
            return;

        float deltaTime = m_IgnoreTimeScale ? Time.realtimeSinceStartup - lastTime : Time.deltaTime;
        m_ParticleSystem.Simulate(deltaTime, true, false);
        lastTime = Time.realtimeSinceStartup;
    }
}
