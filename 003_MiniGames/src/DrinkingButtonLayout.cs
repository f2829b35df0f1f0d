/*
 * Lays out the child button prompt sprites for the current control type: keyboard gets 0.8 scale
 * with a row of three and one above, joystick gets full scale with a diamond of four. Sprites are
 * collected once in Awake, the layout is applied in Start, and it is reapplied whenever
 * ControlsManager reports a change until this object is destroyed.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;

public class DrinkingButtonLayout : MonoBehaviour
{
    private ControlDependentSprite[] _controlDependentSprites;

    private void Awake()
    {
        // Children are gathered once, so prompts added under this object later are not
        // repositioned.
        _controlDependentSprites = GetComponentsInChildren<ControlDependentSprite>();
    }

    private void Start()
    {
        // The direct UpdateControlType call sets the starting layout without waiting for the first
        // change event.
        ControlsManager.OnControlTypeChange += HandleNewControlType;
        UpdateControlType();
    }

    private void OnDestroy()
    {
        // Removing the handler keeps the static event from calling into a destroyed object.
        ControlsManager.OnControlTypeChange -= HandleNewControlType;
    }

    private void HandleNewControlType(ControllerType newControlType)
    {
        UpdateControlType();
    }

    private void UpdateControlType()
    {
        ControllerType currentControlType = ControlsManager.instance.currentControlType;
        // Control types other than Keyboard and Joystick leave scale and positions unchanged, and
        // sprites whose action is not Fire1–Fire4 are untouched in both cases.
        switch (currentControlType)
        {
            case ControllerType.Keyboard:
                transform.localScale = Vector3.one * 0.8f;

                foreach (ControlDependentSprite controlDependentSprite in _controlDependentSprites)
                {
                    switch (controlDependentSprite.action)
                    {
                        case RewiredConsts.Action.Fire1:
                            controlDependentSprite.transform.localPosition = new Vector2(0, -50);
                            break;
                        case RewiredConsts.Action.Fire2:
                            controlDependentSprite.transform.localPosition = new Vector2(100, -50);
                            break;
                        case RewiredConsts.Action.Fire3:
                            controlDependentSprite.transform.localPosition = new Vector2(-100, -50);
                            break;
                        case RewiredConsts.Action.Fire4:
                            controlDependentSprite.transform.localPosition = new Vector2(0, 50);
                            break;
                    }
                }
                break;
            case ControllerType.Joystick:
                transform.localScale = Vector3.one;

                foreach (ControlDependentSprite controlDependentSprite in _controlDependentSprites)
                {
                    switch (controlDependentSprite.action)
                    {
                        case RewiredConsts.Action.Fire1:
                            controlDependentSprite.transform.localPosition = new Vector2(0, -100);
                            break;
                        case RewiredConsts.Action.Fire2:
                            controlDependentSprite.transform.localPosition = new Vector2(100, 0);
                            break;
                        case RewiredConsts.Action.Fire3:
                            controlDependentSprite.transform.localPosition = new Vector2(-100, 0);
                            break;
                        case RewiredConsts.Action.Fire4:
                            controlDependentSprite.transform.localPosition = new Vector2(0, 100);
                            break;
                    }
                }
                break;
        }
    }
}
