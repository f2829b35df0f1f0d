/*
 * Repeats rounds of five strikes with gaps of 3, 5, 3 and 4 seconds, restarting as a new coroutine
 * after each round. Each strike plays a sound, moves the single lightning renderer to a random
 * position with a random sprite, and flashes the overlay twice.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Comics.MrBo
{
    public class MrBosLightning : MonoBehaviour
    {
        public SpriteRenderer flash;

        public SpriteRenderer lightning;
        public Sprite[] sprites;
        public Transform[] positions;

        void Start()
        {
            StartCoroutine(LightningRound());
        }

        IEnumerator LightningRound()
        {

            yield return Lightning();
            yield return new WaitForSeconds(3f);

            yield return Lightning();
            yield return new WaitForSeconds(5f);

            yield return Lightning();
            yield return new WaitForSeconds(3f);

            yield return Lightning();
            yield return new WaitForSeconds(4f);

            yield return Lightning();

            StartCoroutine(LightningRound());
        }

        IEnumerator Lightning()
        {
            Audio.Event("tovald_comic_lightning");

            // Integer Random.Range excludes its upper bound, so every index from 0 to Length - 1
            // can be chosen.
            lightning.transform.position = positions[Random.Range(0, positions.Length)].position;

            lightning.sprite = sprites[Random.Range(0, sprites.Length)];

            flash.color = Color.white;

            flash.DOFade(0, 0.5f);

            // The flash fades over 0.5 s, the bolt becomes visible 0.1 s in and stays for 0.15 s.
            yield return new WaitForSeconds(0.1f);

            lightning.color = Color.white;

            yield return new WaitForSeconds(0.15f);

            // Cuts the first fade short for a second 0.1 s flash as the bolt is hidden.
            flash.DOKill();
            flash.color = Color.white;
            flash.DOFade(0, 0.1f);

            lightning.color = Color.clear;
        }
    }
}
