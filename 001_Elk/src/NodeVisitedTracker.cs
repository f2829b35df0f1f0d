/*
 * Records completed Yarn nodes and lets scripts ask about them through a visited(name) function.
 */
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

public class NodeVisitedTracker : MonoBehaviour
{
    /// <summary>
    /// Static, so every tracker shares the record and it outlives scene loads until Clear is
    /// called.
    /// </summary>
    private static HashSet<string> _visitedNodes = new HashSet<string>();

    [SerializeField] DialogueRunner dialogueRunner;

    void Start()
    {
        dialogueRunner.RegisterFunction( "visited", 1, ( Yarn.Value[] parameters ) =>
        {
            Yarn.Value nodeName = parameters[0];
            return _visitedNodes.Contains( nodeName.AsString );
        } );
    }

    public void NodeComplete( string nodeName )
    {
        _visitedNodes.Add( nodeName );
    }

    public static void Clear()
    {
        _visitedNodes.Clear();
    }
}
