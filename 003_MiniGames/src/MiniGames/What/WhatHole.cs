/*
 * Ends a stage when a golfable object touches it. On a real hole, golf and bowling balls, and
 * breakables typed "GolfBall", drop in and are hidden. Any golfable contact then starts completion
 * once, which fires confetti and sets the stage's stageCompleted flag that the game loop waits on.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace MiniGames.What
{
    public class WhatHole : MonoBehaviour
    {
        public WhatStage stage;
        public bool completed;
        public bool aHole = true;
        public GameObject flag;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            WhatGolfable otherGolfComponent = collision.gameObject.GetComponent<WhatGolfable>();
            WhatBreakable otherBreakableComponent = collision.gameObject.GetComponent<WhatBreakable>();

            // With aHole false, nothing drops in, but a golfable contact still completes the
            // stage.
            if (aHole)
            {
                if (otherGolfComponent != null)
                {
                    if (otherGolfComponent.type == "GolfBall" || otherGolfComponent.type == "BowlingBall")
                    {
                        BallInHole(collision.gameObject);
                    }
                }

                if (otherBreakableComponent != null)
                {
                    if (otherBreakableComponent.type == "GolfBall")
                    {
                        BallInHole(collision.gameObject);
                    }
                }
            }

            // The completed flag keeps later contacts from starting completion again. A breakable
            // without a golfable component never completes the stage.
            if (collision.gameObject.GetComponent<WhatGolfable>() != null && !completed) StartCoroutine(StageCompleted());
        }

        void BallInHole(GameObject ball)
        {
            flag.transform.DOComplete();
            flag.transform.DOPunchRotation(new Vector3(0, 0, 2), 1, 5);

            Audio.Event("wtg_ballDrop");
            // The object is deactivated, not destroyed, so it can still be reached by the
            // component lookup above.
            ball.SetActive(false);
        }

        IEnumerator StageCompleted()
        {        
            completed = true;
            WhatConfetti.instance.Emit(transform.position);
            // This flag is what the game loop polls to end the stage.
            stage.stageCompleted = true;

            if(flag != null)
            {
                flag.transform.DOComplete();
                flag.transform.DOPunchRotation(new Vector3(0, 0, 10), 2, 7);
            }

            yield return new WaitForSecondsRealtime(2);
        }
    }
}
