// Stand-in for Yarn Spinner 1.x: the Dialogue, which holds the loaded nodes and string table and runs a node step by step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Yarn
{
    public class Dialogue
    {
        public enum HandlerExecutionType { PauseExecution, ContinueExecution }

        enum State { Stopped, Running, Waiting }

        sealed class Frame { public List<Stmt> body; public int pc; }
        sealed class Pending { public Line line; public List<Stmt> body; public string destination; }

        internal readonly Dictionary<string, YarnNode> nodes = new Dictionary<string, YarnNode>();
        internal readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        readonly Dictionary<string, (int count, ReturningFunction fn)> _functions = new Dictionary<string, (int, ReturningFunction)>();
        readonly Dictionary<string, int> _visits = new Dictionary<string, int>();

        // Set by the runner.
        internal Func<string, Value> getVariable;
        internal Action<string, Value> setVariable;
        internal Func<Line, Action, HandlerExecutionType> lineHandler;
        internal Action<OptionSet, Action<int>> optionsHandler;
        internal Func<Command, Action, HandlerExecutionType> commandHandler;
        internal Action<string> nodeStartHandler, nodeCompleteHandler;
        internal Action dialogueCompleteHandler;

        readonly List<Frame> _stack = new List<Frame>();
        readonly List<Pending> _linkOptions = new List<Pending>();
        List<Pending> _shown;
        State _state;
        int _token;
        bool _executing;
        string _currentNode;

        /// <summary>
        /// The constructor here is internal and takes no arguments, unlike Yarn Spinner 1.x, whose
        /// public constructor takes the VariableStorage the dialogue reads and writes; here
        /// variables go through getVariable and setVariable, which the runner sets.
        /// </summary>
        internal Dialogue()
        {
            _functions["visited"] = (-1, p => _visits.TryGetValue(p.Length > 0 ? p[0].AsString : _currentNode ?? "", out int n) && n > 0);
            _functions["visitedCount"] = (-1, p => _visits.TryGetValue(p.Length > 0 ? p[0].AsString : _currentNode ?? "", out int n) ? n : 0);
        }

        /// <summary>The names of every loaded node.</summary>
        public IEnumerable<string> allNodes => nodes.Keys;

        /// <summary>The string-table ID of a node's whole text (its body as written).</summary>
        public string GetStringIDForNode(string nodeName) => nodeName != null && nodes.ContainsKey(nodeName) ? NodeStringID(nodeName) : null;

        internal static string NodeStringID(string nodeName) => "line:" + nodeName;

        internal bool NodeExists(string name) => name != null && nodes.ContainsKey(name);

        /// <summary>
        /// Parses .yarn source text at load time and merges its nodes by name, so a later node of
        /// the same name replaces an earlier one; Yarn Spinner 1.x's AddProgram instead takes an
        /// already compiled Program.
        /// </summary>
        internal void AddProgram(string source, string programName)
        {
            foreach (var node in YarnParser.ParseProgram(source, programName, strings)) nodes[node.name] = node;
        }

        internal void UnloadAll()
        {
            nodes.Clear();
            strings.Clear();
            _visits.Clear();
        }

        internal void RegisterFunction(string name, int parameterCount, ReturningFunction fn) => _functions[name] = (parameterCount, fn);

        internal Value GetVariable(string name) => getVariable?.Invoke(name) ?? Value.NULL;

        internal Value CallFunction(string name, Value[] args)
        {
            if (!_functions.TryGetValue(name, out var f)) throw new InvalidOperationException($"Yarn: unknown function '{name}'");
            if (f.count >= 0 && f.count != args.Length) throw new InvalidOperationException($"Yarn: function '{name}' takes {f.count} parameters, got {args.Length}");
            var result = f.fn(args);
            return result as Value ?? new Value(result);
        }

        // ---- running ----------------------------------------------------------------------

        /// <summary>Goes to the start of a node (node-start handler called); Continue runs it.</summary>
        internal void SetNode(string name)
        {
            _token++;
            _stack.Clear();
            _linkOptions.Clear();
            _currentNode = name;
            _stack.Add(new Frame { body = nodes[name].body });
            _state = State.Running;
            nodeStartHandler?.Invoke(name);
        }

        internal void Stop()
        {
            _token++;
            _state = State.Stopped;
            _stack.Clear();
            _linkOptions.Clear();
        }

        /// <summary>Runs until a handler pauses, options are shown, or the dialogue ends. Reentrant calls just let the running loop go on.</summary>
        internal void Continue()
        {
            // A call when the dialogue is stopped or waiting, or while the loop is already
            // running, just returns; Yarn Spinner 1.x throws when Continue is called with no node
            // selected.
            if (_executing || _state != State.Running) return;
            _executing = true;
            try
            {
                while (_state == State.Running) Step();
            }
            finally { _executing = false; }
        }

        Action BeginWait(out int token)
        {
            int t = token = ++_token;
            _state = State.Waiting;
            return () =>
            {
                if (t != _token || _state != State.Waiting) return;
                _state = State.Running;
                Continue();
            };
        }

        void EndHandler(HandlerExecutionType result, int token)
        {
            if (result == HandlerExecutionType.ContinueExecution && token == _token && _state == State.Waiting) _state = State.Running;
        }

        Line MakeLine(string id, Template text)
        {
            var subs = new List<string>();
            string s = text.Evaluate(this, subs);
            if (!text.isStatic) strings[id] = s;
            return new Line { ID = id, Text = s, Substitutions = subs.ToArray() };
        }

        void Step()
        {
            if (_stack.Count == 0) { EndOfNode(); return; }
            var f = _stack[_stack.Count - 1];
            if (f.pc >= f.body.Count) { _stack.RemoveAt(_stack.Count - 1); return; }
            var s = f.body[f.pc++];
            switch (s)
            {
                case LineStmt l:
                {
                    var line = MakeLine(l.id, l.text);
                    var done = BeginWait(out int t);
                    EndHandler(lineHandler(line, done), t);
                    break;
                }
                case OptionGroupStmt g:
                {
                    var shown = g.options.Where(o => o.condition == null || o.condition(this).AsBool)
                        .Select(o => new Pending { line = MakeLine(o.id, o.text), body = o.body }).ToList();
                    if (shown.Count > 0) ShowOptions(shown);
                    break;
                }
                case LinkStmt k:
                    if (k.text == null) Jump(k.destination);
                    else _linkOptions.Add(new Pending { line = MakeLine(k.id, k.text), destination = k.destination });
                    break;
                case SetStmt set:
                {
                    Value v = set.value(this);
                    if (set.op != "=")
                    {
                        Value old = GetVariable(set.variable);
                        switch (set.op)
                        {
                            case "+=": v = ExpressionParser.Plus(old, v); break;
                            case "-=": v = new Value(old.AsNumber - v.AsNumber); break;
                            case "*=": v = new Value(old.AsNumber * v.AsNumber); break;
                            case "/=": v = new Value(old.AsNumber / v.AsNumber); break;
                            case "%=": v = new Value(old.AsNumber % v.AsNumber); break;
                        }
                    }
                    setVariable?.Invoke(set.variable, v);
                    break;
                }
                case IfStmt i:
                {
                    var body = i.elseBody;
                    foreach (var c in i.clauses)
                        if (c.cond(this).AsBool) { body = c.body; break; }
                    if (body != null && body.Count > 0) _stack.Add(new Frame { body = body });
                    break;
                }
                case JumpStmt j:
                    Jump(j.destination.Evaluate(this));
                    break;
                case StopStmt _:
                    Finish();
                    break;
                case CommandStmt c:
                {
                    var command = new Command(c.text.Evaluate(this));
                    var done = BeginWait(out int t);
                    EndHandler(commandHandler(command, done), t);
                    break;
                }
            }
        }

        void ShowOptions(List<Pending> shown)
        {
            _shown = shown;
            var set = new OptionSet
            {
                Options = shown.Select((p, n) => new OptionSet.Option { Line = p.line, ID = n, DestinationNode = p.destination }).ToArray()
            };
            BeginWait(out int t);
            optionsHandler(set, id =>
            {
                if (t != _token || _state != State.Waiting) return;
                if (id < 0 || id >= _shown.Count) { UnityEngine.Debug.LogError($"Yarn: no option with ID {id}"); return; }
                var chosen = _shown[id];
                _state = State.Running;
                if (chosen.destination != null) Jump(chosen.destination);
                else if (chosen.body.Count > 0) _stack.Add(new Frame { body = chosen.body });
                Continue();
            });
        }

        void EndOfNode()
        {
            if (_linkOptions.Count > 0)
            {
                var shown = _linkOptions.ToList();
                _linkOptions.Clear();
                ShowOptions(shown);
                return;
            }
            Finish();
        }

        void CompleteNode()
        {
            string n = _currentNode;
            if (n == null) return;
            _visits[n] = _visits.TryGetValue(n, out int c) ? c + 1 : 1;
            nodeCompleteHandler?.Invoke(n);
        }

        void Jump(string destination)
        {
            int t = _token;
            CompleteNode();
            if (t != _token) return; // a handler started something else
            if (!NodeExists(destination))
            {
                UnityEngine.Debug.LogError($"Yarn: no node named '{destination}' (jump from '{_currentNode}')");
                Stop();
                dialogueCompleteHandler?.Invoke();
                return;
            }
            SetNode(destination);
        }

        /// <summary>The node ends (or &lt;&lt;stop&gt;&gt;): node complete, then dialogue complete.</summary>
        void Finish()
        {
            int t = ++_token;
            _state = State.Stopped;
            CompleteNode();
            if (t != _token) return; // a handler started another dialogue
            _stack.Clear();
            _linkOptions.Clear();
            dialogueCompleteHandler?.Invoke();
        }
    }
}
