/*
 * Shows the input glyph for an action as either a joypad object or a keyboard object, and keeps it
 * current as the player switches controllers. In static mode it asks ControlsManager.GetGlyph for
 * the fixed action and pole. With getInfoFromInputFieldInfo set, it instead shows whichever
 * element map the parent InputFieldInfo holds, and polls that field in Update each frame.
 * UpdateControlType resolves the glyph and the controller type. SetGlyph then picks the sprite
 * variant, toggles the two objects, sizes the image and, for keyboards, writes the key label and
 * its style. Refreshes also run on control type changes and on DialogueRunner.OnAdd.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Rewired;
using Rewired.UI.ControlMapper;
using Yarn.Unity;
using Sirenix.OdinInspector;

public class ControlDependentSprite : MonoBehaviour
{
    /// <summary>
    /// When true, the parent must carry an InputFieldInfo, because Update and UpdateControlType
    /// read it without a null check; action and pole are then ignored.
    /// </summary>
    public bool getInfoFromInputFieldInfo;

    [Header("References")]
    public GameObject joypadGlyphObject;
    public GameObject keyboardGlyphObject;

    [Header("Properties")]
    [DrawWithUnity][ActionIdProperty(typeof(RewiredConsts.Action))] public int action;
    /// <summary>
    /// Passed to GetGlyph in static mode. It only decides between bindings when the action has no
    /// axis map.
    /// </summary>
    public Pole pole;
    /// <summary>
    /// Chooses which sprite variant SetGlyph shows for each device kind.
    /// </summary>
    public GlyphType glyphTypeJoystick;
    public GlyphType glyphTypeKeyboard;
    /// <summary>
    /// Font sizes, padding and colors apply only to the keyboard label: the large pair for the
    /// normal variant, the small pair for the others.
    /// </summary>
    public float fontSizeLarge = 80f;
    public float fontSizeSmall = 40f;
    public int paddingLarge = 30;
    public int paddingSmall = 20;
    public Color textColorNormal = Color.black;
    public Color textColorDisabled = Color.grey;

    /// <summary>
    /// Set on every SetGlyph call, even when the glyph has no base sprite and nothing is shown.
    /// </summary>
    public Glyph currentGlyph { get; private set; }

    //Components
    Image _imageKeyboard;
    Image _imageJoypad;
    SpriteRenderer _spriteRendererKeyboard;
    SpriteRenderer _spriteRendererJoypad;

    RectTransform _rectTransformKeyboard;
    RectTransform _rectTransformJoypad;

    TMP_Text _textKeyboard;
    LayoutElement _layoutElementKeyboard;
    LayoutGroup _layoutGroupKeyboard;
    InputFieldInfo _inputFieldInfo;

    //AEM Info
    ActionElementMap _currentAem;
    /// <summary>
    /// Id and element id of the map last shown. Update compares them with the field to detect
    /// changes.
    /// </summary>
    int _currentAemId;
    int _aemElementId;

    void Awake()
    {
        _imageKeyboard = keyboardGlyphObject.GetComponent<Image>();
        _imageJoypad = joypadGlyphObject.GetComponent<Image>();
        _spriteRendererKeyboard = keyboardGlyphObject.GetComponent<SpriteRenderer>();
        _spriteRendererJoypad = joypadGlyphObject.GetComponent<SpriteRenderer>();
        _rectTransformKeyboard = keyboardGlyphObject.GetComponent<RectTransform>();
        _rectTransformJoypad = joypadGlyphObject.GetComponent<RectTransform>();
        // Any of these lookups may return null. SetGlyph checks the image, the renderer and the
        // text before using them, so an object may carry only some of them.
        _textKeyboard = keyboardGlyphObject.GetComponentInChildren<TMP_Text>();
        _layoutElementKeyboard = keyboardGlyphObject.GetComponent<LayoutElement>();
        _layoutGroupKeyboard = keyboardGlyphObject.GetComponent<LayoutGroup>();

        //Get Data from inputFieldInfo
        if (getInfoFromInputFieldInfo)
            _inputFieldInfo = transform.parent.GetComponent<InputFieldInfo>();
    }

    void Start()
    {
        //Subscribe to Events
        ControlsManager.OnControlTypeChange += HandleNewControlType;
        // Also re-resolved whenever DialogueRunner raises OnAdd. SetGlyph's keyboard label looks
        // up the dialogue runner's nodes.
        DialogueRunner.OnAdd += UpdateControlType;


        //initialize values
        UpdateControlType();
    }

    /// <summary>
    /// Only field mode polls here. Each branch refreshes and returns, so at most one refresh runs
    /// per frame.
    /// </summary>
    private void Update()
    {
        //skip of controlsmanager is not set
        if (ControlsManager.instance == null)
            return;

        //Check AEM ids
        if (getInfoFromInputFieldInfo)
        {
            //The infofield changed
            if (_currentAemId != _inputFieldInfo.actionElementMapId)
            {
                // _currentAemId is stored only when the map resolves, so a positive id that finds
                // no map is retried every frame.
                UpdateControlType();
                return;
            }

            //element id of aem changed (will catch the toggle from negative axis to positive axis during the input field clicked event)
            if (_currentAem != null && _currentAem.elementIdentifierId != _aemElementId)
            {
                // _aemElementId is written only here. After a new map is taken, the next frame
                // therefore refreshes once more to record its element id.
                _aemElementId = _currentAem.elementIdentifierId;
                UpdateControlType();
                return;
            }

            // Covers reselecting the same id after the field was cleared: _currentAemId still
            // holds that id, so the first check would not fire.
            if (_currentAem == null && _inputFieldInfo.actionElementMapId > 0)
            {
                UpdateControlType();
                return;
            }

            // The field was cleared (id 0 or less) while a map is still held. The refresh sets
            // _currentAem to null and hides both glyph objects.
            if (_currentAem != null && _inputFieldInfo.actionElementMapId <= 0)
            {
                UpdateControlType();
                return;
            }
        }
    }

    void OnDestroy()
    {
        ControlsManager.OnControlTypeChange -= HandleNewControlType;
        DialogueRunner.OnAdd -= UpdateControlType;
    }

    void HandleNewControlType(ControllerType newControllerType)
    {
        UpdateControlType();
    }

    //sets the sprite/gylph, based on current control type
    private void UpdateControlType()
    {
        // controllerType keeps its default when field mode finds no map; it then goes unused
        // because glyph stays null.
        Glyph glyph = null;
        ControllerType controllerType = 0;

        //Get Info from AEM
        if (getInfoFromInputFieldInfo)
        {
            //don't set if info field doesn't have a valid aem id
            if (_inputFieldInfo.actionElementMapId > 0)
            {
                //get hardware guid
                string hardwareGuid = Rewired.ReInput.players.GetPlayer(0).controllers.GetController(_inputFieldInfo.controllerType, _inputFieldInfo.controllerId).hardwareTypeGuid.ToString();

                //get aem
                ActionElementMap aem = ControlsManager.instance.GetActionElementMap(_inputFieldInfo.actionElementMapId);
                // The controller is fetched from player 0 using the field's controller type and
                // id. A null map leaves glyph null, so both objects are hidden below.
                if (aem != null)
                {
                    _currentAem = aem;
                    _currentAemId = _inputFieldInfo.actionElementMapId;
                    controllerType = _inputFieldInfo.controllerType;

                    // A mouse or any other controller type matches neither branch, so glyph stays
                    // null.
                    if (controllerType == ControllerType.Keyboard)
                    {
                        //set glyph
                        glyph = ControlsManager.instance.GetKeyboardGlyph(aem);

                        //switch gameobjects
                        joypadGlyphObject.SetActive(false);
                        keyboardGlyphObject.SetActive(true);
                    }
                    else if (controllerType == ControllerType.Joystick)
                    {
                        //set glyph
                        glyph = ControlsManager.instance.GetJoystickGlyph(hardwareGuid, aem);

                        //switch gameobjects
                        joypadGlyphObject.SetActive(true);
                        keyboardGlyphObject.SetActive(false);
                    }
                }
            }
            else
            {
                //negative value for action id (no action selected) means, the aem is null
                _currentAem = null;
            }

            // In field mode a missing glyph hides both objects, whereas static mode returns early
            // and keeps whatever was shown.
            if (glyph == null)
            {
                joypadGlyphObject.SetActive(false);
                keyboardGlyphObject.SetActive(false);
            }
        }

        //Get Info from static action id
        else
        {
            //set glyph
            Glyph controlManagerGlyph = ControlsManager.instance.GetGlyph(action, pole);

            //don't set if glyph could not be determined
            if (controlManagerGlyph == null)
                return;

            glyph = controlManagerGlyph;
            // SetGlyph treats every type except Joystick as keyboard.
            controllerType = ControlsManager.instance.currentControlType;
        }

        //Set Sprite, if glyph and controllerType were determined
        if (glyph == null)
            return;

        SetGlyph(glyph, controllerType);
    }

    /// <summary>
    /// The base sprite must exist even though a variant is chosen afterwards; a variant that is
    /// not set falls back to the base sprite.
    /// </summary>
    void SetGlyph(Glyph glyph, ControllerType controllerType)
    {
        //save current glyph
        currentGlyph = glyph;
        
        //init sprite to get width/height
        Sprite sprite = glyph.sprite;
        

        //don't set if no sprite is set
        if (!sprite)
            return;


        //Set Joystick glyph
        if (controllerType == ControllerType.Joystick)
        {
            //choose sprite
            switch (glyphTypeJoystick)
            {
                case GlyphType.normal:      sprite = glyph.sprite; break;
                case GlyphType.small:       sprite = glyph.spriteSmall; break;
                case GlyphType.disabled:    sprite = glyph.spriteDisabled; break;
                case GlyphType.highlight:   sprite = glyph.spriteHighlight; break;
            }
            if (!sprite) sprite = glyph.sprite;
            
            // Activation is set here as well, because static mode never toggles the objects in
            // UpdateControlType.
            joypadGlyphObject.SetActive(true);
            keyboardGlyphObject.SetActive(false);

            //image
            if (_imageJoypad)
            {
                _imageJoypad.sprite = sprite;
                // sizeDelta takes the sprite's pixel rect. For example, a 96x64 sprite gives a 96
                // by 64 rect.
                _rectTransformJoypad.sizeDelta = sprite.rect.size;
            }

            //sprite renderer
            if (_spriteRendererJoypad)
            {
                _spriteRendererJoypad.sprite = sprite;
            }
        }

        //Set keyboard glyph
        else
        {
            //choose sprite
            switch (glyphTypeKeyboard)
            {
                case GlyphType.normal:      sprite = glyph.sprite; break;
                case GlyphType.small:       sprite = glyph.spriteSmall; break;
                case GlyphType.disabled:    sprite = glyph.spriteDisabled; break;
                case GlyphType.highlight:   sprite = glyph.spriteHighlight; break;
            }
            if (!sprite) sprite = glyph.sprite;
            
            joypadGlyphObject.SetActive(false);
            keyboardGlyphObject.SetActive(true);

            //image
            if (_imageKeyboard)
            {
                _imageKeyboard.sprite = sprite;
                _rectTransformKeyboard.sizeDelta = sprite.rect.size;

                // This stops a parent layout from making the key narrower than its sprite.
                if (_layoutElementKeyboard)
                    _layoutElementKeyboard.minWidth = sprite.rect.size.x;
            }

            //sprite renderer
            if (_spriteRendererKeyboard)
            {
                _spriteRendererKeyboard.sprite = sprite;
            }


            //text
            if (_textKeyboard)
            {
                // The element name from the map is the fallback label.
                string text = glyph.elementName;

                //use nodename in yarn if available
                if (DialogueElk.instance.dialogueRunner.isReady)
                {
                    // For example, elementId 12 looks for the Yarn node keyboardKey12; if that
                    // node exists, its line is shown instead.
                    if (DialogueElk.instance.dialogueRunner.NodeExists("keyboardKey" + glyph.elementId.ToString()))
                    {
                        text = DialogueElk.instance.GetLineFromNodeName("keyboardKey" + glyph.elementId.ToString());
                    }
                }

                _textKeyboard.text = text;

                //set styles
                switch (glyphTypeKeyboard)
                {
                    // Padding changes only on the left and right. Normal uses the large size,
                    // disabled uses the small size in textColorDisabled, and small and highlight
                    // use the small size in textColorNormal.
                    case GlyphType.normal:

                        _layoutGroupKeyboard.padding = new RectOffset(paddingLarge, paddingLarge, 0, 0);
                        _textKeyboard.fontSize = fontSizeLarge;
                        _textKeyboard.color = textColorNormal;

                        break;

                    case GlyphType.disabled:

                        _layoutGroupKeyboard.padding = new RectOffset(paddingSmall, paddingSmall, 0, 0);
                        _textKeyboard.fontSize = fontSizeSmall;
                        _textKeyboard.color = textColorDisabled;

                        break;

                    case GlyphType.small:
                    case GlyphType.highlight:

                        _layoutGroupKeyboard.padding = new RectOffset(paddingSmall, paddingSmall, 0, 0);
                        _textKeyboard.fontSize = fontSizeSmall;
                        _textKeyboard.color = textColorNormal;

                        break;
                }
            }
        }
    }
}
