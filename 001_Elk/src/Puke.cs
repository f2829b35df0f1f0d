/*
 * On start, spawns the pile prefab at pilePosition under the exploration scene, gives it an
 * ObjectLocation in the current location, and destroys this object after timeToPile seconds.
 */
using System.Collections;
using UnityEngine;

public class Puke : MonoBehaviour {
    public GameObject pukePile;
    public float timeToPile;
    public Transform pilePosition;

    IEnumerator Start() {
        var pile = Instantiate(pukePile, pilePosition.position, Quaternion.identity,
            ExplorationScene.instance.transform);
        var pileLoc = pile.AddComponent<ObjectLocation>();
        pileLoc.myLocation = LocationManager.instance.currentLocation;
        pileLoc.Initialize();
        pile.name = "PukePile";

        yield return new WaitForSeconds(timeToPile);

        Destroy(gameObject);
    }
}
