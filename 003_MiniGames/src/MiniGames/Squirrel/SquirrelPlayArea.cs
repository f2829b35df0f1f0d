/*
 * Holds the placed parts of the squirrel minigame as a scene-wide instance and keeps a count for
 * each part type. AddPart and RemovePart edit the parts list, rebuild every count from scratch
 * through CountParts, and start or stop the mill sound. PartAvailable compares a type's count with
 * maxParts to decide whether another part of that type may be spawned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace MiniGames.Squirrel
{
public class SquirrelPlayArea : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if more than one SquirrelPlayArea wakes, the last one replaces any earlier
    /// one.
    /// </summary>
    public static SquirrelPlayArea instance;
    public int maxParts;
    public int totalParts;
    public List<SquirrelObjectMover> parts;

    public int bootWheel;
    public int launcher;
    public int mill;
    public int slope;
    public int slopeReverse;
    public int straight;

    private int TEMPbootWheel;
    private int TEMPlauncher;
    private int TEMPmill;
    private int TEMPslope;
    private int TEMPslopeReverse;
    private int TEMPstraight;
    private int partCount;

    private void Awake()
    {
        instance = this;
    }

    public void AddPart(SquirrelObjectMover squirrelObject)
    {
        parts.Add(squirrelObject);
        CountParts();

        // The mill sound starts only when the first Mill is placed, not when a second one is
        // added.
        if (squirrelObject.type == "Mill" && PartCount("Mill") == 1)
            Audio.Event("sq_game_squeaky_wheel");
    }

    public void RemovePart(SquirrelObjectMover squirrelObject)
    {
        parts.Remove(squirrelObject);
        CountParts();

        // The stop sound fires after any removal that leaves zero Mills, whatever the type of the
        // removed part.
        if (PartCount("Mill") == 0)
            Audio.Event("sq_game_squeaky_wheel_off");
    }

    void CountParts()
    {
        // Counts are rebuilt into temporaries and copied out together. Types outside the six cases
        // are skipped here but still included in totalParts.
        TEMPbootWheel = 0;
        TEMPlauncher = 0;
        TEMPmill = 0;
        TEMPslope = 0;
        TEMPslopeReverse = 0;
        TEMPstraight = 0;

        for (var i = 0; i < parts.Count; i++)
        {
            switch (parts[i].type)
            {
                case "BootWheel":
                    TEMPbootWheel++;
                    break;
                case "Launcher":
                    TEMPlauncher++;
                    break;
                case "Mill":
                    TEMPmill++;
                    break;
                case "Slope":
                    TEMPslope++;
                    break;
                case "SlopeReverse":
                    TEMPslopeReverse++;
                    break;
                case "Straight":
                    TEMPstraight++;
                    break;
            }
        }

        bootWheel = TEMPbootWheel;
        launcher = TEMPlauncher;
        mill = TEMPmill;
        slope = TEMPslope;
        slopeReverse = TEMPslopeReverse;
        straight = TEMPstraight;
        totalParts = parts.Count;
    }

    /// <summary>
    /// Returns false once the type reaches maxParts. With maxParts 3, two placed Slopes give true
    /// and three give false.
    /// </summary>
    public bool PartAvailable(string type)
    {
        switch (type)
        {
            case "BootWheel":
                partCount = bootWheel;
                break;
            case "Launcher":
                partCount = launcher;
                break;
            case "Mill":
                partCount = mill;
                break;
            case "Slope":
                partCount = slope;
                break;
            case "SlopeReverse":
                partCount = slopeReverse;
                break;
            case "Straight":
                partCount = straight;
                break;
        }

        var result = true;
        if (partCount >= maxParts) result = false;

        return result;
    }

    /// <summary>
    /// Uses the same type-to-count mapping as PartAvailable and returns the raw count.
    /// </summary>
    private int PartCount(string type)
    {
        switch (type)
        {
            case "BootWheel":
                partCount = bootWheel;
                break;
            case "Launcher":
                partCount = launcher;
                break;
            case "Mill":
                partCount = mill;
                break;
            case "Slope":
                partCount = slope;
                break;
            case "SlopeReverse":
                partCount = slopeReverse;
                break;
            case "Straight":
                partCount = straight;
                break;
        }

        return partCount;
    }
}
}
