/*
 * Turns note signals of the form "name,index" into Beth's singing. Each signal plays a numbered
 * audio event, forwards to the matching subreactor, and for indexes 0 to 3 sets a sing expression
 * and animation. React stamps the time of the last note. Update returns the character to the
 * fallback expression and Sing 0 once singingTime seconds pass without another note, so a run of
 * notes keeps the pose alive.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace MiniGames.Karaoke
{
    public class SingingBethReactor : Reactor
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

        Character _character;
        float _lastSingTime;
        bool _isSinging = false;

        void Awake() {
            // The named object must exist at Awake; GetComponent is called directly on the Find
            // result.
            _character = GameObject.Find(characterName).GetComponent<Character>();
        }

        public override Coroutine React(string signal)
        {
            // A null signal only posts the short stop event. The pose is left to time out in
            // Update.
            if (signal == null) {
                Audio.Event("stop_all_very_short", this.gameObject);
                return null;
            }

            _lastSingTime = Time.time;
            _isSinging = true;

            // The index is the field after the first comma: "press2,2" gives 2 and plays eventBase
            // + "3". int.Parse throws if there is no comma or the field is not a number.
            int thisNoteIndex = int.Parse(signal.Split(',')[1]);

            if (doAudioEvent)
                Audio.Event(eventBase + (thisNoteIndex + 1).ToString(), this.gameObject);

            // Subreactors are matched by note index. Indexes past the end of the array skip this
            // step.
            if (subreactors.Length > thisNoteIndex)
                subreactors[thisNoteIndex].React(signal);

            switch (thisNoteIndex) {
                case 0:
                    if (doExpression)
                        _character.SetExpression(FacialExpressionType.FriggSing1.ToString());

                    // A non-empty justPlayThisAnimation replaces the Sing integer for every note
                    // index.
                    if (justPlayThisAnimation != "" && justPlayThisAnimation != null)
                        _character.SetAnimation(justPlayThisAnimation);
                    else
                        _character.SetAnimationInt("Sing", 1);
                    break;
                
                case 1:
                    if (doExpression)
                        _character.SetExpression(FacialExpressionType.FriggSing2.ToString());

                    if (justPlayThisAnimation != "" && justPlayThisAnimation != null)
                        _character.SetAnimation(justPlayThisAnimation);
                    else
                        _character.SetAnimationInt("Sing", 2);
                    break;

                case 2:
                    if (doExpression)
                        _character.SetExpression(FacialExpressionType.FriggSing3.ToString());

                    if (justPlayThisAnimation != "" && justPlayThisAnimation != null)
                        _character.SetAnimation(justPlayThisAnimation);
                    else
                        _character.SetAnimationInt("Sing", 3);
                    break;

                case 3:
                    if (doExpression)
                        _character.SetExpression(FacialExpressionType.FriggSing4.ToString());

                    if (justPlayThisAnimation != "" && justPlayThisAnimation != null)
                        _character.SetAnimation(justPlayThisAnimation);
                    else
                        _character.SetAnimationInt("Sing", 4);
                    break;
            }

            return null;
        }

        void Update() {
            // Measured against Time.time: with singingTime 0.5, a note at 10.0 s is released on
            // the first frame after 10.5 s.
            if (_isSinging && _lastSingTime + singingTime < Time.time) {
                _isSinging = false;

                if (doExpression)
                    _character.SetExpression(fallBackExpression);

                _character.SetAnimationInt("Sing", 0);
            }
        }
    }
}
