// Stand-in for Rewired: the UI input module (move/submit/cancel from player 0's UI actions to the selected object) and the control mapper screen (open/close, no rebinding UI).
using System;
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
    /// <summary>The controls screen: open or closed (closing with save saves through ReInput.userDataStore); no rebinding UI.</summary>
    public class ControlMapper : MonoBehaviour
    {
        public bool isOpen { get; private set; }

        /// <summary>Raised each time the screen closes.</summary>
        public event Action onScreenClosed;

        public void Open() => isOpen = true;

        public void Close(bool save)
        {
            if (!isOpen) return;
            if (save && ReInput.userDataStore) ReInput.userDataStore.Save();
            isOpen = false;
            onScreenClosed?.Invoke();
        }
    }

    /// <summary>One input field of the controls screen: the binding (ActionElementMap id) and controller it shows.</summary>
    public class InputFieldInfo : MonoBehaviour
    {
        public int actionElementMapId { get; set; } = -1;
        public ControllerType controllerType { get; set; }
        public int controllerId { get; set; }
    }
}
