// Stand-in for Yarn Spinner 1.x: parses plain .yarn source (nodes, lines, options, set/if/jump, commands, expressions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Yarn
{
    /// <summary>
    /// Turns .yarn source into per-node statement trees for the dialogue runner. ParseProgram
    /// splits the text into header and body blocks at --- and === lines, stores each node's trimmed
    /// body under its node string ID, and hands the body to NodeParser. NodeParser drops blank and
    /// // lines, counts a tab as four spaces of indent, and builds blocks recursively: options nest
    /// by deeper indentation, and if, elseif and else clauses end at their terminator commands.
    /// Line, option and labelled-link texts go into the shared strings dictionary under their
    /// #line: tag or a generated line:node-n ID, counted per node. Inline {…} parts and conditions
    /// become closures from ExpressionParser, a precedence parser whose closures read variables and
    /// call functions on the Dialogue only when evaluated.
    /// </summary>
    internal delegate Value Expr(Dialogue d);

    internal abstract class Stmt { }
    internal sealed class LineStmt : Stmt { public string id; public Template text; }
    internal sealed class ShortcutOption { public string id; public Template text; public Expr condition; public List<Stmt> body; }
    internal sealed class OptionGroupStmt : Stmt { public List<ShortcutOption> options = new List<ShortcutOption>(); }
    internal sealed class LinkStmt : Stmt { public string id; public Template text; public string destination; } // text null: jump
    internal sealed class SetStmt : Stmt { public string variable; public string op; public Expr value; }
    internal sealed class IfStmt : Stmt { public List<(Expr cond, List<Stmt> body)> clauses = new List<(Expr, List<Stmt>)>(); public List<Stmt> elseBody; }
    internal sealed class JumpStmt : Stmt { public Template destination; }
    internal sealed class StopStmt : Stmt { }
    internal sealed class CommandStmt : Stmt { public Template text; }

    internal sealed class YarnNode
    {
        public string name;
        public string tags = "";
        public string rawText;
        public List<Stmt> body;
    }

    /// <summary>Text with inline {expressions}.</summary>
    internal sealed class Template
    {
        readonly List<object> _parts = new List<object>(); // string or Expr
        public bool isStatic => _parts.All(p => p is string);
        public string source;

        public Template(string text, Func<string, Expr> compile)
        {
            source = text;
            var sb = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                int close = text[i] == '{' ? text.IndexOf('}', i + 1) : -1;
                if (close > i)
                {
                    if (sb.Length > 0) { _parts.Add(sb.ToString()); sb.Clear(); }
                    _parts.Add(compile(text.Substring(i + 1, close - i - 1)));
                    i = close + 1;
                }
                else sb.Append(text[i++]);
            }
            if (sb.Length > 0) _parts.Add(sb.ToString());
        }

        public string Evaluate(Dialogue d, List<string> substitutions = null)
        {
            if (isStatic) return source;
            var sb = new StringBuilder();
            foreach (var p in _parts)
            {
                if (p is string s) { sb.Append(s); continue; }
                string v = ((Expr)p)(d).AsString;
                substitutions?.Add(v);
                sb.Append(v);
            }
            return sb.ToString();
        }
    }

    internal static class YarnParser
    {
        struct Raw { public int indent; public string text; public int number; }

        static readonly Regex TagsAtEnd = new Regex(@"(?:(?:^|\s+)#[^\s#]\S*)+\s*$", RegexOptions.CultureInvariant);
        static readonly Regex LineTag = new Regex(@"#line:(\S+)", RegexOptions.CultureInvariant);
        static readonly Regex CommandRx = new Regex(@"<<(.*?)>>", RegexOptions.CultureInvariant);
        static readonly Regex LinkRx = new Regex(@"\[\[(.*?)\]\]", RegexOptions.CultureInvariant);

        /// <summary>Parses a whole .yarn file into nodes; every line and option text gets a string-table entry.</summary>
        public static List<YarnNode> ParseProgram(string source, string programName, IDictionary<string, string> strings)
        {
            var nodes = new List<YarnNode>();
            var lines = (source ?? "").Replace("\uFEFF", "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            int i = 0;
            while (i < lines.Length)
            {
                // headers
                var headers = new Dictionary<string, string>();
                while (i < lines.Length && lines[i].Trim() != "---")
                {
                    var h = lines[i].Trim();
                    int colon = h.IndexOf(':');
                    if (colon > 0) headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
                    i++;
                }
                if (i >= lines.Length) break;
                i++; // ---
                int bodyStart = i;
                while (i < lines.Length && lines[i].Trim() != "===") i++;
                var body = lines.Skip(bodyStart).Take(i - bodyStart).ToList();
                i++; // ===

                if (!headers.TryGetValue("title", out var title) || title == "")
                {
                    UnityEngine.Debug.LogError($"Yarn: a node in '{programName}' has no title; skipped.");
                    continue;
                }
                var node = new YarnNode { name = title, rawText = string.Join("\n", body).Trim() };
                if (headers.TryGetValue("tags", out var tags)) node.tags = tags;
                strings[Dialogue.NodeStringID(title)] = node.rawText;
                // Unlike Yarn Spinner 1.x, whose compiler throws a parse exception on bad syntax,
                // this stub logs the error and keeps the node with an empty body, so the rest of
                // the file still loads.
                try { node.body = new NodeParser(node.name, body, bodyStart + 1, strings).Parse(); }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError($"Yarn: error parsing node '{title}' in '{programName}': {e.Message}");
                    node.body = new List<Stmt>();
                }
                nodes.Add(node);
            }
            return nodes;
        }

        sealed class NodeParser
        {
            readonly string _node;
            readonly List<Raw> _lines = new List<Raw>();
            readonly IDictionary<string, string> _strings;
            int _i, _lineCount;

            public NodeParser(string node, List<string> body, int firstLineNumber, IDictionary<string, string> strings)
            {
                _node = node;
                _strings = strings;
                for (int k = 0; k < body.Count; k++)
                {
                    string t = body[k].Trim();
                    if (t == "" || t.StartsWith("//")) continue;
                    int indent = 0;
                    foreach (char c in body[k]) { if (c == ' ') indent++; else if (c == '\t') indent += 4; else break; }
                    _lines.Add(new Raw { indent = indent, text = t, number = firstLineNumber + k });
                }
            }

            public List<Stmt> Parse()
            {
                var result = new List<Stmt>();
                while (_i < _lines.Count)
                {
                    result.AddRange(ParseBlock(0, false));
                    if (_i < _lines.Count)
                    {
                        Warn(_lines[_i], "unexpected " + _lines[_i].text);
                        _i++;
                    }
                }
                return result;
            }

            void Warn(Raw r, string message) => UnityEngine.Debug.LogWarning($"Yarn: node '{_node}' line {r.number}: {message}");

            static string CommandBody(string t) => t.StartsWith("<<") && t.EndsWith(">>") ? t.Substring(2, t.Length - 4).Trim() : null;

            static bool IsIfTerminator(string t)
            {
                var c = CommandBody(t);
                if (c == null) return false;
                return c == "else" || c == "endif" || c.StartsWith("elseif ") || c.StartsWith("elseif(") || c.StartsWith("else if ");
            }

            /// <summary>Statements until a line indented less than minIndent, or (inside an if) an elseif/else/endif.</summary>
            List<Stmt> ParseBlock(int minIndent, bool insideIf)
            {
                var list = new List<Stmt>();
                while (_i < _lines.Count)
                {
                    var r = _lines[_i];
                    if (r.indent < minIndent) break;
                    if (IsIfTerminator(r.text))
                    {
                        if (insideIf) break;
                        Warn(r, "stray " + r.text);
                        _i++;
                        continue;
                    }
                    if (r.text.StartsWith("->")) { list.Add(ParseOptions(r.indent, insideIf)); continue; }

                    var cmd = CommandBody(r.text);
                    if (cmd != null && cmd.StartsWith("if") && (cmd.Length == 2 || !char.IsLetterOrDigit(cmd[2])))
                    {
                        list.Add(ParseIf(minIndent, insideIf));
                        continue;
                    }
                    _i++;
                    if (r.text.StartsWith("<<"))
                    {
                        // one or more commands on the line
                        foreach (Match m in CommandRx.Matches(r.text)) list.Add(ParseCommand(m.Groups[1].Value.Trim(), r));
                        continue;
                    }
                    string text = StripTags(r.text, out string id);
                    if (text.StartsWith("[["))
                    {
                        foreach (Match m in LinkRx.Matches(text))
                        {
                            string inner = m.Groups[1].Value;
                            int bar = inner.IndexOf('|');
                            if (bar < 0) list.Add(new LinkStmt { destination = inner.Trim() });
                            else
                            {
                                string optText = inner.Substring(0, bar).Trim();
                                list.Add(new LinkStmt { id = Register(optText, id), text = MakeTemplate(optText), destination = inner.Substring(bar + 1).Trim() });
                                id = null;
                            }
                        }
                        continue;
                    }
                    list.Add(new LineStmt { id = Register(text, id), text = MakeTemplate(text) });
                }
                return list;
            }

            Stmt ParseOptions(int indent, bool insideIf)
            {
                var group = new OptionGroupStmt();
                while (_i < _lines.Count && _lines[_i].indent == indent && _lines[_i].text.StartsWith("->"))
                {
                    var r = _lines[_i++];
                    string text = StripTags(r.text.Substring(2).Trim(), out string id);
                    Expr cond = null;
                    var m = Regex.Match(text, @"<<\s*if\s+(.*?)>>\s*$", RegexOptions.CultureInvariant);
                    if (m.Success)
                    {
                        cond = ExpressionParser.Compile(m.Groups[1].Value);
                        text = text.Substring(0, m.Index).Trim();
                    }
                    var opt = new ShortcutOption { id = Register(text, id), text = MakeTemplate(text), condition = cond };
                    opt.body = ParseBlock(indent + 1, insideIf);
                    group.options.Add(opt);
                }
                return group;
            }

            Stmt ParseIf(int minIndent, bool insideIf)
            {
                var stmt = new IfStmt();
                var first = _lines[_i++];
                Expr cond = ExpressionParser.Compile(CommandBody(first.text).Substring(2));
                bool inElse = false;
                while (true)
                {
                    var body = ParseBlock(minIndent, true);
                    if (inElse) stmt.elseBody = body; else stmt.clauses.Add((cond, body));
                    if (_i >= _lines.Count || !IsIfTerminator(_lines[_i].text))
                    {
                        Warn(first, "<<if>> without <<endif>>");
                        return stmt;
                    }
                    var c = CommandBody(_lines[_i++].text);
                    if (c == "endif") return stmt;
                    if (inElse) { Warn(first, "clause after <<else>>"); }
                    if (c == "else") inElse = true;
                    else cond = ExpressionParser.Compile(c.StartsWith("elseif") ? c.Substring(6) : c.Substring(7));
                }
            }

            Stmt ParseCommand(string c, Raw r)
            {
                if (c == "stop") return new StopStmt();
                if (c.StartsWith("set ") || c.StartsWith("set\t"))
                {
                    var m = Regex.Match(c.Substring(4), @"^\s*(\$[\w.]+)\s*(to\b|=|\+=|-=|\*=|/=|%=)\s*(.*)$", RegexOptions.CultureInvariant);
                    if (!m.Success) { Warn(r, "bad <<set>>: " + c); return new CommandStmt { text = MakeTemplate(c) }; }
                    string op = m.Groups[2].Value;
                    return new SetStmt { variable = m.Groups[1].Value, op = op == "to" ? "=" : op, value = ExpressionParser.Compile(m.Groups[3].Value) };
                }
                if (c.StartsWith("jump ")) return new JumpStmt { destination = MakeTemplate(c.Substring(5).Trim().Trim('"')) };
                return new CommandStmt { text = MakeTemplate(c) };
            }

            static string StripTags(string text, out string id)
            {
                id = null;
                var m = TagsAtEnd.Match(text);
                if (!m.Success) return text;
                var tag = LineTag.Match(m.Value);
                if (tag.Success) id = "line:" + tag.Groups[1].Value;
                return text.Substring(0, m.Index).TrimEnd();
            }

            string Register(string text, string id)
            {
                id ??= $"line:{_node}-{_lineCount}";
                _lineCount++;
                _strings[id] = text;
                return id;
            }

            static Template MakeTemplate(string text) => new Template(text, ExpressionParser.Compile);
        }
    }

    /// <summary>Compiles a Yarn expression into a function of the dialogue (variables and functions are looked up when it runs).</summary>
    internal static class ExpressionParser
    {
        enum K { Num, Str, Var, Id, Op, End }
        struct Tok { public K k; public string s; }

        public static Expr Compile(string source)
        {
            var p = new P(Tokenize(source ?? ""), source);
            var e = p.Or();
            if (p.Peek.k != K.End) throw new FormatException($"unexpected '{p.Peek.s}' in expression '{source}'");
            return e;
        }

        static List<Tok> Tokenize(string s)
        {
            var list = new List<Tok>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    int st = i;
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    list.Add(new Tok { k = K.Num, s = s.Substring(st, i - st) });
                }
                else if (c == '"' || c == '\'')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (i < s.Length && s[i] != c)
                    {
                        if (s[i] == '\\' && i + 1 < s.Length) i++;
                        sb.Append(s[i++]);
                    }
                    i++;
                    list.Add(new Tok { k = K.Str, s = sb.ToString() });
                }
                else if (c == '$' || char.IsLetter(c) || c == '_')
                {
                    int st = i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.')) i++;
                    list.Add(new Tok { k = c == '$' ? K.Var : K.Id, s = s.Substring(st, i - st) });
                }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                    if (two == "==" || two == "!=" || two == "<=" || two == ">=" || two == "&&" || two == "||") { list.Add(new Tok { k = K.Op, s = two }); i += 2; }
                    else { list.Add(new Tok { k = K.Op, s = c.ToString() }); i++; }
                }
            }
            list.Add(new Tok { k = K.End, s = "end" });
            return list;
        }

        sealed class P
        {
            readonly List<Tok> _t;
            readonly string _src;
            int _i;
            public P(List<Tok> t, string src) { _t = t; _src = src; }
            public Tok Peek => _t[_i];

            bool Accept(params string[] ops)
            {
                var t = _t[_i];
                if ((t.k == K.Op || t.k == K.Id) && ops.Contains(t.s)) { _i++; return true; }
                return false;
            }

            string AcceptOne(params string[] ops) => (_t[_i].k == K.Op || _t[_i].k == K.Id) && ops.Contains(_t[_i].s) ? _t[_i++].s : null;

            public Expr Or()
            {
                var l = Xor();
                while (Accept("or", "||")) { var a = l; var b = Xor(); l = d => new Value(a(d).AsBool || b(d).AsBool); }
                return l;
            }

            Expr Xor()
            {
                var l = And();
                while (Accept("xor", "^")) { var a = l; var b = And(); l = d => new Value(a(d).AsBool ^ b(d).AsBool); }
                return l;
            }

            Expr And()
            {
                var l = Equality();
                while (Accept("and", "&&")) { var a = l; var b = Equality(); l = d => new Value(a(d).AsBool && b(d).AsBool); }
                return l;
            }

            Expr Equality()
            {
                var l = Compare();
                string op;
                while ((op = AcceptOne("==", "!=", "is", "eq", "neq")) != null)
                {
                    var a = l; var b = Compare();
                    bool neg = op == "!=" || op == "neq";
                    l = d => new Value(Value.Same(a(d), b(d)) != neg);
                }
                return l;
            }

            Expr Compare()
            {
                var l = Additive();
                string op;
                while ((op = AcceptOne("<", ">", "<=", ">=", "lt", "gt", "lte", "gte")) != null)
                {
                    var a = l; var b = Additive();
                    string o = op;
                    l = d =>
                    {
                        Value x = a(d), y = b(d);
                        int c = x.type == Value.Type.String && y.type == Value.Type.String
                            ? string.CompareOrdinal(x.AsString, y.AsString)
                            : x.AsNumber.CompareTo(y.AsNumber);
                        switch (o)
                        {
                            case "<": case "lt": return new Value(c < 0);
                            case ">": case "gt": return new Value(c > 0);
                            case "<=": case "lte": return new Value(c <= 0);
                            default: return new Value(c >= 0);
                        }
                    };
                }
                return l;
            }

            Expr Additive()
            {
                var l = Multiplicative();
                string op;
                while ((op = AcceptOne("+", "-")) != null)
                {
                    var a = l; var b = Multiplicative();
                    if (op == "+") l = d => Plus(a(d), b(d));
                    else l = d => new Value(a(d).AsNumber - b(d).AsNumber);
                }
                return l;
            }

            Expr Multiplicative()
            {
                var l = Unary();
                string op;
                while ((op = AcceptOne("*", "/", "%")) != null)
                {
                    var a = l; var b = Unary();
                    string o = op;
                    l = d => new Value(o == "*" ? a(d).AsNumber * b(d).AsNumber : o == "/" ? a(d).AsNumber / b(d).AsNumber : a(d).AsNumber % b(d).AsNumber);
                }
                return l;
            }

            Expr Unary()
            {
                if (Accept("not", "!")) { var a = Unary(); return d => new Value(!a(d).AsBool); }
                if (Accept("-")) { var a = Unary(); return d => new Value(-a(d).AsNumber); }
                return Primary();
            }

            Expr Primary()
            {
                var t = _t[_i++];
                switch (t.k)
                {
                    case K.Num:
                        var n = new Value(float.Parse(t.s, CultureInfo.InvariantCulture));
                        return d => n;
                    case K.Str:
                        var s = new Value(t.s);
                        return d => s;
                    case K.Var:
                        string name = t.s;
                        return d => d.GetVariable(name);
                    case K.Id:
                        if (t.s == "true") return d => new Value(true);
                        if (t.s == "false") return d => new Value(false);
                        if (t.s == "null") return d => Value.NULL;
                        if (Accept("("))
                        {
                            var args = new List<Expr>();
                            if (!Accept(")"))
                            {
                                do args.Add(Or()); while (Accept(","));
                                if (!Accept(")")) throw new FormatException($"missing ')' in '{_src}'");
                            }
                            string fn = t.s;
                            return d => d.CallFunction(fn, args.Select(x => x(d)).ToArray());
                        }
                        var bare = new Value(t.s); // a bare word reads as its text
                        return d => bare;
                    case K.Op when t.s == "(":
                        var e = Or();
                        if (!Accept(")")) throw new FormatException($"missing ')' in '{_src}'");
                        return e;
                }
                throw new FormatException($"unexpected '{t.s}' in expression '{_src}'");
            }
        }

        internal static Value Plus(Value a, Value b)
            => a.type == Value.Type.String || b.type == Value.Type.String
                ? new Value(a.AsString + b.AsString)
                : new Value(a.AsNumber + b.AsNumber);
    }
}
