/*
 * Maps controller types to sprites for one named button. GetSprite returns the first entry whose
 * type matches, and because it uses First it throws when none does.
 */
using Rewired;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "ControlUiSprite", menuName = "ScriptableObjects/ControlUiSprite")]
public class ControlUiSprite : ScriptableObject
{
    public string buttonName;
    public ControlSpecificSprite[] sprites;

    public Sprite GetSprite(ControllerType controllerType) { return sprites.First(s => s.controllerType == controllerType).sprite; }

}

[System.Serializable]
public class ControlSpecificSprite
{
    public ControllerType controllerType;
    [Sirenix.OdinInspector.PreviewField] public Sprite sprite;
    public float scale = 1f;
}
