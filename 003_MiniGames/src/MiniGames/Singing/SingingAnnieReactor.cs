/*
 * Makes one named character react to sung notes. Each non-null signal carries a note index after a
 * comma, which picks an audio event, an optional subreactor, a facial expression and a Sing
 * animation value. A null signal plays a short stop-all event instead. Update restores
 * fallBackExpression and sets Sing to 0 once singingTime seconds pass with no new note, so the
 * pose lasts only while notes keep coming.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace MiniGames.Singing
{
    public class SingingAnnieReactor : Reactor
    {
        public string characterName = "Beth";

        public bool doExpression = true;
        public bool doAudioEvent = true;
        [ShowIf("doAudioEvent")]
        public string eventBase = "goodbye_annie_normal_";
        public string fallBackExpression = ":(";

        public string justPlayThisAnimation;
        public float singingTime;

        public Reactor[] subreactors;

        private Character _character;
        private float _lastSingTime;
        private bool _isSinging;

        private void Awake()
        {
            // The character is found once, by the GameObject name in characterName.
            _character = GameObject.Find(characterName).GetComponent<Character>();
        }

        public override Coroutine React(string signal)
        {
            if (signal == null)
            {
                Audio.Event("stop_all_very_short", gameObject);
                return null;
            }

            // Any non-null signal renews the timer that Update reads, even a note outside 0 to 3.
            _lastSingTime = Time.time;
            _isSinging = true;
            // The note is the integer after the first comma, so the signal needs one there. For
            // "press2,2" the note is 2, and with the default eventBase the audio event is
            // "goodbye_annie_normal_3".
            int note = int.Parse(signal.Split(',')[1]);
            if (doAudioEvent)
            {
                Audio.Event(eventBase + (note + 1).ToString(), gameObject);
            }

            // Subreactors are optional per note. A note past the end of the array sends nothing
            // on.
            if (subreactors.Length > note)
            {
                subreactors[note].React(signal);
            }

            // Notes 0 to 3 map to angry, Happy, HappyHands and Ecstatic and to Sing values 1 to 4.
            // If justPlayThisAnimation is set, that animation plays in place of the Sing value.
            // Other notes change neither the face nor the animation.
            switch (note)
            {
                case 0:
                    if (doExpression) _character.SetExpression(FacialExpressionType.angry.ToString());
                    if (justPlayThisAnimation != "" && justPlayThisAnimation != null)
                    {
                        _character.SetAnimation(justPlayThisAnimation);
                    }
                    else
                    {
                        _character.SetAnimationInt("Sing", 1);
                    }
                    break;
                case 1:
                    if (doExpression) _character.SetExpression(FacialExpressionType.Happy.ToString());
                    if (justPlayThisAnimation != "" && justPlayThisAnimation != null)
                    {
                        _character.SetAnimation(justPlayThisAnimation);
                    }
                    else
                    {
                        _character.SetAnimationInt("Sing", 2);
                    }
                    break;
                case 2:
                    if (doExpression) _character.SetExpression(FacialExpressionType.HappyHands.ToString());
                    if (justPlayThisAnimation != "" && justPlayThisAnimation != null)
                    {
                        _character.SetAnimation(justPlayThisAnimation);
                    }
                    else
                    {
                        _character.SetAnimationInt("Sing", 3);
                    }
                    break;
                case 3:
                    if (doExpression) _character.SetExpression(FacialExpressionType.Ecstatic.ToString());
                    if (justPlayThisAnimation != "" && justPlayThisAnimation != null)
                    {
                        _character.SetAnimation(justPlayThisAnimation);
                    }
                    else
                    {
                        _character.SetAnimationInt("Sing", 4);
                    }
                    break;
                default:
                    break;
            }

            return null;
        }

        private void Update()
        {
            if (_isSinging)
            {
                // For example, with singingTime 0.5 and a note at 10.0 seconds, the first frame
                // after 10.5 resets the pose, and a note at 10.3 moves that to 10.8. Sing is set
                // to 0 even when justPlayThisAnimation was used.
                if (_lastSingTime + singingTime < Time.time)
                {
                    _isSinging = false;
                    if (doExpression) _character.SetExpression(fallBackExpression);
                    _character.SetAnimationInt("Sing", 0);
                }
            }
        }
    }

}
