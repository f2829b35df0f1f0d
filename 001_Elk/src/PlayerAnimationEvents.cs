/*
 * Forwards simple calls with string or vector arguments to the character's face, arms, turn and
 * audio. Puke and StopPuking change several face parts at once, and Punch reaches another
 * character found by name.
 */
using UnityEngine;
using Yarn.Unity;

public class PlayerAnimationEvents : MonoBehaviour {
    public FootSystem footSystem;
    public Face face;
    public ArmAnimation armAnimationL;
    public ArmAnimation armAnimationR;
    public NpcCharacter character;

    public void AudioEvent(string eventName) {
        Audio.Event(eventName);
    }

    public void SetExpression(string expressionName) {
        face.SetExpression(expressionName);
    }

    public void CloseEyes() {
        face.CloseEyes();
    }

    public void OpenEyes() {
        face.OpenEyes();
    }

    public void LookDirection(Vector2 direction) {
        face.LookDirection(direction);
    }

    public void LetGoL() {
        armAnimationL.LetGo();
    }

    public void LetGoR() {
        armAnimationR.LetGo();
    }

    public void Turn(string dir) {
        character.Turn(dir);
    }

    public void PukeSound() {
        Audio.Event("walking_home_retching");
    }

    public void Puke() {
        face.CloseEyes();
        face.OpenMouth();
        face.Puke();
    }

    public void StopPuking() {
        face.OpenEyes();
        face.CloseMouth();
    }

    public void OpenMouth() {
        face.OpenMouth();
    }

    public void CloseMouth() {
        face.CloseMouth();
    }

    /// <summary>
    /// The name must resolve through GetNpcCharacter to a character, whose ReceivePunchR trigger is
    /// then set.
    /// </summary>
    public void Punch(string characterName) {
        NpcCharacter.GetNpcCharacter(characterName).SetAnimationTrigger("ReceivePunchR");
    }
}
