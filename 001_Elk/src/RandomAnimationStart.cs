/*
 * Starts an animator state at a set or random normalized time and gives it a random playback
 * speed.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class RandomAnimationStart : MonoBehaviour
{
    public string animationStateName;
    public bool selectStartTime;
    [ShowIf("selectStartTime")]
    public float startTime;
    Animator _animator;
    public float speedFrom = .9f;
    public float speedTo = 1.1f;

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    void Start()
    {
        if (selectStartTime)
        {
            // Layer -1 uses the first layer holding this state; startTime is normalized, 0 to 1 of
            // the clip.
            _animator.Play(animationStateName, -1, startTime);
        }
        else
        {
            _animator.Play(animationStateName, -1, Random.Range(0f, 1f));
        }

        // Applied every start, including a fixed start time.
        _animator.speed = Random.Range(speedFrom, speedTo);
    }
}
