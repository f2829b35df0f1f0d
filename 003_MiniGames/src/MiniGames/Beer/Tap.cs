/*
 * Each frame it reads the A button, which is ignored during delivery, plays pull and release
 * sounds when the state changes and eases the stream width. Two downward raycasts from the spout
 * follow: one places the lower stream segment and the splash particles at the first pourHitLayer
 * hit, and the other sizes the top mask to the pourHitLayer3 hit.
 */
using Rewired;
using UnityEngine;

namespace MiniGames.Beer
{
    public class Tap : MonoBehaviour
    {
        public Transform pourTransform;
        public Transform pourTransform2;
        public Transform pourTransform3;
        public SpriteRenderer pourRenderer;
        public SpriteRenderer pourRenderer2;
        public SpriteRenderer pourRenderer3;
        public Cup cup;
        public Transform topMaskTransform;
        public SpriteRenderer handleRenderer;

        public Sprite handleUpSprite;
        public Sprite handleDownSprite;

        public float pourMinWidth;
        public float pourMaxWidth;
        public float widthLerp;


        public LayerMask pourHitLayer;
        public LayerMask pourHitLayer3;

        private float _width;
        private bool _isPouring;

        void Update()
        {
            bool isPouring = ReInput.players.GetPlayer(0).GetButton("A") && !cup.isDeliverState;

            // Compares with the previous frame's state, so each sound plays once per press or
            // release.
            if (_isPouring != isPouring)
            {
                _isPouring = isPouring;
                if (_isPouring)
                    StartPour();
                else
                    EndPour();

            }


            // Moves widthLerp of the remaining gap each frame, toward the maximum while pouring
            // and toward the minimum otherwise.
            _width = Mathf.Lerp(_width, isPouring ? pourMaxWidth : pourMinWidth, widthLerp);

            handleRenderer.sprite = isPouring ? handleDownSprite : handleUpSprite;

            RaycastHit2D ray3 = Physics2D.Raycast(pourTransform.position, Vector2.down, Mathf.Infinity, pourHitLayer3);
            // On a miss the distance is 0, leaving the mask at 0.05.
            topMaskTransform.localScale = new Vector3(1, ray3.distance+0.05f, 1);
            RaycastHit2D ray = Physics2D.Raycast(pourTransform.position, Vector2.down, Mathf.Infinity, pourHitLayer);
            // A RaycastHit2D converts to true only when something was hit.
            if (ray)
            {
                pourTransform2.position = ray.point;
                SplashParticles.instance.transform.position = ray.point;
                if (isPouring)
                    SplashParticles.instance.EmissionRate(5);
                else
                    SplashParticles.instance.EmissionRate(0);
                // The lower stream segment follows the glass's up direction.
                pourTransform2.up = cup.transform.up;
            }
            
            pourRenderer.size = new Vector2(_width, 1);
            pourRenderer2.size = new Vector2(_width, 1);
            pourRenderer3.size = new Vector2(_width, 1);


            // The stream hides once the width is within .05 of the minimum, before the easing
            // fully reaches it.
            pourRenderer.enabled = _width > pourMinWidth + .05f;
            pourRenderer2.enabled = _width > pourMinWidth + .05f;
            pourRenderer3.enabled = _width > pourMinWidth + .05f;
        }

        void StartPour()
        {
            Audio.Event("bar_beer_tab_pull");
        }

        void EndPour()
        {
            Audio.Event("bar_beer_tab_release");
        }
    }
}
