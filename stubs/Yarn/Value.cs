// Stand-in for Yarn Spinner 1.x: the value, line, option set and command types the dialogue passes around.
using System;
using System.Globalization;

namespace Yarn
{
    /// <summary>A Yarn value: a number, string, bool or null, with Yarn 1's conversions between them.</summary>
    public class Value
    {
        public enum Type { Number, String, Bool, Variable, Null }

        public static readonly Value NULL = new Value();

        public Type type { get; }
        readonly float _number;
        readonly string _string;
        readonly bool _bool;

        Value() { type = Type.Null; }

        /// <summary>From a Value (copied), string, bool, any number, or null.</summary>
        public Value(object value)
        {
            switch (value)
            {
                case null: type = Type.Null; break;
                case Value v: type = v.type; _number = v._number; _string = v._string; _bool = v._bool; break;
                case string s: type = Type.String; _string = s; break;
                case bool b: type = Type.Bool; _bool = b; break;
                case float or double or decimal or int or uint or long or ulong or short or ushort or byte or sbyte:
                    type = Type.Number; _number = Convert.ToSingle(value, CultureInfo.InvariantCulture); break;
                default:
                    throw new ArgumentException($"Attempted to create a Value using a {value.GetType().Name}; Values can only be numbers, strings, bools or null.");
            }
        }

        public float AsNumber
        {
            get
            {
                switch (type)
                {
                    case Type.Number: return _number;
                    case Type.String: return float.TryParse(_string, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0f;
                    case Type.Bool: return _bool ? 1f : 0f;
                    default: return 0f;
                }
            }
        }

        public bool AsBool
        {
            get
            {
                switch (type)
                {
                    case Type.Number: return !float.IsNaN(_number) && _number != 0f;
                    case Type.String: return !string.IsNullOrEmpty(_string);
                    case Type.Bool: return _bool;
                    default: return false;
                }
            }
        }

        public string AsString
        {
            get
            {
                switch (type)
                {
                    case Type.Number: return float.IsNaN(_number) ? "NaN" : _number.ToString(CultureInfo.InvariantCulture);
                    case Type.String: return _string;
                    case Type.Bool: return _bool ? "True" : "False";
                    default: return "null";
                }
            }
        }

        public override string ToString() => AsString;

        /// <summary>Yarn 1 equality: compared as this value's type (null equals null, 0, false and "").</summary>
        internal static bool Same(Value a, Value b)
        {
            switch (a.type)
            {
                case Type.Number: return a.AsNumber == b.AsNumber;
                case Type.String: return a.AsString == b.AsString;
                case Type.Bool: return a.AsBool == b.AsBool;
                default: return b.type == Type.Null || !b.AsBool;
            }
        }
    }

    /// <summary>A line of dialogue: its string-table ID and its text (filled by the runner, read and rewritten by the UI).</summary>
    public struct Line
    {
        public string ID;
        public string Text;
        public string[] Substitutions;
    }

    /// <summary>The options shown together; the handler is called back with the chosen option's ID (its index).</summary>
    public struct OptionSet
    {
        public struct Option
        {
            public Line Line;
            public int ID;
            public string DestinationNode;
        }

        public Option[] Options;
    }

    /// <summary>The text of a &lt;&lt;command&gt;&gt;, without the angle brackets.</summary>
    public struct Command
    {
        public string Text;
        public Command(string text) { Text = text; }
    }

    /// <summary>A function that scripts can call in expressions (e.g. visited("Node")).</summary>
    public delegate object ReturningFunction(Value[] parameters);
}
