/*
 * Sets the Animator on the same object once, at Start, either to follow Time.timeScale or to run
 * on unscaled time, as chosen by _isRealTime. With no Animator it does nothing.
 */
using UnityEngine;

public class AnimatorController : MonoBehaviour
{
    [SerializeField]
    bool _isRealTime = false;
    Animator _animator;
    // Use this for initialization
    void Start()
    {
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
        if (_animator == null)
        {
            return;
        }
        if (!_isRealTime)
        {
            _animator.updateMode = AnimatorUpdateMode.Normal;

        }
        else
        {
            // Unscaled time keeps the animation playing while Time.timeScale is 0.
            _animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        }
    }
}
