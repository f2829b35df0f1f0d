/*
 * Holds the current world-map goto position, which Yarn dialogue can set by asset name and code
 * can set directly.
 */
using Yarn.Unity;
using UnityEngine;

public class GotoManager : MonoBehaviour
{
    public static GotoManager instance;
    public WorldMapPositionSO currentGoto { get; private set; }
    WorldMapPositionSO[] _gotos;

    void Awake()
    {
        instance = this;
        // Only position assets already loaded when Awake runs are found here; ones loaded later
        // are not added.
        _gotos = Resources.FindObjectsOfTypeAll<WorldMapPositionSO>();
    }

    [YarnCommand("SetGoto")]
    public void SetGoto(string wmPosition)
    {
        // Names are compared exactly and case-sensitively. An unknown name leaves the current goto
        // unchanged, and with duplicate names the last match wins.
        foreach (var goto_ in _gotos)
        {
            if (goto_.name.Equals(wmPosition))
            {
                SetGoto(goto_);
            }
        }
    }

    public void SetGoto(WorldMapPositionSO wmPosition)
    {
        currentGoto = wmPosition;
    }
}
