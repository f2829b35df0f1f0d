// Stand-in for Yarn Spinner 1.x (Yarn.Unity): DialogueRunner runs .yarn programs through a dialogue UI, variable storage and [YarnCommand] methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Yarn;

/// <summary>A .yarn file as an asset: the plain source text (nodes with title header, ---, body, ===).</summary>
public class YarnProgram : ScriptableObject
{
    [TextArea] public string source;
}

namespace Yarn.Unity
{
    /// <summary>Marks a method as the handler of &lt;&lt;commandString ObjectName args...&gt;&gt; on its GameObject.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class YarnCommandAttribute : Attribute
    {
        public string CommandString { get; }
        public YarnCommandAttribute(string commandString) { CommandString = commandString; }
    }

    /// <summary>Shows lines and options and runs the commands no GameObject handles.</summary>
    public abstract class DialogueUIBehaviour : MonoBehaviour
    {
        public virtual void DialogueStarted() { }

        /// <summary>Show a line; return PauseExecution and call onComplete when done, or ContinueExecution to go straight on.</summary>
        public abstract Dialogue.HandlerExecutionType RunLine(Line line, IDictionary<string, string> strings, Action onComplete);

        /// <summary>Show options; call selectOption with the chosen option's ID.</summary>
        public abstract void RunOptions(OptionSet optionSet, IDictionary<string, string> strings, Action<int> selectOption);

        public abstract Dialogue.HandlerExecutionType RunCommand(Command command, Action onComplete);

        public virtual void DialogueComplete() { }
    }

    /// <summary>Where the dialogue's $variables live.</summary>
    public abstract class VariableStorageBehaviour : MonoBehaviour
    {
        public abstract void SetValue(string variableName, Value value);
        public virtual void SetValue(string variableName, bool boolValue) => SetValue(variableName, new Value(boolValue));
        public abstract Value GetValue(string variableName);
        public abstract void Clear();
        public abstract void ResetToDefaults();
    }

    public class DialogueRunner : MonoBehaviour
    {
        [Serializable] public class StringUnityEvent : UnityEvent<string> { }

        /// <summary>Programs loaded in Start.</summary>
        public YarnProgram[] yarnScripts;
        public VariableStorageBehaviour variableStorage;
        public DialogueUIBehaviour dialogueUI;
        public string startNode = "Start";
        public bool startAutomatically = true;
        /// <summary>Raised with the node's name when the dialogue leaves a node.</summary>
        public StringUnityEvent onNodeComplete = new StringUnityEvent();

        /// <summary>Raised whenever a program has been added to any runner.</summary>
        public static Action OnAdd;

        static DialogueRunner() { Engine.onReset += () => OnAdd = null; }

        Dialogue _dialogue;
        readonly Dictionary<string, Value> _fallbackVariables = new Dictionary<string, Value>();
        readonly List<Coroutine> _waits = new List<Coroutine>();

        public bool isDialogueRunning { get; private set; }

        /// <summary>True once programs are loaded (after Start or an Add; false again after a Clear that loads no program again).</summary>
        public bool isReady { get; private set; }

        public Dialogue dialogue
        {
            get
            {
                if (_dialogue != null) return _dialogue;
                var d = new Dialogue();
                d.getVariable = n => variableStorage != null ? variableStorage.GetValue(n) : _fallbackVariables.TryGetValue(n, out var v) ? v : Value.NULL;
                d.setVariable = (n, v) => { if (variableStorage != null) variableStorage.SetValue(n, v); else _fallbackVariables[n] = v; };
                d.lineHandler = (line, done) => dialogueUI.RunLine(line, d.strings, done);
                d.optionsHandler = (set, select) => dialogueUI.RunOptions(set, d.strings, select);
                d.commandHandler = HandleCommand;
                d.nodeCompleteHandler = n => onNodeComplete?.Invoke(n);
                d.dialogueCompleteHandler = () =>
                {
                    isDialogueRunning = false;
                    StopWaits();
                    if (dialogueUI != null) dialogueUI.DialogueComplete();
                };
                return _dialogue = d;
            }
        }

        bool _started;

        void Start()
        {
            _started = true;
            if (yarnScripts != null)
                foreach (var program in yarnScripts)
                    if (program != null) Add(program);
            isReady = true;
            if (startAutomatically && !isDialogueRunning) StartDialogue(startNode);
        }

        /// <summary>Parses the program's source and adds its nodes (a node of the same name is replaced) and strings.</summary>
        public void Add(YarnProgram program)
        {
            if (program == null) { Debug.LogError("DialogueRunner.Add: program is null"); return; }
            dialogue.AddProgram(program.source, program.name);
            isReady = true;
            OnAdd?.Invoke();
        }

        /// <summary>The string table: line ID -> text.</summary>
        public IDictionary<string, string> GetStrings() => dialogue.strings;

        public bool NodeExists(string nodeName) => dialogue.NodeExists(nodeName);

        /// <summary>Unloads every node and string, then loads the runner's own programs (yarnScripts) again, as in Start, if it has started.</summary>
        public void Clear()
        {
            dialogue.UnloadAll();
            isReady = false;
            if (_started && yarnScripts != null)
                foreach (var program in yarnScripts)
                    if (program != null) Add(program);
        }

        public void RegisterFunction(string name, int parameterCount, ReturningFunction implementation)
            => dialogue.RegisterFunction(name, parameterCount, implementation);

        /// <summary>Starts the node (anything already running is dropped, and the UI's coroutines stopped).</summary>
        public void StartDialogue(string nodeName)
        {
            if (!dialogue.NodeExists(nodeName)) { Debug.LogError($"DialogueRunner: no node named '{nodeName}'"); return; }
            if (dialogueUI == null) { Debug.LogError("DialogueRunner: no dialogueUI"); return; }
            StopWaits();
            dialogueUI.StopAllCoroutines();
            isDialogueRunning = true;
            dialogueUI.DialogueStarted();
            dialogue.SetNode(nodeName);
            dialogue.Continue();
        }

        /// <summary>Stops the dialogue where it is; the UI is not told.</summary>
        public void Stop()
        {
            isDialogueRunning = false;
            dialogue.Stop();
            StopWaits();
        }

        /// <summary>Runs "Command ObjectName args..." on the [YarnCommand("Command")] methods of the active GameObject ObjectName. False if none.</summary>
        public bool DispatchCommandToGameObject(Command command) => Dispatch(command, null);

        // ---- commands -----------------------------------------------------------------------

        Dialogue.HandlerExecutionType HandleCommand(Command command, Action done)
        {
            var words = Split(command.Text);
            if (words.Count == 2 && words[0] == "wait")
            {
                if (float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    StartWait(WaitSeconds(seconds, done), done);
                    return Dialogue.HandlerExecutionType.PauseExecution;
                }
            }
            var coroutines = new List<Coroutine>();
            if (Dispatch(command, coroutines))
            {
                if (coroutines.Count == 0) return Dialogue.HandlerExecutionType.ContinueExecution;
                StartWait(WaitAll(coroutines, done), done);
                return Dialogue.HandlerExecutionType.PauseExecution;
            }
            return dialogueUI.RunCommand(command, done);
        }

        static IEnumerator WaitSeconds(float seconds, Action done)
        {
            yield return new WaitForSeconds(seconds);
            done();
        }

        static IEnumerator WaitAll(List<Coroutine> coroutines, Action done)
        {
            foreach (var c in coroutines) yield return c;
            done();
        }

        void StartWait(IEnumerator routine, Action done)
        {
            if (!gameObject.activeInHierarchy) { done(); return; } // an inactive runner cannot wait
            _waits.Add(StartCoroutine(routine));
        }

        void StopWaits()
        {
            foreach (var c in _waits) StopCoroutine(c);
            _waits.Clear();
        }

        bool Dispatch(Command command, List<Coroutine> coroutines)
        {
            var words = Split(command.Text);
            if (words.Count < 2) return false;
            var target = GameObject.Find(words[1]);
            if (target == null) return false;
            var args = words.GetRange(2, words.Count - 2).ToArray();
            int found = 0;
            foreach (var component in target.GetComponents<MonoBehaviour>())
            {
                foreach (var method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    var attribute = method.GetCustomAttribute<YarnCommandAttribute>(true);
                    if (attribute == null || attribute.CommandString != words[0]) continue;
                    if (!Bind(method, args, out object[] values)) continue;
                    found++;
                    object result;
                    try { result = method.Invoke(component, values); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); continue; }
                    if (result is IEnumerator routine)
                    {
                        var co = component.StartCoroutine(routine);
                        if (co != null) coroutines?.Add(co);
                    }
                    else if (result is Coroutine running) coroutines?.Add(running);
                }
            }
            if (found > 1) Debug.LogWarning($"Yarn command '{command.Text}' was handled by {found} methods on {target.name}");
            return found > 0;
        }

        /// <summary>Arguments to parameters: a lone string[] takes them all; otherwise one each (string, number, bool or enum), missing ones from defaults.</summary>
        static bool Bind(MethodInfo method, string[] args, out object[] values)
        {
            var ps = method.GetParameters();
            values = null;
            if (ps.Length == 1 && ps[0].ParameterType == typeof(string[])) { values = new object[] { args }; return true; }
            if (args.Length > ps.Length) return false;
            var v = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                if (i >= args.Length)
                {
                    if (!ps[i].HasDefaultValue) return false;
                    v[i] = ps[i].DefaultValue;
                    continue;
                }
                if (!ConvertArg(args[i], ps[i].ParameterType, out v[i]))
                {
                    Debug.LogError($"Yarn command {method.Name}: can't pass '{args[i]}' as {ps[i].ParameterType.Name} {ps[i].Name}");
                    return false;
                }
            }
            values = v;
            return true;
        }

        static bool ConvertArg(string s, Type type, out object value)
        {
            value = null;
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object)) { value = s; return true; }
            if (type == typeof(bool))
            {
                if (bool.TryParse(s, out bool b)) { value = b; return true; }
                if (s == "1" || s == "0") { value = s == "1"; return true; }
                return false;
            }
            if (type == typeof(int) && int.TryParse(s, NumberStyles.Integer, inv, out int n)) { value = n; return true; }
            if (type == typeof(float) && float.TryParse(s, NumberStyles.Float, inv, out float f)) { value = f; return true; }
            if (type == typeof(double) && double.TryParse(s, NumberStyles.Float, inv, out double d)) { value = d; return true; }
            if (type.IsEnum && Enum.TryParse(type, s, true, out object e)) { value = e; return true; }
            return false;
        }

        /// <summary>Splits command text on spaces; "double quoted" parts stay whole.</summary>
        static List<string> Split(string text)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in text ?? "")
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) words.Add(sb.ToString());
                    sb.Clear(); any = false;
                    continue;
                }
                sb.Append(c); any = true;
            }
            if (any) words.Add(sb.ToString());
            return words;
        }
    }
}
