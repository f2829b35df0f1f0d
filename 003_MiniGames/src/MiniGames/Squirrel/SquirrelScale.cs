/*
 * Springs a trap when a ball overlaps its collider. Each frame it counts overlaps, and on a hit it
 * lowers the scale by 0.2, switches the snare sprite, tilts the trap box and activates the seal. A
 * realtime coroutine resets the trap one second later if nothing is overlapping at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Squirrel
{
    public class SquirrelScale : MonoBehaviour
    {
        public Sprite[] snareSprite = new Sprite[2];
        public Collider2D _collider;
        public SquirrelSeal seal;
        public Transform scale;
        public Transform trapBox;
        private bool _trapDown;
        public ContactFilter2D filter;
        public int ballOverlap;
        public SpriteRenderer snareRenderer;
        private Vector3 initPos;
        private Vector3 weightedPos;
        // Start is called before the first frame update
        void Start()
        {
            initPos = scale.position;
            weightedPos = scale.position - new Vector3(0, 0.2f, 0);
        }

        // Update is called once per frame
        void Update()
        {
            Collider2D [] _colliders = new Collider2D[2];
            ballOverlap = Physics2D.OverlapCollider(_collider, filter, _colliders);
            if (ballOverlap>0)
            {
                // The hit sound plays only while the trap is up, although TrapSprung runs on every
                // overlapping frame.
                if(!_trapDown)
                Audio.Event("sq_game_ball_hits_target");
                TrapSprung();
            }
        }

        void TrapSprung()
        {
            _trapDown = true;
            // activated is not cleared when the trap resets, so once the trap has sprung, the seal
            // can be squeezed to win.
            seal.activated = true;
            snareRenderer.sprite = snareSprite[1];
            snareRenderer.sortingOrder = 3;
            scale.position = weightedPos;
            trapBox.transform.rotation=Quaternion.Euler(new Vector3(0,0,29));
            StartCoroutine(TrapSetAndReset());
        }

        IEnumerator TrapSetAndReset()
        {
            // Waiting in real time keeps the reset working while TimeStopper holds timeScale at
            // zero.
            yield return new WaitForSecondsRealtime(1f);
            if (ballOverlap == 0)
            {
                snareRenderer.sprite = snareSprite[0];
                snareRenderer.sortingOrder = 0;
                scale.position = initPos;
                trapBox.transform.rotation=Quaternion.Euler(new Vector3(0,0,0));
                _trapDown = false;
            }
        }
    }
}
