/*
 * Asset holding the footprint sprites that Footstep picks from at random.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/FootstepSprites")]
public class FootstepSprites : ScriptableObject
{
    public Sprite[] footstepSprites;
}
