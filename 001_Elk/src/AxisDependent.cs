/*
 * Shows axisObject or nonAxisObject for the action's current glyph, depending on whether its bound
 * element is an axis. The glyph is read once in Start and again on each OnControlTypeChange, and
 * OnDestroy unsubscribes from that event.
 */
using UnityEngine;
using Rewired;
using Sirenix.OdinInspector;

public class AxisDependent : MonoBehaviour
{
    public GameObject axisObject;
    public GameObject nonAxisObject;

    [DrawWithUnity][ActionIdProperty(typeof(RewiredConsts.Action))] public int action;

    void Start()
	{
        //subscribe to events
        ControlsManager.OnControlTypeChange += HandleNewControlType;

        //initialize values
        UpdateControlType();
    }

    private void OnDestroy()
    {
        //unsubscribe from events
        ControlsManager.OnControlTypeChange -= HandleNewControlType;
    }

    void HandleNewControlType(ControllerType newControllerType)
	{
        UpdateControlType();
    }

    void UpdateControlType()
	{
        Glyph glyph = ControlsManager.instance.GetGlyph(action);

        //don't update if glyph could not be determined
        if (glyph == null)
            return;

        // Exactly one of the two objects ends up active. When no glyph is found, both keep their
        // previous state.
        axisObject.SetActive(glyph.actionElementMap.axisType != AxisType.None);
        nonAxisObject.SetActive(glyph.actionElementMap.axisType == AxisType.None);
    }
}
