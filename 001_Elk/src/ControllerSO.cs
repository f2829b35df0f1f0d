/*
 * Asset describing one controller: its type, its hardware GUID (for joysticks) and the glyphs for
 * its elements, looked up by element id.
 */
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "ControllerSO", menuName = "ScriptableObjects/Controller")]
public class ControllerSO : ScriptableObject
{
    public string controllerName;
    public Rewired.ControllerType type;

    [ShowIf("type", Rewired.ControllerType.Joystick)]
    public string guid;

    public Glyph[] glyphs;

    //csv
    public TextAsset elementIdentifierCsv;
    
    public Glyph GetGlyph(int elementId)
    {
        // First throws InvalidOperationException when no glyph has this id.
        return glyphs.First(glyph => glyph.elementId == elementId);
    }
}

[System.Serializable]
public class Glyph
{
    public string elementName;
    public int elementId; 
    [PreviewField] public Sprite sprite;
    [PreviewField] public Sprite spriteSmall;
    [PreviewField] public Sprite spriteDisabled;
    [PreviewField] public Sprite spriteHighlight;

    /// <summary>
    /// Not saved with the asset. ControlsManager fills it at runtime with the map the glyph was
    /// found for.
    /// </summary>
    [System.NonSerialized] public Rewired.ActionElementMap actionElementMap;

}
