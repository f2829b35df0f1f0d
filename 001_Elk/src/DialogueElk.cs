/*
 * Holds a scene-wide reference to the Yarn dialogue runner, clears the runner when the language
 * setting changes, and looks up text and node names in it. GetHierarchicalNode picks the node to
 * run for a character at a location by probing candidate names from the most to the least
 * specific.
 */
using Elk;
using UnityEngine;
using Yarn.Unity;

public class DialogueElk : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts reach the runner through it.
    /// </summary>
    public static DialogueElk instance;

    [SerializeField] public DialogueRunner dialogueRunner;

    private void Awake()
    {
        instance = this;
    }
    
    /// <summary>
    /// Subscribed only while enabled, and each subscribe is paired with an unsubscribe in
    /// OnDisable.
    /// </summary>
    private void OnEnable() { SettingsManager.OnNewLanguage += HandleNewLanguage; }
    private void OnDisable() { SettingsManager.OnNewLanguage -= HandleNewLanguage; }

    public void HandleNewLanguage( Language language )
    {
        // Clear the runner's state so a conversation in progress does not keep text from the
        // previous language; the stored variables are story progress and stay.
        dialogueRunner.Clear();
    }

    public string GetLineFromNodeName( string nodeName )
    {
        // Resolves the node's string-table ID, then reads the text stored under that ID in the
        // runner's string table.
        string nodeId = dialogueRunner.dialogue.GetStringIDForNode( nodeName );
        return dialogueRunner.GetStrings()[nodeId];
    }

    /// <summary>
    /// Tries names in a fixed order: interact nodes (suffix s), then conversation nodes (suffix c),
    /// then unsuffixed ones. Within each group the location name comes before the character-only
    /// name, and each is tried with spaces and with underscores. For Fox at Pond, "Fox Pond s" and
    /// "Fox_Pond_s" are tried first and "Fox" last. The first node that exists wins, and null is
    /// returned if none do.
    /// </summary>
    public string GetHierarchicalNode( string characterName, string locationName )
    {
        string result = $"{characterName} {locationName} s"; // interactSpecific
        if( dialogueRunner.NodeExists( result ) )
            return result;

        result = $"{characterName}_{locationName}_s";
        if( dialogueRunner.NodeExists( result ) )
            return result;

        result = $"{characterName} s"; // interactGeneric
        if( dialogueRunner.NodeExists( result ) )
            return result;

        result = $"{characterName}_s";
        if( dialogueRunner.NodeExists( result ) )
            return result;

        result = $"{characterName} {locationName} c"; // conversationSpecific
        if( dialogueRunner.NodeExists( result ) )
            return result;

        result = $"{characterName}_{locationName}_c";
        if( dialogueRunner.NodeExists( result ) )
            return result;

        result = $"{characterName} c"; // conversationGeneric
        if( dialogueRunner.NodeExists( result ) )
            return result;

        result = $"{characterName}_c";
        if( dialogueRunner.NodeExists( result ) )
            return result;

        result = $"{characterName} {locationName}"; // conversationAdaptiveSpecific
        if( dialogueRunner.NodeExists( result ) )
            return result;

        result = $"{characterName}_{locationName}";
        if( dialogueRunner.NodeExists( result ) )
            return result;

        result = $"{characterName}"; // conversationAdaptive
        if( dialogueRunner.NodeExists( result ) )
            return result;

        Debug.LogWarning( $"NO NODE FOUND! For character {characterName} at location {locationName}" );
        return null;
    }
}
