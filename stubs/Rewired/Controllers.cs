// Stand-in for Rewired: the controllers (a keyboard read from UnityEngine.Input, a host-driven gamepad), their maps of elements to actions, and the layout manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }
    public enum ControllerElementType { Axis = 0, Button = 1 }
    public enum Pole { Positive = 0, Negative = 1 }
    public enum AxisRange { Full = 0, Positive = 1, Negative = 2 }
    public enum AxisType { None = 0, Normal = 1, Split = 2 }

    public class ControllerElementIdentifier
    {
        public int id { get; }
        public string name { get; }
        public ControllerElementType elementType { get; }

        public ControllerElementIdentifier(int id, string name, ControllerElementType elementType)
        {
            this.id = id; this.name = name; this.elementType = elementType;
        }
    }

    public abstract class Controller
    {
        internal double lastTimeActive;
        internal List<ControllerElementIdentifier> elements = new List<ControllerElementIdentifier>();

        public int id { get; internal set; }
        public string name { get; internal set; }
        public string hardwareName { get; internal set; }
        public ControllerType type { get; internal set; }
        public Guid hardwareTypeGuid { get; internal set; }
        public bool enabled { get; set; } = true;
        public IList<ControllerElementIdentifier> ElementIdentifiers => elements.AsReadOnly();

        /// <summary>Unscaled time (s) of this controller's last input; 0 if it never had any.</summary>
        public double GetLastTimeActive() => lastTimeActive;

        /// <summary>The element's value this frame: buttons 0 or 1, axes -1..1.</summary>
        internal abstract float GetElementValue(int elementIdentifierId);
        internal abstract bool AnyElementActive();

        public override string ToString() => name;
    }

    /// <summary>The keyboard: every UnityEngine.KeyCode key is a button element whose id is the KeyCode's value.</summary>
    public sealed class Keyboard : Controller
    {
        internal Keyboard()
        {
            type = ControllerType.Keyboard;
            name = hardwareName = "Keyboard";
            hardwareTypeGuid = Guid.Empty;
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Distinct())
                if (k != KeyCode.None && k < KeyCode.Mouse0)
                    elements.Add(new ControllerElementIdentifier((int)k, KeyName(k), ControllerElementType.Button));
        }

        /// <summary>"UpArrow" is "Up Arrow", "Alpha1" is "1", "Keypad4" is "Keypad 4".</summary>
        internal static string KeyName(KeyCode k)
        {
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((int)(k - KeyCode.Alpha0)).ToString();
            return Regex.Replace(k.ToString(), "(?<=[a-z])(?=[A-Z0-9])", " ");
        }

        internal override float GetElementValue(int elementIdentifierId) => Input.GetKey((KeyCode)elementIdentifierId) ? 1f : 0f;
        internal override bool AnyElementActive() => Input.HeldKeys.Any(k => k != KeyCode.None && k < KeyCode.Mouse0);
    }

    /// <summary>A gamepad whose elements the host sets (see ReInput.Simulate).</summary>
    public sealed class Joystick : Controller
    {
        internal readonly Dictionary<int, float> values = new Dictionary<int, float>();
        internal readonly Data.Mapping.HardwareJoystickMap hardware;

        internal Joystick(Data.Mapping.HardwareJoystickMap hardware)
        {
            this.hardware = hardware;
            type = ControllerType.Joystick;
            name = hardwareName = hardware.controllerName;
            hardwareTypeGuid = hardware.hardwareGuid;
            elements.AddRange(hardware.elementIdentifiers);
        }

        internal override float GetElementValue(int elementIdentifierId) => values.TryGetValue(elementIdentifierId, out var v) ? v : 0f;
        internal override bool AnyElementActive() => values.Values.Any(v => v != 0f);
    }

    /// <summary>No mouse is attached to the player here; the type exists for the game's type checks.</summary>
    public sealed class Mouse : Controller
    {
        internal Mouse() { type = ControllerType.Mouse; name = hardwareName = "Mouse"; }
        internal override float GetElementValue(int elementIdentifierId) => 0f;
        internal override bool AnyElementActive() => false;
    }

    /// <summary>No custom controller exists here; the type exists for the game's type checks.</summary>
    public sealed class CustomController : Controller
    {
        internal CustomController() { type = ControllerType.Custom; }
        internal override float GetElementValue(int elementIdentifierId) => 0f;
        internal override bool AnyElementActive() => false;
    }

    /// <summary>One binding of a controller element to an action.</summary>
    public class ActionElementMap
    {
        public int id { get; internal set; }
        public int actionId { get; internal set; }
        public ControllerElementType elementType { get; internal set; }
        public int elementIdentifierId { get; internal set; }
        public string elementIdentifierName { get; internal set; }
        /// <summary>The direction this element drives an axis action (a button or a half axis).</summary>
        public Pole axisContribution { get; internal set; }
        /// <summary>The part of an axis element that is bound: all of it or one half.</summary>
        public AxisRange axisRange { get; internal set; }
        public KeyCode keyCode { get; internal set; }
        public ControllerMap controllerMap { get; internal set; }

        public AxisType axisType => elementType == ControllerElementType.Button ? AxisType.None
            : axisRange == AxisRange.Full ? AxisType.Normal : AxisType.Split;

        /// <summary>What this binding gives its action this frame (-1..1).</summary>
        internal float Evaluate()
        {
            float e = controllerMap.controller.GetElementValue(elementIdentifierId);
            float sign = axisContribution == Pole.Positive ? 1f : -1f;
            if (elementType == ControllerElementType.Button) return e != 0f ? sign : 0f;
            switch (axisRange)
            {
                case AxisRange.Positive: return Math.Max(e, 0f) * sign;
                case AxisRange.Negative: return Math.Max(-e, 0f) * sign;
                default: return e * sign;
            }
        }
    }

    /// <summary>A player's bindings for one controller, in one category and layout.</summary>
    public class ControllerMap
    {
        internal readonly List<ActionElementMap> maps = new List<ActionElementMap>();
        internal Controller controller;

        public int id { get; internal set; }
        public int categoryId { get; internal set; }
        public int layoutId { get; internal set; }
        public bool enabled { get; set; } = true;
        public ControllerType controllerType => controller.type;
        public int controllerId => controller.id;

        /// <summary>The binding with this ActionElementMap id, or null.</summary>
        public ActionElementMap GetElementMap(int actionElementMapId) => maps.FirstOrDefault(m => m.id == actionElementMapId);

        /// <summary>The bindings as XML, for a user data store to keep.</summary>
        public string ToXmlString()
        {
            var root = new System.Xml.Linq.XElement("ControllerMap",
                new System.Xml.Linq.XAttribute("categoryId", categoryId), new System.Xml.Linq.XAttribute("layoutId", layoutId));
            foreach (var m in maps)
                root.Add(new System.Xml.Linq.XElement("ActionElementMap",
                    new System.Xml.Linq.XAttribute("actionId", m.actionId), new System.Xml.Linq.XAttribute("elementType", m.elementType),
                    new System.Xml.Linq.XAttribute("elementIdentifierId", m.elementIdentifierId),
                    new System.Xml.Linq.XAttribute("elementIdentifierName", m.elementIdentifierName ?? ""),
                    new System.Xml.Linq.XAttribute("axisContribution", m.axisContribution), new System.Xml.Linq.XAttribute("axisRange", m.axisRange),
                    new System.Xml.Linq.XAttribute("keyCode", m.keyCode)));
            return root.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        /// <summary>Replaces the bindings with those of ToXmlString's output; false if it can't be read.</summary>
        internal bool ReadXml(string xml)
        {
            System.Xml.Linq.XElement root;
            try { root = System.Xml.Linq.XElement.Parse(xml); }
            catch (System.Xml.XmlException) { return false; }
            maps.Clear();
            foreach (var e in root.Elements("ActionElementMap"))
                maps.Add(new ActionElementMap
                {
                    id = ReInput.Core.NextActionElementMapId(),
                    actionId = (int)e.Attribute("actionId"),
                    elementType = Enum.Parse<ControllerElementType>((string)e.Attribute("elementType")),
                    elementIdentifierId = (int)e.Attribute("elementIdentifierId"),
                    elementIdentifierName = (string)e.Attribute("elementIdentifierName"),
                    axisContribution = Enum.Parse<Pole>((string)e.Attribute("axisContribution")),
                    axisRange = Enum.Parse<AxisRange>((string)e.Attribute("axisRange")),
                    keyCode = Enum.Parse<KeyCode>((string)e.Attribute("keyCode")),
                    controllerMap = this,
                });
            return true;
        }
    }

    /// <summary>
    /// Chooses which layout of each controller type's maps is in use: Apply enables the maps whose layout a rule names
    /// and disables the other maps of that controller type.
    /// </summary>
    public class ControllerMapLayoutManager
    {
        readonly Player _player;
        internal ControllerMapLayoutManager(Player player) { _player = player; }

        public List<RuleSet> ruleSets { get; } = new List<RuleSet>();

        public void Apply()
        {
            foreach (var set in ruleSets)
            {
                if (set == null || !set.enabled) continue;
                foreach (var rule in set.rules)
                    foreach (var map in _player.mapList.Where(m => m.controllerType == rule.controllerType))
                        map.enabled = map.layoutId == rule.layoutId;
            }
        }

        public class RuleSet
        {
            public bool enabled = true;
            public List<Rule> rules = new List<Rule>();
        }

        public class Rule
        {
            public ControllerType controllerType;
            public int layoutId;
        }
    }
}

namespace Rewired.Data.Mapping
{
    /// <summary>The definition of a joystick model: its name, hardware GUID and elements.</summary>
    public class HardwareJoystickMap
    {
        public string controllerName;
        public Guid hardwareGuid;
        public ControllerElementIdentifier[] elementIdentifiers;

        /// <summary>The stand-in's one gamepad (not a Rewired asset): the host ships ControllerSO glyphs for this GUID and these element ids.</summary>
        public static readonly HardwareJoystickMap StandInGamepad = new HardwareJoystickMap
        {
            controllerName = "Gamepad",
            hardwareGuid = new Guid("a7f3c0de-5e1f-4b1a-9d2e-3c4b5a6d7e8f"),
            elementIdentifiers = new[]
            {
                Axis(0, "Left Stick X"), Axis(1, "Left Stick Y"), Axis(2, "Right Stick X"), Axis(3, "Right Stick Y"),
                Axis(4, "Left Trigger"), Axis(5, "Right Trigger"),
                Button(6, "A"), Button(7, "B"), Button(8, "X"), Button(9, "Y"),
                Button(10, "Left Shoulder"), Button(11, "Right Shoulder"), Button(12, "Back"), Button(13, "Start"),
                Button(14, "Left Stick Button"), Button(15, "Right Stick Button"),
                Button(16, "D-Pad Up"), Button(17, "D-Pad Right"), Button(18, "D-Pad Down"), Button(19, "D-Pad Left"),
            }
        };

        /// <summary>A Switch Pro Controller (not a Rewired asset): the stand-in gamepad's elements under Nintendo's labels (the bottom face button is B, the right one A).</summary>
        public static readonly HardwareJoystickMap SwitchProController = new HardwareJoystickMap
        {
            controllerName = "Switch Pro Controller",
            hardwareGuid = new Guid("7bf3154b-9db8-4d52-950f-cd0eed8a5819"),
            elementIdentifiers = StandInGamepad.elementIdentifiers.Select(e => new ControllerElementIdentifier(e.id,
                e.id switch { 4 => "ZL", 5 => "ZR", 6 => "B", 7 => "A", 8 => "Y", 9 => "X", 10 => "L", 11 => "R", 12 => "-", 13 => "+", _ => e.name },
                e.elementType)).ToArray(),
        };

        /// <summary>The hardware the host can plug in (ReInput.Simulate.ConnectJoystick).</summary>
        public static readonly HardwareJoystickMap[] Known = { StandInGamepad, SwitchProController };

        static ControllerElementIdentifier Axis(int id, string name) => new ControllerElementIdentifier(id, name, ControllerElementType.Axis);
        static ControllerElementIdentifier Button(int id, string name) => new ControllerElementIdentifier(id, name, ControllerElementType.Button);
    }
}
