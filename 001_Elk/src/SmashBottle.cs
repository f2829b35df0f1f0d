/*
 * A Yarn "Smash" command spawns twenty shard prefabs at this position, each with a random rotation
 * and a random impulse, then destroys this object.
 */
using UnityEngine;
using Yarn.Unity;

public class SmashBottle : MonoBehaviour
{
    public GameObject glasShard;
    public float shardForceMin;
    public float shardForceMax;

    [YarnCommand("Smash")]
    public void Smash()
    {
        for (int i = 0; i < 20; i++)
        {
            GameObject currentGlasShard = Instantiate(glasShard);
            currentGlasShard.transform.up = Random.insideUnitCircle;
            currentGlasShard.transform.position = transform.position;
            // The direction is normalized; the impulse strength is drawn between shardForceMin and
            // shardForceMax.
            currentGlasShard.GetComponent<Rigidbody2D>()
                .AddForce(Random.insideUnitCircle.normalized *
                          Random.Range(shardForceMin, shardForceMax), ForceMode2D.Impulse);
        }

        Destroy(gameObject);
    }
}
