/*
 * Drives a swimming creature with 2D physics impulses on a timer. Each action turns the body when
 * it is outside a bound and still facing further out; otherwise it swims forward along its up
 * axis. The Space key also triggers an action, without resetting the timer.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Yarn.Unity;


public class Ynglet : MonoBehaviour
{
    public float randomTorque;
    public float waitRandom;
    public float waitToSwim;

    public float swimForce;
    public Vector2 mins;
    public Vector2 maxs;

    public Vector2 transformMins;
    public Vector2 transformMaxs;
    
    public Vector3 swimPunchVector = new Vector3(-0.1f, 0.1f, 0);
    public Transform headSprite;

    public float changeDirectionProbability = 0.2f;

    private int _direction = -1;
    
    private Rigidbody2D _rigidbody2D;
    private float _lastSwimTime;
    private float _currentRandom;

    private void Awake()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        // The jitter drawn after each action applies to the next wait. With waitToSwim 1 and
        // waitRandom 0.3, actions come 0.7 to 1.3 seconds apart.
        if (Time.time > _lastSwimTime + waitToSwim + _currentRandom)
        {
            Action();
            _lastSwimTime = Time.time;
            _currentRandom = UnityEngine.Random.Range(-waitRandom, waitRandom);
        }
        
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Action();
        }
    }

    private void Action()
    {
        // Each bound test pairs position with heading. With mins.x at -2 and transformMins.x at 0,
        // a body at x = -2.5 facing up.x -0.4 turns, while one facing up.x 0.3 swims back.
        if (transform.localPosition.x < mins.x && transform.up.x < transformMins.x)
        {
            Turn();
        }
        else if (transform.localPosition.x > maxs.x && transform.up.x > transformMaxs.x)
        {
            Turn();
        }
        else if (transform.localPosition.y < mins.y && transform.up.y < transformMins.y)
        {
            Turn();
        }
        else if (transform.localPosition.y > maxs.y && transform.up.y > transformMaxs.y)
        {
            Turn();
        }
        else
        {
            Swim();
        }
    }

    private void Turn()
    {
        _rigidbody2D.AddTorque(UnityEngine.Random.Range(0, randomTorque) * _direction, ForceMode2D.Impulse);
        // The flip affects only later turns. With a probability of 0.2, about one turn in five
        // reverses the spin direction.
        if (UnityEngine.Random.value < changeDirectionProbability)
        {
            _direction *= -1;
        }
    }

    private void Swim()
    {
        // Completing the previous punch first returns the head to its resting scale, so rapid
        // swims cannot leave it scaled.
        headSprite.DOComplete();
        headSprite.DOPunchScale(swimPunchVector, 0.2f);

        _rigidbody2D.AddForce(transform.up * swimForce, ForceMode2D.Impulse);

        Audio.Event("ynglet_mouth", gameObject, false);
    }
}
