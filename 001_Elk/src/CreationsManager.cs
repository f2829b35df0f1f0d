using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the pictures the player made (the faces drawn in the faces game) by name, so other scenes
/// can show them, e.g. as cave drawings. Each one is also stored in the save through
/// PlayerPrefsManager, so it is still there after a restart.
/// </summary>
public class CreationsManager : MonoBehaviour
{
    const string KeyPrefix = "Creation_";

    public static CreationsManager instance;

    readonly Dictionary<string, Sprite> _creations = new Dictionary<string, Sprite>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A creation with the same name is replaced. The save is written by the next
    /// PlayerPrefsManager.Save. The sprite takes the creation's name, as one read back from the save does.
    /// </summary>
    public void Add(string name, Sprite sprite)
    {
        sprite.name = name;
        _creations[name] = sprite;
        PlayerPrefsManager.SetSprite(KeyPrefix + name, sprite);
    }

    /// <summary>
    /// Returns null when no creation of that name was made or saved.
    /// </summary>
    public Sprite Get(string name)
    {
        if (_creations.TryGetValue(name, out Sprite sprite) && sprite)
        {
            return sprite;
        }

        if (!PlayerPrefsManager.HasKey(KeyPrefix + name))
        {
            return null;
        }

        sprite = PlayerPrefsManager.GetSprite(KeyPrefix + name);
        sprite.name = name;
        _creations[name] = sprite;
        return sprite;
    }

    /// <summary>
    /// Forgets the creations held in memory; saved ones are read again from the save on the next
    /// Get.
    /// </summary>
    public void Clear()
    {
        _creations.Clear();
    }
}
