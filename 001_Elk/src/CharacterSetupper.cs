/*
 * Assigns a set of sprites to a character rig's body-part transforms in the editor, routing each
 * sprite by the start of its name. Setup walks the sprites array. Turnable parts (head, torso,
 * hip, hands, shoes) go to SetupBodypart, which files the sprite into a CharacterTurnSprite
 * direction slot by its name ending. Single-view parts (limb segments and eye layers) go to
 * SetupSimple, which only sets the renderer. Both also record the sprite in a
 * LocationDependentClothing component when the part has one, choosing its outdoor or indoor list
 * by an "Outdoor" name ending, and the Face is set up again after each sprite.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class CharacterSetupper : MonoBehaviour
{
    /// <summary>
    /// Source sprites. Null entries are skipped; a sprite whose name matches no prefix changes no
    /// part but still triggers the face setup.
    /// </summary>
    public Sprite[] sprites;

    [Header("References")]
    public Transform torso;
    public Transform head;
    public Transform face;
    public Transform eyes;
    public Transform pupils;
    public Transform lids;
    public Transform halfLids;
    public Transform armL;
    public Transform armR;
    public Transform elbowL;
    public Transform elbowR;
    public Transform handL;
    public Transform handR;
    public Transform hip;
    public Transform legL;
    public Transform legR;
    public Transform kneeL;
    public Transform kneeR;
    public Transform footL;
    public Transform footR;

    /// <summary>
    /// The Odin Button attribute exposes Setup as a button in the inspector, so it is run by hand.
    /// </summary>
    [Button]
    void Setup()
    {
        foreach (Sprite sprite in sprites)
        {
            if (sprite)
            {
                // Prefix tests ignore case and are tried in this order, so the first matching
                // prefix wins; for example "HeadF" and "headfr" both go to the head.
                if (sprite.name.StartsWith("head", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupBodypart(head, sprite);
                }
                else if (sprite.name.StartsWith("torso", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupBodypart(torso, sprite);
                }
                else if (sprite.name.StartsWith("hip", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupBodypart(hip, sprite);
                }
                else if (sprite.name.StartsWith("shoe", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // Paired parts get the same sprite on both sides; the name does not tell left
                    // from right.
                    SetupBodypart(footL, sprite);
                    SetupBodypart(footR, sprite);
                }
                else if (sprite.name.StartsWith("hand", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupBodypart(handL, sprite);
                    SetupBodypart(handR, sprite);
                }
                else if (sprite.name.StartsWith("legu", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // "legu" goes to the leg transforms and "legl" to the knee transforms;
                    // likewise "armu" goes to the arms and "arml" to the elbows.
                    SetupSimple(legL, sprite);
                    SetupSimple(legR, sprite);
                }
                else if (sprite.name.StartsWith("legl", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupSimple(kneeL, sprite);
                    SetupSimple(kneeR, sprite);
                }
                else if (sprite.name.StartsWith("armu", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupSimple(armL, sprite);
                    SetupSimple(armR, sprite);
                }
                else if (sprite.name.StartsWith("arml", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupSimple(elbowL, sprite);
                    SetupSimple(elbowR, sprite);
                }
                else if (sprite.name.StartsWith("pupils", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupSimple(pupils, sprite);
                }
                else if (sprite.name.StartsWith("lids", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupSimple(lids, sprite);
                }
                else if (sprite.name.StartsWith("halflids", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupSimple(halfLids, sprite);
                }
                else if (sprite.name.StartsWith("eyes", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    SetupSimple(eyes, sprite);
                }

                // Runs once per non-null sprite, so the face's expression is reset to "normal"
                // after every assignment. The face transform must carry a Face component.
                face.GetComponent<Face>().SetupFace();
            }
        }
    }

    /// <summary>
    /// Files one sprite of a turnable part into direction slot 0 to 3 by the letters at the end of
    /// its name, after stripping an optional "Outdoor" ending. For example, "torsoBROutdoor"
    /// becomes "torsoBR" and lands in sprites[2] and outdoorClothing[2]. A name ending in none of
    /// F, FR, BR or B is ignored. The part must carry a CharacterTurnSprite whose sprites array has
    /// at least four entries.
    /// </summary>
    void SetupBodypart(Transform bodypart, Sprite sprite)
    {
        string spriteName = sprite.name;
        // The outdoor flag is read before stripping, because the suffix tests below must see the
        // bare direction letters.
        bool outdoor = spriteName.EndsWith("Outdoor", System.StringComparison.InvariantCultureIgnoreCase);

        if (outdoor)
        {
            spriteName = spriteName.Replace("Outdoor", "");
        }

        CharacterTurnSprite turnSprite = bodypart.GetComponent<CharacterTurnSprite>();
        LocationDependentClothing locationDependent = bodypart.GetComponent<LocationDependentClothing>();

        // "FR" and "BR" end in R, so they never match the single-letter tests for F and B, and the
        // order of these branches does not change the result.
        if (spriteName.EndsWith("F", System.StringComparison.InvariantCultureIgnoreCase))
        {
            // IT'S FORWARD
            bodypart.GetComponent<SpriteRenderer>().sprite = sprite;

            turnSprite.sprites[0] = sprite;

            // LocationDependentClothing is optional; without it only the turn sprites are updated.
            if (locationDependent)
            {
                if (outdoor)
                {
                    locationDependent.outdoorClothing[0] = sprite;
                }
                else
                {
                    locationDependent.indoorClothing[0] = sprite;
                }
            }
        }
        else if (spriteName.EndsWith("FR", System.StringComparison.InvariantCultureIgnoreCase))
        {
            // is front right
            turnSprite.sprites[1] = sprite;

            if (locationDependent)
            {
                if (outdoor)
                {
                    locationDependent.outdoorClothing[1] = sprite;
                }
                else
                {
                    locationDependent.indoorClothing[1] = sprite;
                }
            }
        }
        else if (spriteName.EndsWith("BR", System.StringComparison.InvariantCultureIgnoreCase))
        {
            // is back right
            turnSprite.sprites[2] = sprite;

            if (locationDependent)
            {
                if (outdoor)
                {
                    locationDependent.outdoorClothing[2] = sprite;
                }
                else
                {
                    locationDependent.indoorClothing[2] = sprite;
                }
            }
        }
        else if (spriteName.EndsWith("B", System.StringComparison.InvariantCultureIgnoreCase))
        {
            // is back
            turnSprite.sprites[3] = sprite;

            if (locationDependent)
            {
                if (outdoor)
                {
                    locationDependent.outdoorClothing[3] = sprite;
                }
                else
                {
                    locationDependent.indoorClothing[3] = sprite;
                }
            }
        }
    }

    /// <summary>
    /// Single-view parts use slot 0 only and have no direction suffix. Unlike SetupBodypart, this
    /// tests the "Outdoor" ending on the unchanged name and strips nothing.
    /// </summary>
    void SetupSimple(Transform bodyPart, Sprite sprite)
    {
        // The renderer is set for both indoor and outdoor sprites, so when both variants are in
        // the list, the one handled last stays visible.
        bodyPart.GetComponent<SpriteRenderer>().sprite = sprite;

        LocationDependentClothing locationDependent = bodyPart.GetComponent<LocationDependentClothing>();
        if (locationDependent)
        {
            if (sprite.name.EndsWith("Outdoor", System.StringComparison.InvariantCultureIgnoreCase))
            {
                locationDependent.outdoorClothing[0] = sprite;
            }
            else
            {
                locationDependent.indoorClothing[0] = sprite;
            }
        }
    }
}
