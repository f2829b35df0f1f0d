// Stand-in for Rewired: ReInput (players, controllers, last-active-controller event), the default maps, the per-frame update and the host's entries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rewired.Data.Mapping;
using UnityEngine;

namespace Rewired
{
    public delegate void ActiveControllerChangedDelegate(Controller controller);

    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static Data.UserDataStore userDataStore => Core.userDataStore ? Core.userDataStore : null;

        /// <summary>
        /// Host entry, not Rewired's API: registers the actions named by the public const int fields of a type such as
        /// RewiredConsts.Action (name = field name, id = value, [ActionIdFieldInfo] for category and friendly name),
        /// and rebuilds the default keyboard and gamepad maps for them.
        /// </summary>
        public static void RegisterActionsFrom(Type actionConstsType)
        {
            foreach (var f in actionConstsType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (!f.IsLiteral || f.FieldType != typeof(int)) continue;
                var info = f.GetCustomAttribute<Dev.ActionIdFieldInfoAttribute>();
                int id = (int)f.GetRawConstantValue();
                Core.actions.RemoveAll(a => a.id == id || a.name == f.Name);
                Core.actions.Add(new Core.ActionInfo
                {
                    id = id, name = f.Name,
                    descriptiveName = info?.friendlyName ?? f.Name, categoryName = info?.categoryName ?? "Default"
                });
            }
            Core.RebuildMaps();
        }

        /// <summary>
        /// Host entry, not Rewired's API: drives the gamepad. An action is pressed through the gamepad element bound to it
        /// (so every action on that element responds, as on a real pad), and the gamepad becomes the last active controller.
        /// The keyboard is driven through UnityEngine.Input.HoldKey.
        /// </summary>
        public static class Simulate
        {
            /// <summary>
            /// Unplugs the gamepad and plugs in another of the known hardware (HardwareJoystickMap.Known, by a word of its
            /// name) with its own maps; its next input makes it the last active controller. False if no hardware matches.
            /// </summary>
            public static bool ConnectJoystick(string name)
            {
                var hardware = HardwareJoystickMap.Known.FirstOrDefault(h => h.controllerName.IndexOf(name ?? "-", StringComparison.OrdinalIgnoreCase) >= 0);
                if (hardware == null) return false;
                if (hardware.hardwareGuid != Core.joystick.hardwareTypeGuid) Core.Connect(new Joystick(hardware));
                return true;
            }

            /// <summary>Presses the action's button (an axis action: +1) for the next <paramref name="frames"/> frames.</summary>
            public static bool Press(string actionName, int frames = 1) => Hold(actionName, 1f, frames);

            /// <summary>Holds the action at the value (a button: pressed; an axis: -1..1) for the next frames; false if unknown.</summary>
            public static bool Hold(string actionName, float value, int frames)
            {
                var a = Core.FindAction(actionName);
                var map = Core.player0.mapList.FirstOrDefault(m => m.controller == Core.joystick && m.enabled);
                var aems = a == null || map == null ? new List<ActionElementMap>() : map.maps.Where(m => m.actionId == a.id).ToList();
                if (aems.Count == 0 || frames <= 0) return false;
                bool negative = value < 0f;
                float mag = Math.Abs(value);
                var aem = aems.FirstOrDefault(m => m.elementType == ControllerElementType.Axis && m.axisRange == AxisRange.Full)
                          ?? aems.FirstOrDefault(m => (m.axisContribution == Pole.Negative) == negative)
                          ?? aems[0];
                float element;
                if (aem.elementType == ControllerElementType.Button) element = 1f;
                else if (aem.axisRange == AxisRange.Full) element = aem.axisContribution == Pole.Positive ? value : -value;
                else element = aem.axisRange == AxisRange.Positive ? mag : -mag;
                Core.padHolds[aem.elementIdentifierId] = (element, frames);
                return true;
            }
        }

        public class PlayerHelper
        {
            public Player GetPlayer(int playerId) => Core.allPlayers.FirstOrDefault(p => p.id == playerId);
            /// <summary>Every player, the system player included.</summary>
            public IList<Player> AllPlayers => Core.allPlayers.AsReadOnly();
        }

        public class ControllerHelper
        {
            public IList<Joystick> Joysticks => new List<Joystick> { Core.joystick }.AsReadOnly();

            /// <summary>The delegate is called each time another controller becomes the last active one.</summary>
            public void AddLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback)
            {
                if (callback != null) Core.listeners.Add(callback);
            }

            public void RemoveLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback)
            {
                Core.listeners.Remove(callback);
            }
        }

        /// <summary>The stand-in's state: actions, controllers, players, default maps; updated at the start of each frame.</summary>
        internal static class Core
        {
            internal class ActionInfo { public int id; public string name, descriptiveName, categoryName; }

            internal static readonly List<ActionInfo> actions = new List<ActionInfo>();
            internal static readonly Keyboard keyboard = new Keyboard();
            internal static Joystick joystick = new Joystick(HardwareJoystickMap.StandInGamepad);
            internal static readonly Player player0 = new Player(0, "Player0");
            internal static readonly Player system = new Player(9999999, "System");
            internal static readonly List<Player> allPlayers = new List<Player> { system, player0 };
            internal static readonly List<ActiveControllerChangedDelegate> listeners = new List<ActiveControllerChangedDelegate>();
            internal static readonly Dictionary<int, (float value, int frames)> padHolds = new Dictionary<int, (float, int)>();
            static readonly HashSet<string> warned = new HashSet<string>();
            static readonly HashSet<Controller> wasActive = new HashSet<Controller>();
            internal static Controller lastActive;
            internal static Data.UserDataStore userDataStore;
            static int nextMapId = 1, nextAemId = 1;
            internal static int NextActionElementMapId() => nextAemId++;

            // Default gamepad map: action, element id (see HardwareJoystickMap.StandInGamepad), direction, part of the axis.
            static readonly (string action, int element, Pole pole, AxisRange range)[] padDefaults =
            {
                ("HorizontalL", 0, Pole.Positive, AxisRange.Full), ("VerticalL", 1, Pole.Positive, AxisRange.Full),
                ("HorizontalLUI", 0, Pole.Positive, AxisRange.Full), ("HorizontalLUI", 17, Pole.Positive, AxisRange.Full), ("HorizontalLUI", 19, Pole.Negative, AxisRange.Full),
                ("VerticalLUI", 1, Pole.Positive, AxisRange.Full), ("VerticalLUI", 16, Pole.Positive, AxisRange.Full), ("VerticalLUI", 18, Pole.Negative, AxisRange.Full),
                ("HorizontalR", 2, Pole.Positive, AxisRange.Full), ("VerticalR", 3, Pole.Positive, AxisRange.Full),
                ("TL", 4, Pole.Positive, AxisRange.Positive), ("TR", 5, Pole.Positive, AxisRange.Positive),
                ("BL", 10, Pole.Positive, AxisRange.Full), ("BR", 11, Pole.Positive, AxisRange.Full),
                ("Fire1", 6, Pole.Positive, AxisRange.Full), ("Fire2", 7, Pole.Positive, AxisRange.Full),
                ("Fire3", 8, Pole.Positive, AxisRange.Full), ("Fire4", 9, Pole.Positive, AxisRange.Full),
                ("A", 6, Pole.Positive, AxisRange.Full), ("AUI", 6, Pole.Positive, AxisRange.Full),
                ("B", 7, Pole.Positive, AxisRange.Full), ("BUI", 7, Pole.Positive, AxisRange.Full),
                ("Y", 9, Pole.Positive, AxisRange.Full), ("Start", 13, Pole.Positive, AxisRange.Full),
                ("HorizontalD", 17, Pole.Positive, AxisRange.Full), ("HorizontalD", 19, Pole.Negative, AxisRange.Full),
                ("VerticalD", 16, Pole.Positive, AxisRange.Full), ("VerticalD", 18, Pole.Negative, AxisRange.Full),
            };

            // Default keyboard map: arrows/WASD move (and navigate the UI), Space/Return confirm, Backspace cancels, Escape is Start.
            static readonly (string action, KeyCode key, Pole pole)[] keyDefaults =
            {
                ("HorizontalL", KeyCode.RightArrow, Pole.Positive), ("HorizontalL", KeyCode.LeftArrow, Pole.Negative),
                ("HorizontalL", KeyCode.D, Pole.Positive), ("HorizontalL", KeyCode.A, Pole.Negative),
                ("VerticalL", KeyCode.UpArrow, Pole.Positive), ("VerticalL", KeyCode.DownArrow, Pole.Negative),
                ("VerticalL", KeyCode.W, Pole.Positive), ("VerticalL", KeyCode.S, Pole.Negative),
                ("HorizontalLUI", KeyCode.RightArrow, Pole.Positive), ("HorizontalLUI", KeyCode.LeftArrow, Pole.Negative),
                ("VerticalLUI", KeyCode.UpArrow, Pole.Positive), ("VerticalLUI", KeyCode.DownArrow, Pole.Negative),
                ("HorizontalR", KeyCode.Keypad6, Pole.Positive), ("HorizontalR", KeyCode.Keypad4, Pole.Negative),
                ("VerticalR", KeyCode.Keypad8, Pole.Positive), ("VerticalR", KeyCode.Keypad2, Pole.Negative),
                ("A", KeyCode.Space, Pole.Positive), ("A", KeyCode.Return, Pole.Positive),
                ("AUI", KeyCode.Space, Pole.Positive), ("AUI", KeyCode.Return, Pole.Positive),
                ("Fire1", KeyCode.Space, Pole.Positive), ("Fire1", KeyCode.Return, Pole.Positive),
                ("B", KeyCode.Backspace, Pole.Positive), ("BUI", KeyCode.Backspace, Pole.Positive),
                ("Start", KeyCode.Escape, Pole.Positive), ("Y", KeyCode.Tab, Pole.Positive),
                ("Fire2", KeyCode.X, Pole.Positive), ("Fire3", KeyCode.Z, Pole.Positive), ("Fire4", KeyCode.C, Pole.Positive),
                ("BL", KeyCode.Q, Pole.Positive), ("BR", KeyCode.E, Pole.Positive),
                ("TL", KeyCode.PageUp, Pole.Positive), ("TR", KeyCode.PageDown, Pole.Positive),
            };

            static Core()
            {
                player0.controllerList.Add(keyboard);
                player0.controllerList.Add(joystick);
                Engine.onEarlyUpdate += Update;
                Engine.onReset += Reset;
                RebuildMaps();
            }

            internal static string ActionName(int id) => actions.FirstOrDefault(a => a.id == id)?.name;

            internal static ActionInfo FindAction(string name)
            {
                var a = actions.FirstOrDefault(x => x.name == name);
                if (a == null && name != null && warned.Add(name))
                    Debug.LogError($"Rewired: no action named \"{name}\" exists.");
                return a;
            }

            /// <summary>Player 0's keyboard and gamepad maps from the defaults; an action the defaults leave off the pad gets a button of its own.</summary>
            internal static void RebuildMaps()
            {
                nextMapId = 1; nextAemId = 1;
                player0.mapList.Clear();
                foreach (var p in allPlayers)
                {
                    p.states.Clear();
                    foreach (var a in actions) p.states[a.id] = new Player.ActionState();
                }

                var keys = NewMap(keyboard);
                foreach (var d in keyDefaults)
                {
                    var a = actions.FirstOrDefault(x => x.name == d.action);
                    if (a == null) continue;
                    Add(keys, a.id, (int)d.key, Keyboard.KeyName(d.key), ControllerElementType.Button, d.pole, AxisRange.Full).keyCode = d.key;
                }

                BuildPadMaps();
            }

            /// <summary>
            /// The gamepad's maps: layout 0 (default) on, and layout 2 (the game's joystick layout "Switch": the confirm
            /// and cancel buttons swap places, as on Nintendo pads) off until a layout rule set names it.
            /// </summary>
            static void BuildPadMaps()
            {
                joystick.elements = joystick.hardware.elementIdentifiers.ToList();
                foreach (int layout in new[] { 0, 2 })
                {
                    var pad = NewMap(joystick);
                    pad.layoutId = layout;
                    pad.enabled = layout == 0;
                    bool swap = layout == 2;
                    foreach (var d in padDefaults)
                    {
                        var a = actions.FirstOrDefault(x => x.name == d.action);
                        if (a == null) continue;
                        int id = swap && d.element == 6 ? 7 : swap && d.element == 7 ? 6 : d.element;
                        var e = joystick.elements.First(x => x.id == id);
                        Add(pad, a.id, e.id, e.name, e.elementType, d.pole, d.range);
                    }
                    int extra = 100;
                    foreach (var a in actions.Where(a => pad.maps.All(m => m.actionId != a.id)).OrderBy(a => a.id))
                    {
                        var e = joystick.elements.FirstOrDefault(x => x.id == extra)
                                ?? new ControllerElementIdentifier(extra, "Button " + extra, ControllerElementType.Button);
                        extra++;
                        if (!joystick.elements.Contains(e)) joystick.elements.Add(e);
                        Add(pad, a.id, e.id, e.name, e.elementType, Pole.Positive, AxisRange.Full);
                    }
                }
            }

            /// <summary>Replaces the player's gamepad (and its maps) with another one.</summary>
            internal static void Connect(Joystick next)
            {
                player0.mapList.RemoveAll(m => m.controller == joystick);
                player0.controllerList[player0.controllerList.IndexOf(joystick)] = next;
                wasActive.Remove(joystick);
                padHolds.Clear();
                joystick = next;
                BuildPadMaps();
            }

            static ControllerMap NewMap(Controller c)
            {
                var map = new ControllerMap { id = nextMapId++, controller = c, categoryId = 0, layoutId = 0 };
                player0.mapList.Add(map);
                return map;
            }

            static ActionElementMap Add(ControllerMap map, int actionId, int elementId, string elementName,
                ControllerElementType type, Pole pole, AxisRange range)
            {
                var aem = new ActionElementMap
                {
                    id = nextAemId++, actionId = actionId, elementIdentifierId = elementId, elementIdentifierName = elementName,
                    elementType = type, axisContribution = pole, axisRange = range, controllerMap = map
                };
                map.maps.Add(aem);
                return aem;
            }

            /// <summary>Start of each frame (after UnityEngine.Input): gamepad elements, players' actions, last active controller.</summary>
            static void Update()
            {
                joystick.values.Clear();
                foreach (var k in padHolds.Keys.ToList())
                {
                    var h = padHolds[k];
                    joystick.values[k] = h.value;
                    if (h.frames <= 1) padHolds.Remove(k);
                    else padHolds[k] = (h.value, h.frames - 1);
                }

                double now = Time.realtimeSinceStartupAsDouble;
                var active = new List<Controller>();
                foreach (var c in new Controller[] { joystick, keyboard })
                    if (c.enabled && c.AnyElementActive()) { c.lastTimeActive = now; active.Add(c); }

                foreach (var p in allPlayers) p.UpdateActions(Time.unscaledDeltaTime);

                // A controller whose input starts this frame becomes the last active one.
                var next = lastActive;
                var fresh = active.Where(c => !wasActive.Contains(c)).ToList();
                if (fresh.Count > 0) next = fresh.FirstOrDefault(c => c != lastActive) ?? fresh[0];
                else if (active.Count > 0 && !active.Contains(lastActive)) next = active[0];
                wasActive.Clear();
                wasActive.UnionWith(active);

                if (next != lastActive)
                {
                    lastActive = next;
                    foreach (var l in listeners.ToArray())
                    {
                        try { l(next); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                }
            }

            static void Reset()
            {
                padHolds.Clear();
                joystick.values.Clear();
                keyboard.lastTimeActive = joystick.lastTimeActive = 0;
                wasActive.Clear();
                lastActive = null;
                listeners.Clear();
                warned.Clear();
                userDataStore = null;
                if (joystick.hardware != HardwareJoystickMap.StandInGamepad) Connect(new Joystick(HardwareJoystickMap.StandInGamepad));
                RebuildMaps();
            }
        }
    }
}
