/*
 * Tracks which kind of controller the player last used, tells the UI through OnControlTypeChange,
 * and turns action ids into Glyph data for on-screen prompts. Rewired's last-active-controller
 * callback drives HandleControllerChange, which records the controller, swaps player 0's layout
 * rule set and raises the event. Listeners then call GetGlyph, which picks the most recently used
 * controller of that type and its element map. LockManager updates drive the cursor and the UI
 * input module. The static instance is set in Awake.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;
using System;
using System.Runtime.InteropServices;
using Rewired.Data.Mapping;
using UnityEngine.Video;

public class ControlsManager : MonoBehaviour
{
    public static ControlsManager instance;

    /// <summary>
    /// Raised with the new controller type. It is not raised for mouse or custom controllers.
    /// </summary>
    public static event Action<ControllerType> OnControlTypeChange;

    /// <summary>
    /// Mouse and custom controllers never set this. It holds the enum default until the first
    /// controller change.
    /// </summary>
    public ControllerType currentControlType { get; private set; }
    public Controller lastActiveController { get; private set; }

    /// <summary>
    /// Exactly one of these two rule sets is installed on player 0's layout manager at a time,
    /// chosen by the controller's hardware GUID.
    /// </summary>
    [SerializeField] ControllerMapLayoutManager.RuleSet layoutManager_joysticks_switch;
    [SerializeField] ControllerMapLayoutManager.RuleSet layoutManager_joysticks_default;

    //public
    public ControllerSO[] controllers;
    public Sprite keyboardKey;
    public Sprite keyboardKeyDisabled;
    public Sprite keyboardKeySmall;
    public Sprite keyboardKeyHighlight;

    //cache
    BaseInputModule _inputModule;

    void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        LockManager.OnUpdateLocks += HandleUpdateLocks;
    }

    private void OnDisable()
    {
        LockManager.OnUpdateLocks -= HandleUpdateLocks;
    }

    /// <summary>
    /// The mouse lock wins: with MouseDisabled the cursor is hidden and locked; otherwise it is
    /// shown and free only while DialogueOpen is held. The input module is fetched lazily because
    /// EventSystem.current can be null when this runs.
    /// </summary>
    private void HandleUpdateLocks()
    {
        //Mouse Control
        if (LockManager.CheckLock(LockManager.LockType.MouseDisabled))
        {
            //disable mouse
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            if(LockManager.CheckLock(LockManager.LockType.DialogueOpen) == false)
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }
            
        }

        //cache input module
        if (!_inputModule)
            if (EventSystem.current != null)
                _inputModule = EventSystem.current.currentInputModule;

        //Input Module Control
        if (_inputModule)
        {
            // InputModulOn is checked first, so it wins when both locks are held. With neither
            // lock, the module is left enabled.
            if (LockManager.CheckLock(LockManager.LockType.InputModulOn))
            {
                _inputModule.enabled = true;
                return;
            }

            if (LockManager.CheckLock(LockManager.LockType.InputModulOff))
            {
                _inputModule.enabled = false;
                return;
            }

            _inputModule.enabled = true;
        }
    }

    void Start()
    {
        //Subscribe LastActiveController changed
        ReInput.controllers.AddLastActiveControllerChangedDelegate(HandleControllerChange);

        //Init Controller
        _inputModule = EventSystem.current.currentInputModule;
    }

    void OnDestroy()
    {
        ReInput.controllers.RemoveLastActiveControllerChangedDelegate(HandleControllerChange);
    }

    /// <summary>
    /// Called by Rewired whenever a different controller becomes the last active one.
    /// </summary>
    void HandleControllerChange(Controller newController)
    {
        //save controller
        lastActiveController = newController;

        //ignor if controller is mouse or custom controller
        if (newController is Mouse || newController is CustomController)
            return;

        // A mouse or custom controller is still stored as lastActiveController above, but leaves
        // currentControlType and the event untouched.
        currentControlType = newController.type;

        //set layout manager - change elements when playing on a switch
        var layoutManager = ReInput.players.GetPlayer(0).controllers.maps.layoutManager;
        // Rule sets are cleared before the add, so only one set is ever active. Any GUID outside
        // the list gets the default set. Apply re-maps player 0's controllers under the chosen
        // set.
        if (IsSwitchControllerGuid(newController.hardwareTypeGuid))
        {
            layoutManager.ruleSets.Clear();
            layoutManager.ruleSets.Add(layoutManager_joysticks_switch);
            layoutManager.Apply();
        }
        else
        {
            layoutManager.ruleSets.Clear();
            layoutManager.ruleSets.Add(layoutManager_joysticks_default);
            layoutManager.Apply();
        }

        // Raised after the layout is applied, so listeners read glyphs from the new maps.
        OnControlTypeChange?.Invoke(newController.type);
    }

    void HandleLayoutChanged(ActionElementMapsRebuildEventArgs args)
    {
        OnControlTypeChange?.Invoke(lastActiveController.type);
    }

    void Update()
    {
    }

    /// <summary>
    /// Compares against five fixed hardware type GUIDs; any other GUID returns false.
    /// </summary>
    bool IsSwitchControllerGuid(Guid hardwareTypeGuid)
    {
        if (hardwareTypeGuid == new Guid("3eb01142-da0e-4a86-8ae8-a15c2b1f2a04")) // JoyCon Left
            return true;

        if (hardwareTypeGuid == new Guid("605dc720-1b38-473d-a459-67d5857aa6ea")) // JoyCon Right
            return true;

        if (hardwareTypeGuid == new Guid("521b808c-0248-4526-bc10-f1d16ee76bf1")) // JoyCon Left + Right
            return true;

        if (hardwareTypeGuid == new Guid("7bf3154b-9db8-4d52-950f-cd0eed8a5819")) // Switch Pro Controller
            return true;

        if (hardwareTypeGuid == new Guid("1fbdd13b-0795-4173-8a95-a2a75de9d204")) // Switch Pro Controller
            return true;

        return false;
    }

    /// <summary>
    /// Picks, among player 0's controllers of currentControlType, the one with the latest
    /// GetLastTimeActive. With none, the time falls back to Double.MaxValue, the search yields
    /// null, and the fallback takes the first joystick (in joystick mode with one attached) or else
    /// the keyboard. An axis map for the action is taken first regardless of pole; pole is only
    /// used when there is no axis map. Returns null when the action has no map on that controller,
    /// or for a joystick whose GUID no ControllerSO lists.
    /// </summary>
    public Glyph GetGlyph(int actionId, Pole pole = Pole.Positive)
    {
        //Players
        Player player = ReInput.players.GetPlayer(0);

        //filter by current control type
        IEnumerable<Controller> controllers = player.controllers.Controllers.Where(x => x.type == currentControlType);

        //find last active
        double lastActiveTime = controllers.Count() > 0 ? controllers.Max(x => x.GetLastTimeActive()) : Double.MaxValue;

        //select controller by last time active
        Controller controller = controllers.FirstOrDefault(x => x.GetLastTimeActive() == lastActiveTime);

        //no valid controller found
        if (controller == null)
        {
            //if joystick and joystick is connected return first joystick
            if (currentControlType == ControllerType.Joystick && player.controllers.joystickCount > 0)
                controller = player.controllers.Joysticks[0];
            else //return keyboard
                controller = player.controllers.Keyboard;
        }
        
        //check if action has corresponding axis map
        ActionElementMap aem = player.controllers.maps.GetFirstAxisMapWithAction(controller, actionId, true);

        //if action has no axis then search all maps
        if (aem == null)
        {
            // Example: an action is bound to one key with Positive contribution and another with
            // Negative. Pole Negative returns the second key's map, and a pole matching neither
            // gives null.
            List<ActionElementMap> allMaps = new List<ActionElementMap>();
            int count = player.controllers.maps.GetElementMapsWithAction(controller, actionId, true, allMaps);
            for (int i = 0; i < count; i++)
            {
                //skip if map does not match pole
                if(allMaps[i].axisContribution == pole)
                {
                    aem = allMaps[i];
                    break;
                }
            }
        }

        //action is not mapped on this controller
        if (aem == null)
            return null;

        //try to find matching glyph by controller
        if (controller.type == ControllerType.Joystick)
        {
            // Joysticks are matched by hardware GUID. Any type other than Joystick or Keyboard
            // falls through to null.
            return GetJoystickGlyph(((Joystick)controller).hardwareTypeGuid.ToString(), aem);
        }

        if (controller.type == ControllerType.Keyboard)
        {
            return GetKeyboardGlyph(aem);
        }

        //return null if no valid controller was found
        return null;
    }

    /// <summary>
    /// Guid.ToString gives the lowercase hyphenated form, so ControllerSO.guid must be stored in
    /// exactly that form to match by string equality. Only the first matching asset is used.
    /// </summary>
    public Glyph GetJoystickGlyph(string controllerGuid, ActionElementMap aem)
	{
        //check every ControllerSO for matching guid, and add sprite of action is exisiting
        for (var i = 0; i < controllers.Length; i++)
        {
            //leave loop if matching guid is found
            if (controllers[i].guid == controllerGuid)
            {
                Glyph glyph = controllers[i].GetGlyph(aem.elementIdentifierId);
                // The map is written onto the Glyph stored in the asset, so every holder of that
                // glyph sees the map from the latest lookup. If the asset lacks the element id,
                // GetGlyph throws instead of returning null.
                glyph.actionElementMap = aem;
                return glyph;
            }
        }

        //return null if controller guid could not be matched
        return null;
    }

    /// <summary>
    /// Builds a fresh Glyph on each call from the shared keycap sprites. elementName carries the
    /// key's name for the label text.
    /// </summary>
    public Glyph GetKeyboardGlyph(ActionElementMap aem)
	{
        return
            new Glyph()
            {
                elementId = aem.elementIdentifierId,
                elementName = aem.elementIdentifierName,
                sprite = keyboardKey,
                spriteDisabled = keyboardKeyDisabled,
                spriteSmall = keyboardKeySmall,
                spriteHighlight = keyboardKeyHighlight,
                actionElementMap = aem
            };
    }

    /// <summary>
    /// Searches every player's maps, skipping null entries, and returns the first element map with
    /// this id, or null if there is none.
    /// </summary>
    public ActionElementMap GetActionElementMap(int id)
    {
        var players = ReInput.players.AllPlayers;
        for (int i = 0; i < players.Count; i++)
        {
            var maps = players[i].controllers.maps.GetAllMaps();
            foreach(var map in maps)
            {
                if (map != null)
                {
                    var aem = map.GetElementMap(id);
                    if (aem != null)
                        return aem;
                }
            }
        }

        return null;
    }

    void OpenSwitchControllerApplet()
    {
        Debug.Log("Cannot open controller applet in editor.");
    }

}
