/*
 * Moves the parts of one selectable tool between three poses with DOTween. Select sends each part
 * to its toolTarget and fades the overlay in. Kill sends the parts to toolTarget2 and records
 * doesKill in the dialogue variable $didKillKlumben. Retract returns them to toolOrigin and fades
 * the overlay out. The target arrays are read by the same index as tool, so each needs at least as
 * many entries.
 */
using DG.Tweening;
using MiniGames.Karaoke;
using UnityEngine;
using UnityEngine.U2D;

namespace MiniGames.Kill
{
    public class KillTool : MonoBehaviour
    {
        public string type;
        public bool banned;
        public Transform[] tool, toolTarget, toolTarget2, toolOrigin;
        public SpriteRenderer fade;
        public bool doesKill = true;

        public void Select(float selectTime)
        {
            
            for (int i = 0; i < tool.Length; i++) {
                // DOKill stops any earlier move or turn on this part, so the new pose does not
                // compete with a tween still running.
                tool[i].DOKill();
                tool[i].DOMove(toolTarget[i].position, selectTime);
                tool[i].DORotate(toolTarget[i].rotation.eulerAngles, selectTime);
           
                if(fade) {
                    fade.DOKill();
                    fade.DOFade(1f, selectTime);
                }
                    
            }

        }
        
        public void Kill(float selectTime)
        {
            
            for (int i = 0; i < tool.Length; i++) {
                tool[i].DOKill();

                tool[i].DOMove(toolTarget2[i].position, selectTime);
                tool[i].DORotate(toolTarget2[i].rotation.eulerAngles, selectTime);

            }
            
            DialogueElk.instance.dialogueRunner.variableStorage.SetValue("$didKillKlumben", doesKill);

        }
        
        public void Retract(float retractTime)
        {

            for (int i = 0; i < tool.Length; i++) {

                tool[i].DOKill();
                tool[i].DOMove(toolOrigin[i].position, retractTime);
                tool[i].DORotate(toolOrigin[i].rotation.eulerAngles, retractTime);


                if(fade) {
                    fade.DOKill();
                    fade.DOFade(0f, retractTime);
                }
            }
        }


    }
}
