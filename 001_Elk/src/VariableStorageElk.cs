/*
 * Yarn variable storage kept in a dictionary keyed by the full variable name, including its "$".
 * Awake registers the static instance and fills the dictionary from defaultVariables. LoadProgress
 * instead replaces everything with the names and values from saved progress. ClearLocalVariables
 * drops only names that begin with "$_", and GetValue returns Value.NULL for unknown names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Yarn;
using Yarn.Unity;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

public class VariableStorageElk : VariableStorageBehaviour
{
    public Dictionary<string, Value> variables { get; private set; } = new Dictionary<string, Value>();

    public static VariableStorageElk instance;

    [Serializable]
    public class DefaultVariable
    {
        public string name;
        public string value;
        public Value.Type type = Value.Type.Number;
    }

    /// <summary>
    /// Inspector defaults are stored as text and parsed by ResetToDefaults according to their type;
    /// names are entered without the leading "$".
    /// </summary>
    public VariableStorageElk.DefaultVariable[] defaultVariables;

    [Header("Optional debugging tools")]
    public Text debugTextView;

    private readonly bool DEBUG = true;

    /// <summary>
    /// _keysToRemove is reused across ClearLocalVariables calls, so no new list is allocated each
    /// time.
    /// </summary>
    private StringBuilder _stringBuilder = new StringBuilder();
    private List<string> _keysToRemove = new List<string>();

    private void Awake()
    {
        instance = this;
        ResetToDefaults();
    }
    
    public void LoadProgress()
    {
        Clear();

        // Load saved variables - convert to Yarn Values
        var variableNames = ProgressLoaderSaver.progress.yarnVariableNames;
        var variableValues = ProgressLoaderSaver.progress.yarnVariables;

        if (variableNames != null)
        {
            for (int i = 0; i < variableNames.Length; i++)
            {
                // The two saved arrays are paired by index; Add throws ArgumentException if a name
                // occurs twice.
                variables.Add(variableNames[i], variableValues[i].GetYarnVariable());
            }
        }
    }

    /// <summary>
    /// Reset the value of the variables; if a variable does not
    /// have a default value, delete it from memory.
    /// </summary>
    public override void ResetToDefaults()
    {
        Clear();

        foreach (var variable in defaultVariables)
        {
            object parsed;
            switch (variable.type)
            {
                case Value.Type.Number:
                    float result = 0;
                    // Numbers are parsed with the invariant culture, so "1.5" reads the same in
                    // every locale; unparsable text leaves 0.
                    float.TryParse(variable.value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
                    parsed = result;
                    break;
                case Value.Type.String:
                    parsed = variable.value;
                    break;
                case Value.Type.Bool:
                    bool parsedBool = false;
                    // bool.TryParse accepts "true" or "false" in any case; anything else becomes
                    // false.
                    bool.TryParse(variable.value, out parsedBool);
                    parsed = parsedBool;
                    break;
                case Value.Type.Variable:
                    Debug.LogErrorFormat(
                        "Can't set variable {0} to {1}: You can't set a default variable to be another variable, because it may not have been initialised yet.",
                        variable.name, variable.value);
                    // Skip this variable assignment.
                    continue;
                case Value.Type.Null:
                    parsed = null;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            Value value = new Value(parsed);

            // SetValue overwrites, so a later default with the same name wins.
            SetValue("$" + variable.name, value);
        }
    }

    public void ClearLocalVariables()
    {
        _keysToRemove.Clear();
        
        // Keys are collected first and removed afterwards, because a Dictionary cannot be changed
        // while it is being enumerated.
        foreach (var variable in variables)
        {
            if(variable.Key.StartsWith("$_"))
            {
                if(DEBUG)
                    Debug.Log("Clearing local variable " + variable.Key);
                _keysToRemove.Add(variable.Key);
            }
        }

        foreach (var key in _keysToRemove)
        {
            variables.Remove(key);
        }
    }

    public override void SetValue(string variableName, Value value)
    {
        // Assigning through the indexer adds a new entry or replaces an existing one.
        variables[variableName] = new Value(value);
    }

    /// <summary>
    /// Gets the value of a variable, or value.NULL if the variable does not exist
    /// </summary>
    public override Value GetValue(string variableName)
    {
        // Checking first avoids the KeyNotFoundException that the indexer throws for a missing
        // name.
        if (!variables.ContainsKey(variableName))
        {
            return Value.NULL;
        }

        return variables[variableName];
    }

    public override void Clear()
    {
        variables.Clear();
    }

    private void Update()
    {
    }
}
