/*
 * Each Fail call spawns one beer prefab as a child, placed at random within 0.5 units of this
 * object.
 */
using UnityEngine;
using DG.Tweening;


namespace MiniGames.Drinking {
public class DrinkingFailBeers : MonoBehaviour {
	public GameObject beerPrefab;
	public void Fail() {
		Instantiate(beerPrefab, transform.position+(Vector3)Random.insideUnitCircle*0.5f, Quaternion.identity, transform);
	}
}

}
