/*
 * Runs the carousel of kill tool cards and the hold-to-confirm marker. killTools and toolCards
 * share the index _currentToolIndex, and cycling rotates the cards through the selectorPositions
 * slots. As long as both arrays have the same length, the current tool's card lands in slot 0.
 * SelectionMarkerHold fills the marker and ramps the drum-roll value, calling Execute when the
 * fill is complete; CancelMarker drains both. Update feeds that value to the audio RTPC each
 * frame. KillControls is told of each new tool and is re-enabled when a cycle's jump animation
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.U2D;

namespace MiniGames.Kill
{
    public class KillToolSelector : MonoBehaviour
    {

        public KillControls controls;
        public KillTool[] killTools;
        public RectTransform leftArrow, rightArrow;
        public Sprite[] sprites;
        public Sprite[] obscuredSprites;
        public KillToolCard[] toolCards;
        public RectTransform[] selectorPositions;
        public float flipTime = 0.3f;
        public Image yngletMarker;
        public Color[] colors;
        private Vector3 _selectorPosOrigin, _selectorRotOrigin;
        private int _currentToolIndex = 0;
        public bool refused;
        /// <summary>
        /// Changed only through tween t, which is killed before every new ramp so a hold ramp and a
        /// cancel ramp never run at once.
        /// </summary>
        private float rtpcTime;
        private Tween t;
        public AnimationCurve yngletCurve;
        public bool cycling;
        
        private void Start() {
            // Read from card 0 before any cycling. The rotation is what CancelMarker turns the
            // card back to; the position is later replaced by slot 0's.
            _selectorPosOrigin = toolCards[_currentToolIndex].transform.position;
            _selectorRotOrigin = toolCards[_currentToolIndex].transform.rotation.eulerAngles;

            SelectTool();

            // Each card starts in the slot matching its array index. Because the index and the
            // slots then rotate together, toolCards[_currentToolIndex] stays in slot 0.
            for (int i = 0; i < toolCards.Length; i++) {
                toolCards[i].cardPosition = i;

                toolCards[i].image.rectTransform.anchoredPosition3D = selectorPositions[i].anchoredPosition3D;

                StartCoroutine(SetSprite(toolCards[i],0f, true));
            }
        }

        private void Update() {
            // The drum roll follows the hold ramp, except on the Refuse tool, where it is forced
            // to 0 every frame.
            if(killTools[_currentToolIndex].type != "Refuse")
            {
                Audio.Rtpc("rtpc_kill_klump_drum_roll", rtpcTime);
            }
            else 
            {
                Audio.Rtpc("rtpc_kill_klump_drum_roll", 0f);
            }
        }

        private void SelectTool() {
            controls.SelectTool(killTools[_currentToolIndex]);
        }

        public void SelectionMarkerHold(float selectTime) {
            toolCards[_currentToolIndex].image.rectTransform.DOComplete();
            // The card is snapped to slot 0 and then nudged 5 units down over 0.1 s as pressed
            // feedback.
            toolCards[_currentToolIndex].image.rectTransform.position = selectorPositions[0].position;
            _selectorPosOrigin = selectorPositions[0].position;

            toolCards[_currentToolIndex].image.rectTransform.DOMove(_selectorPosOrigin - new Vector3(0f, 5f), 0.1f);

            yngletMarker.DOKill();
            // The fill and the drum-roll ramp each take 70% of selectTime, so 2 s gives 1.4 s.
            // Execute runs only if the fill completes; CancelMarker kills it before then.
            yngletMarker.DOFillAmount(1f, selectTime*0.7f).SetEase(yngletCurve).OnComplete(Execute);

            t?.Kill();
            t = DOTween.To(() => rtpcTime, x => rtpcTime = x, 100f, selectTime*0.7f);
        }

        public void SelectionDenied () {
            toolCards[_currentToolIndex].gameObject.transform.DOComplete();
            toolCards[_currentToolIndex].gameObject.transform.DOPunchRotation(new Vector3(0f, 0f, 5f), 0.2f, 0);
        }

        void Execute () {
            // Boot is rejected in place. Dialogue plays, the tool is cancelled, and the card and
            // tool are both marked banned; executing is never set.
            if(killTools[_currentToolIndex].type == "Boot") {
                DialogueElk.instance.dialogueRunner.StartDialogue("WrongIdea");
                StartCoroutine(controls.DialogueCr());
                controls.CancelTool();
                toolCards[_currentToolIndex].banCard();
                killTools[_currentToolIndex].banned = true;
                return;
            }
            
            controls.executing = true;
            
            // Refuse still sets executing and also raises refused.
            if (killTools[_currentToolIndex].type == "Refuse") {
                refused = true;
            }
        }



        public void CancelMarker(float cancelTime) {
            Audio.Event("kill_releaseTool");

            Debug.Log("Cancel tool");
            // The card goes back to slot 0's position. The marker and drum roll drain over half of
            // cancelTime, so 1 s gives 0.5 s.
            _selectorPosOrigin = selectorPositions[0].position;

            toolCards[_currentToolIndex].transform.DOKill();
            toolCards[_currentToolIndex].transform.DOMove(_selectorPosOrigin, 0.1f);
            toolCards[_currentToolIndex].transform.DORotate(_selectorRotOrigin, 0.1f);

            yngletMarker.DOKill();
            yngletMarker.DOFillAmount(0f, cancelTime*0.5f);
            t?.Kill();
            t = DOTween.To(() => rtpcTime, x => rtpcTime = x, 0f, cancelTime*0.5f);
        }



        public void CycleCards (bool cycleRight) {

            cycling = true;
            Audio.Event("kill_cycleTools");

            // The index wraps: with four tools, left from 0 goes to 3 and right from 3 goes to 0.
            if (!cycleRight) {
                if (_currentToolIndex > 0)
                    _currentToolIndex = _currentToolIndex - 1;

                else
                    _currentToolIndex = killTools.Length - 1;
            }
            else {
                if (_currentToolIndex < killTools.Length - 1)
                    _currentToolIndex = _currentToolIndex + 1;

                else
                    _currentToolIndex = 0;
            }

            SelectTool();

            RectTransform arrow = null;

            if (!cycleRight) {
                arrow = leftArrow;
                arrow.DOPunchRotation(new Vector3(0f, 0f, 5f), 0.2f, 5, 1f);
            } else {
                arrow = rightArrow;
                arrow.DOPunchRotation(new Vector3(0f, 0f, -5f), 0.2f, 5, 1f);
            }

            arrow.DOComplete();
            arrow.DOPunchPosition(new Vector3(0f, -20f, 0f), 0.2f, 10, 1f);

            // One card, the one at the edge the row moves away from, jumps to the far slot while
            // the rest slide one slot. cycling stays true until that jump ends.
            for (int i = 0; i < toolCards.Length; i++) {

                toolCards[i].image.DOKill();

                if (toolCards[i].cardPosition == toolCards.Length - 1 && !cycleRight) {
                    MoveCard(toolCards[i], true, 0, flipTime / 4, flipTime * .3f, cycleRight);
                }
                else if (toolCards[i].cardPosition == 0 && cycleRight != false) {
                    MoveCard(toolCards[i], true, toolCards.Length - 1, flipTime * .8f, flipTime * .4f, cycleRight);
                }
                else {
                    if (!cycleRight) {
                        MoveCard(toolCards[i], false, toolCards[i].cardPosition + 1, flipTime * 0.5f,-flipTime* toolCards[i].cardPosition *0.1f, cycleRight);
                    }
                    else {
                        MoveCard(toolCards[i], false, toolCards[i].cardPosition - 1, 0f, flipTime * .6f, cycleRight);
                    }
                }
            }
        }


        private void MoveCard(KillToolCard toolCard, bool jump, int newCardPosition, float spriteFlipTime, float layerFlipTime, bool cycleRight) {

            // The jump arcs 300 units high once over flipTime, the same time a slide takes. Only
            // the jump's end calls cycleEnd.
            if (jump)
                toolCard.image.rectTransform.DOJumpAnchorPos(
                    selectorPositions[newCardPosition].anchoredPosition,
                    300f, 1, flipTime).OnComplete(cycleEnd);
            else
                toolCard.image.rectTransform.DOAnchorPos(
                    selectorPositions[newCardPosition].anchoredPosition,
                    flipTime);

            // cardPosition is updated before the coroutines start, so SetSprite and SetLayer work
            // from the new slot.
            toolCard.cardPosition = newCardPosition;

            StartCoroutine(SetSprite(toolCard, spriteFlipTime,cycleRight));
            StartCoroutine(SetLayer(toolCard, layerFlipTime));
        }

        private void cycleEnd () {
            StartCoroutine(cycleEndExtraTime());
        }

        /// <summary>
        /// Clears cycling and re-enables the tool selector shortly after the jump completes.
        /// </summary>
        private IEnumerator cycleEndExtraTime () {

            yield return new WaitForSeconds(0.03f); //add some extra time
            
            cycling = false;
            controls.EnableToolSelector();
        }

        /// <summary>
        /// Tints cards by slot using colors. After the flip, slot 0 shows the real sprite and slots
        /// 1 to 3 show obscuredSprites[slot - 1]. Four slots are assumed: colors needs four entries
        /// and obscuredSprites three.
        /// </summary>
        private IEnumerator SetSprite(KillToolCard toolCard, float delay, bool cycleRight) {
            

            // Moving left, a card entering slot 0 shows its real sprite at once. Cards entering
            // slots 1 to 3 keep the real sprite during the flip and swap to the obscured one after
            // flipTime.
            if(!cycleRight) {

                toolCard.text.DOColor(colors[toolCard.cardPosition], flipTime);

                switch (toolCard.cardPosition) {
                    case 0:
                        
                        toolCard.image.color = colors[3];
                        toolCard.text.DOKill();
                        toolCard.text.DOColor(Color.black, flipTime);
                        toolCard.image.DOColor(colors[0], flipTime);

                        toolCard.image.sprite = toolCard.initSprite;

                        break;

                    case 1:

                        toolCard.image.sprite = toolCard.initSprite;
                        toolCard.image.DOColor(colors[1], flipTime);

                        yield return new WaitForSeconds(flipTime);

                        toolCard.image.DOComplete();
                        toolCard.image.sprite = obscuredSprites[0];
                        toolCard.image.color = Color.white;
                        toolCard.image.color = colors[0];
                        break;

                    case 2:

                        toolCard.image.sprite = toolCard.initSprite;
                        toolCard.image.color = colors[1];
                        toolCard.image.DOColor(colors[2], flipTime);

                        yield return new WaitForSeconds(flipTime);

                        toolCard.image.DOComplete();
                        toolCard.image.sprite = obscuredSprites[1];
                        toolCard.image.color = Color.white;
                        break;

                    case 3:
                        toolCard.image.sprite = toolCard.initSprite;
                        toolCard.image.color = colors[2];
                        toolCard.image.DOColor(colors[3], flipTime);

                        yield return new WaitForSeconds(flipTime);

                        toolCard.image.DOComplete();
                        toolCard.image.sprite = obscuredSprites[2];
                        toolCard.image.color = Color.white;

                        break;
                }
            }

            else {
                // Moving right, cards tint toward the new slot at once and swap sprites after 99%
                // of flipTime. The card jumping into slot 3 keeps the sprite it had in slot 0
                // while in flight.
                if(toolCard.cardPosition != 3) {
                    toolCard.image.sprite = toolCard.initSprite;
                    toolCard.image.color = colors[toolCard.cardPosition];
                }
                
                toolCard.text.DOColor(Color.black, flipTime);
                toolCard.image.DOColor(colors[toolCard.cardPosition], flipTime);

                yield return new WaitForSeconds(flipTime*0.99f);

                switch (toolCard.cardPosition) {
                    case 0:
                        
                        
                        toolCard.image.sprite = toolCard.initSprite;
                        break;

                    case 1:

                        
                        toolCard.image.sprite = obscuredSprites[0];
                        toolCard.image.DOComplete();
                        toolCard.image.color = colors[0];
                        break;

                    case 2:

                        
                        toolCard.image.sprite = obscuredSprites[1];
                        toolCard.image.DOComplete();
                        toolCard.image.color = colors[0];

                        break;

                    case 3:


                        toolCard.image.sprite = obscuredSprites[2];
                        toolCard.image.DOComplete();
                        toolCard.image.color = colors[0];

                        break;
                }
            }
        }

        private IEnumerator SetLayer(KillToolCard toolCard, float delay) {
            yield return new WaitForSeconds(delay);

            // Reordering is delayed by the given time, so the card changes layer partway through
            // its move.
            toolCard.transform.SetSiblingIndex(SiblingIndexForPosition(toolCard.cardPosition));
        }

        private int SiblingIndexForPosition(int positionIn) {
            // Slot 0 gets sibling index 3 and slot 3 gets 0. Because later UI siblings draw on
            // top, the front slot covers the others.
            return 3 - positionIn;
        }
    }
}
