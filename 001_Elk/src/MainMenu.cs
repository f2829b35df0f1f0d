/*
 * On start, shows the cursor and opens the main submenu. It then starts the menu music unless the
 * scene was loaded from the credits, waiting for player preferences to load first if they have not
 * yet. The cursor lock is released when the menu is destroyed.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    readonly string cursorLock = "mainMenuCursorLock";

    [Header("References")]
    public SubMenu mainSubMenu;

    void Start()
    {
        LockManager.SetLock(cursorLock, LockManager.LockType.showCursor);
        mainSubMenu.TurnOn(null, true);

        if (StartManager.instance.currentLoadedFrom != LoadedFrom.credits)
        {
            if (!PlayerPrefsManager.DataLoaded)
            {
                PlayerPrefsManager.OnDataLoaded += PlayMusicWhenSettingsLoaded;
                return;
            }

            PlayMusicWhenSettingsLoaded();
        }
    }

    void PlayMusicWhenSettingsLoaded()
    {
        Audio.EventExclusive("menu_music_start");
        // Unsubscribing makes the deferred call happen once. When the method is called directly,
        // the removal does no harm.
        PlayerPrefsManager.OnDataLoaded-=PlayMusicWhenSettingsLoaded;
    }

    void OnDestroy()
    {
        LockManager.Unlock(cursorLock);
    }
}
