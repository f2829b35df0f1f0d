// Stand-in for Steamworks.NET's SteamManager: no Steam client runs here, so it is never initialized and the game takes its no-Steam path.
using UnityEngine;

namespace Steamworks
{
    public class SteamManager : MonoBehaviour
    {
    }
}
