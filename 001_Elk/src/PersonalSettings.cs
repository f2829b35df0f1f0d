using UnityEngine;

/// <summary>
/// One developer's start settings: how the game loads, and from which snapshot a debug load starts.
/// Read from Resources/PersonalSettings.
/// </summary>
[CreateAssetMenu(fileName = "PersonalSettings", menuName = "ScriptableObjects/PersonalSettings")]
public class PersonalSettings : ScriptableObject
{
    private static PersonalSettings _personalSettings;

    public static PersonalSettings personalSettings
    {
        get
        {
            if (!_personalSettings)
                _personalSettings = Resources.Load<PersonalSettings>("PersonalSettings");
            return _personalSettings;
        }
    }

    public ElkLoadType loadType = ElkLoadType.menu;
    public Snapshot debugSnapshot;
}
