// Stand-in for Rewired: a player's action states (buttons and axes by action id and name) and its controllers and maps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Keeps one state per action id for the player. UpdateActions runs once per frame and sets
    /// each value to the binding with the largest magnitude across enabled maps on enabled
    /// controllers. It also keeps the previous value for edge tests. A value driven by a button
    /// moves the axis toward it at a fixed 3 per second, dropping to zero first when the direction
    /// reverses. Button queries compare the value and the previous value against a fixed 0.5
    /// threshold, and lookups by name go through the shared action registry.
    /// </summary>
    public class Player
    {
        /// <summary>Above this an axis counts as a pressed button (Rewired's default button dead zone).</summary>
        const float ButtonDeadZone = 0.5f;
        /// <summary>Digital axis simulation: GetAxis moves toward a button-driven value at this rate per second.</summary>
        const float DigitalAxisSpeed = 3f;

        internal class ActionState
        {
            public float value, prev, axis;
            public bool digital;
        }

        internal readonly Dictionary<int, ActionState> states = new Dictionary<int, ActionState>();
        internal readonly List<Controller> controllerList = new List<Controller>();
        internal readonly List<ControllerMap> mapList = new List<ControllerMap>();

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper(this);
        }

        /// <summary>Each frame: an action's value is its strongest binding on the player's enabled controllers and maps.</summary>
        internal void UpdateActions(float dt)
        {
            foreach (var kv in states)
            {
                var s = kv.Value;
                float v = 0f;
                bool digital = false;
                foreach (var map in mapList)
                {
                    if (!map.enabled || !map.controller.enabled) continue;
                    foreach (var aem in map.maps)
                    {
                        if (aem.actionId != kv.Key) continue;
                        float c = aem.Evaluate();
                        if (Math.Abs(c) > Math.Abs(v)) { v = c; digital = aem.elementType == ControllerElementType.Button; }
                    }
                }
                s.prev = s.value;
                s.value = v;
                if (digital || (v == 0f && s.digital && s.axis != 0f))
                {
                    if (v * s.axis < 0f) s.axis = 0f; // snap on reversal
                    s.axis = Mathf.MoveTowards(s.axis, v, DigitalAxisSpeed * dt);
                    s.digital = true;
                }
                else
                {
                    s.axis = v;
                    s.digital = false;
                }
            }
        }

        ActionState State(int actionId) => states.TryGetValue(actionId, out var s) ? s : null;
        ActionState State(string actionName)
        {
            var a = ReInput.Core.FindAction(actionName);
            return a == null ? null : State(a.id);
        }

        static bool Held(ActionState s) => s != null && s.value > ButtonDeadZone;
        static bool Down(ActionState s) => s != null && s.value > ButtonDeadZone && !(s.prev > ButtonDeadZone);
        static bool Up(ActionState s) => s != null && !(s.value > ButtonDeadZone) && s.prev > ButtonDeadZone;
        static bool NegDown(ActionState s) => s != null && s.value < -ButtonDeadZone && !(s.prev < -ButtonDeadZone);

        public bool GetButton(string actionName) => Held(State(actionName));
        public bool GetButtonDown(string actionName) => Down(State(actionName));
        public bool GetButtonUp(string actionName) => Up(State(actionName));
        public bool GetNegativeButtonDown(string actionName) => NegDown(State(actionName));
        public bool GetAnyButton() => states.Values.Any(Held);
        public bool GetAnyButtonDown() => states.Values.Any(Down);

        public float GetAxis(string actionName) => State(actionName)?.axis ?? 0f;
        public float GetAxisRaw(string actionName) => State(actionName)?.value ?? 0f;

        public override string ToString() => name;

        public class ControllerHelper
        {
            readonly Player _player;
            internal ControllerHelper(Player player) { _player = player; maps = new MapHelper(player); }

            public MapHelper maps { get; }
            public IEnumerable<Controller> Controllers => _player.controllerList;
            public Keyboard Keyboard => _player.controllerList.OfType<Keyboard>().FirstOrDefault();
            public IList<Joystick> Joysticks => _player.controllerList.OfType<Joystick>().ToList().AsReadOnly();
            public int joystickCount => _player.controllerList.OfType<Joystick>().Count();

            public Controller GetController(ControllerType controllerType, int controllerId)
                => _player.controllerList.FirstOrDefault(c => c.type == controllerType && c.id == controllerId);

            public class MapHelper
            {
                readonly Player _player;
                internal MapHelper(Player player) { _player = player; layoutManager = new ControllerMapLayoutManager(player); }

                public ControllerMapLayoutManager layoutManager { get; }

                public IEnumerable<ControllerMap> GetAllMaps() => _player.mapList;

                /// <summary>Loads saved bindings (ControllerMap.ToXmlString) into the matching map of the controller.</summary>
                public void AddMapFromXml(ControllerType controllerType, int controllerId, string xmlString)
                {
                    var root = System.Xml.Linq.XElement.Parse(xmlString);
                    int category = (int)root.Attribute("categoryId"), layout = (int)root.Attribute("layoutId");
                    var map = _player.mapList.FirstOrDefault(m => m.controllerType == controllerType && m.controllerId == controllerId
                        && m.categoryId == category && m.layoutId == layout);
                    map?.ReadXml(xmlString);
                }

                IEnumerable<ActionElementMap> WithAction(Controller controller, int actionId, bool skipDisabledMaps)
                    => _player.mapList.Where(m => m.controller == controller && (!skipDisabledMaps || m.enabled))
                        .SelectMany(m => m.maps).Where(a => a.actionId == actionId);

                /// <summary>The first binding of the action to an axis element of the controller, or null.</summary>
                public ActionElementMap GetFirstAxisMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
                    => WithAction(controller, actionId, skipDisabledMaps).FirstOrDefault(a => a.elementType == ControllerElementType.Axis);

                /// <summary>Clears the list, fills it with the action's bindings on the controller and returns their count.</summary>
                public int GetElementMapsWithAction(Controller controller, int actionId, bool skipDisabledMaps, List<ActionElementMap> results)
                {
                    results.Clear();
                    results.AddRange(WithAction(controller, actionId, skipDisabledMaps));
                    return results.Count;
                }
            }
        }
    }
}
