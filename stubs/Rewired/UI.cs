// Stand-in for Rewired: the UI input module (move/submit/cancel from player 0's UI actions to the selected object) and the control mapper screen (its fields show the bindings; a submitted field takes the next element pressed).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    /// <summary>
    /// Sends a move event to the selected object when the UI stick passes 0.5, repeats it after repeatDelay and then
    /// inputActionsPerSecond times a second while held (unscaled time), and submit/cancel on their button's first frame.
    /// </summary>
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        const float MoveDeadZone = 0.5f;

        public string horizontalAxis = "HorizontalLUI";
        public string verticalAxis = "VerticalLUI";
        public string submitButton = "AUI";
        public string cancelButton = "BUI";
        public float inputActionsPerSecond = 10f;
        public float repeatDelay = 0.5f;

        MoveDirection _lastDir = MoveDirection.None;
        float _nextMoveTime;

        public override void Process()
        {
            var es = eventSystem ? eventSystem : EventSystem.current;
            if (!es || !es.sendNavigationEvents) return;
            var player = ReInput.players.GetPlayer(0);
            if (!SendMove(es, player)) SendSubmitAndCancel(es, player);
        }

        bool SendMove(EventSystem es, Player player)
        {
            var v = new Vector2(player.GetAxisRaw(horizontalAxis), player.GetAxisRaw(verticalAxis));
            var dir = v.magnitude < MoveDeadZone ? MoveDirection.None
                : Math.Abs(v.x) > Math.Abs(v.y) ? (v.x > 0 ? MoveDirection.Right : MoveDirection.Left)
                : (v.y > 0 ? MoveDirection.Up : MoveDirection.Down);
            float now = Time.unscaledTime;
            if (dir == MoveDirection.None) { _lastDir = MoveDirection.None; return false; }
            if (dir == _lastDir && now < _nextMoveTime - 1e-4f) return false;
            _nextMoveTime = now + (dir == _lastDir ? 1f / inputActionsPerSecond : repeatDelay);
            _lastDir = dir;
            var data = new AxisEventData(es) { moveVector = v, moveDir = dir };
            ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.moveHandler);
            return data.used;
        }

        void SendSubmitAndCancel(EventSystem es, Player player)
        {
            var selected = es.currentSelectedGameObject;
            if (selected == null) return;
            var data = new BaseEventData(es);
            if (player.GetButtonDown(submitButton)) ExecuteEvents.Execute(selected, data, ExecuteEvents.submitHandler);
            if (player.GetButtonDown(cancelButton)) ExecuteEvents.Execute(selected, data, ExecuteEvents.cancelHandler);
        }
    }
}

namespace Rewired.UI.ControlMapper
{
    /// <summary>
    /// The controls screen: its input fields (InputFieldInfo children, the game's field prefab) show player 0's bindings
    /// while open; submitting a field polls its controller, and the first element pressed after all are released becomes
    /// that binding. Closing with save saves through ReInput.userDataStore.
    /// </summary>
    public class ControlMapper : MonoBehaviour
    {
        const float PressThreshold = 0.5f;

        InputFieldInfo _polling;
        bool _released;

        public bool isOpen { get; private set; }

        /// <summary>Raised each time the screen closes.</summary>
        public event Action onScreenClosed;

        void Awake()
        {
            foreach (var field in GetComponentsInChildren<InputFieldInfo>(true))
            {
                var button = field.GetComponent<UnityEngine.UI.Button>();
                if (button) button.onClick.AddListener(() => BeginPolling(field));
            }
        }

        public void Open()
        {
            isOpen = true;
            foreach (var field in GetComponentsInChildren<InputFieldInfo>(true)) field.Refresh();
        }

        public void Close(bool save)
        {
            if (!isOpen) return;
            _polling = null;
            if (save && ReInput.userDataStore) ReInput.userDataStore.Save();
            isOpen = false;
            onScreenClosed?.Invoke();
        }

        void BeginPolling(InputFieldInfo field)
        {
            if (!isOpen || field.Binding() == null) return;
            _polling = field;
            _released = false;
        }

        void Update()
        {
            if (_polling == null) return;
            var aem = _polling.Binding();
            var controller = aem?.controllerMap.controller;
            if (controller == null) { _polling = null; return; }
            var active = controller.elements.FirstOrDefault(e => Math.Abs(controller.GetElementValue(e.id)) > PressThreshold);
            if (!_released) { _released = active == null; return; }
            if (active == null) return;

            aem.elementIdentifierId = active.id;
            aem.elementIdentifierName = active.name;
            aem.elementType = active.elementType;
            aem.keyCode = controller.type == ControllerType.Keyboard ? (KeyCode)active.id : KeyCode.None;
            if (active.elementType == ControllerElementType.Axis)
                aem.axisRange = controller.GetElementValue(active.id) > 0 ? AxisRange.Positive : AxisRange.Negative;
            Debug.Log($"ControlMapper: {ReInput.Core.ActionName(aem.actionId)} bound to {active.name} on {controller.name}");
            _polling = null;
        }
    }

    /// <summary>One input field of the controls screen: the action (and half of an axis) on a controller, and the binding it shows.</summary>
    public class InputFieldInfo : MonoBehaviour
    {
        public int actionId;
        public AxisRange axisRange = AxisRange.Positive;
        public int actionElementMapId { get; set; } = -1;
        public ControllerType controllerType { get; set; }
        public int controllerId { get; set; }

        /// <summary>The player's binding of the action on the controller this field shows (in the enabled maps), or null.</summary>
        internal ActionElementMap Binding()
        {
            var player = ReInput.Core.player0;
            var controller = player.controllerList.FirstOrDefault(c => c.type == controllerType);
            var pole = axisRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
            return controller == null ? null : player.mapList.Where(m => m.controller == controller && m.enabled)
                .SelectMany(m => m.maps).FirstOrDefault(a => a.actionId == actionId && a.axisContribution == pole);
        }

        internal void Refresh()
        {
            var aem = Binding();
            actionElementMapId = aem?.id ?? -1;
            controllerId = aem?.controllerMap.controllerId ?? 0;
        }
    }
}
