using UnityEngine;

/// <summary>
/// Holds the shared sprite materials that scripts swap in: normal, lightened for highlights,
/// greyscalable and black-and-white.
/// </summary>
public class MaterialHolder : MonoBehaviour
{
    public static MaterialHolder instance;

    public Material spriteDefault;
    public Material spriteLighten;
    public Material spriteGreyscalable;
    public Material spriteBlackWhite;

    void Awake()
    {
        instance = this;
    }
}
