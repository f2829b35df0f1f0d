/*
 * Declares a debug flag and an inspector reference to a SteamManager, and no methods.
 */
using UnityEngine;
using Steamworks;

public class MySteamworksManager : MonoBehaviour
{
    static readonly bool DEBUG = true;

    public SteamManager steamManager;
}
