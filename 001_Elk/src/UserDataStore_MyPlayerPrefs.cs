using Rewired;
using Rewired.Data;

/// <summary>
/// Rewired's data store for this game: every player's controller maps are kept as XML in
/// PlayerPrefsManager, so rebound controls are saved with the save file and loaded on boot.
/// </summary>
public class UserDataStore_MyPlayerPrefs : UserDataStore
{
    private const string KeyPrefix = "ControllerMap_";

    public override void Save()
    {
        foreach (var player in ReInput.players.AllPlayers)
            foreach (var map in player.controllers.maps.GetAllMaps())
                PlayerPrefsManager.SetString(GetKey(player, map), map.ToXmlString());
    }

    public override void Load()
    {
        foreach (var player in ReInput.players.AllPlayers)
            foreach (var map in new System.Collections.Generic.List<ControllerMap>(player.controllers.maps.GetAllMaps()))
            {
                string key = GetKey(player, map);
                if (PlayerPrefsManager.HasKey(key))
                    player.controllers.maps.AddMapFromXml(map.controllerType, map.controllerId, PlayerPrefsManager.GetString(key));
            }
    }

    private static string GetKey(Player player, ControllerMap map)
    {
        return KeyPrefix + player.id + "_" + map.controllerType + "_" + map.controllerId + "_" + map.categoryId + "_" + map.layoutId;
    }
}
