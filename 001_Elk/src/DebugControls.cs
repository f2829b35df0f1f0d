/*
 * Reads keyboard and Rewired player 0 input each frame and turns key presses and button
 * combinations into debug actions on other managers: debug reloads, screenshots, progress reset,
 * save and load, the god move style, a snapshot toggle and audio events. The build parameter
 * stored in Start decides what runs. The showcase flag or the development-emulation flag enables
 * the next and previous reload combos, and only the development-emulation flag enables the rest.
 * The static skip queries read the same stored parameter, so they depend on an instance having run
 * Start.
 */
using System.Diagnostics;
using Cinemachine;
using DG.Tweening;
using EasyBuild;
using Rewired;
using UnityEngine;

public class DebugControls : MonoBehaviour
{
    /// <summary>
    /// Snapshot that the 0 key reloads from.
    /// </summary>
    public Snapshot testState;
    public Snapshot snowSnapshot;
    public Snapshot nonSnowSnapshot;

    /// <summary>
    /// Static so the static queries can read it; whichever instance runs Start writes it.
    /// </summary>
    private static ElkBuildParameter _elkBuildConfig;
    private void Start()
    {
        _elkBuildConfig = CustomBuildParameters.GetCurrent<ElkBuildParameter>();
    }

    public static bool isDeveloperOrEditor
    {
        // Reports only the emulateDevelopmentBuild flag of the stored build parameter.
        get { return _elkBuildConfig.emulateDevelopmentBuild; }
    }

    public static bool GetQuickSkip()
    {
        // True only while both LeftShift and player 0's "B" button are held in a
        // development-emulating build.
        return (isDeveloperOrEditor && (Input.GetKey(KeyCode.LeftShift) && ReInput.players.GetPlayer(0).GetButton("B")));
    }

    public static bool GetSkipScene()
    {
        // True only on the frame Delete goes down.
        return (isDeveloperOrEditor && Input.GetKeyDown(KeyCode.Delete));
    }

    private void Update()
    {
        if (_elkBuildConfig.showcaseDebugControls || isDeveloperOrEditor)
        {
            // Each combo needs HorizontalD past half deflection in its own direction, the matching
            // upper button held and the matching lower button pressed this frame, so holding the
            // combo reloads only once.
            if (Input.GetKeyDown(KeyCode.Alpha9) ||
                (ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalD") > 0.5f
                    && ReInput.players.GetPlayer(0).GetButton("TR")
                    && ReInput.players.GetPlayer(0).GetButtonDown("BR"))
            )
            {
                StartManager.instance.ReloadNextDebug();
            }

            if (Input.GetKeyDown(KeyCode.Alpha8) ||
                (ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalD") < -0.5f
                    && ReInput.players.GetPlayer(0).GetButton("TL")
                    && ReInput.players.GetPlayer(0).GetButtonDown("BL"))
                )
            {
                StartManager.instance.ReloadPreviousDebug();
            }
        }

        // Everything below needs development emulation; the showcase flag alone stops here.
        if (!isDeveloperOrEditor)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            ScreenshotCamera.instance.Screenshot();
        }

        // Does nothing unless some agent is the current speaker.
        if (Input.GetKeyDown(KeyCode.Alpha2) && DialogueAgent.currentSpeaker)
        {
            DialogueAgent.currentSpeaker.Speak();
        }

        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            StartManager.instance.ReloadFrom(testState);
        }

        // Holding all four shoulder buttons reloads once, on the frame the last of them goes down.
        if (Input.GetKeyDown(KeyCode.Alpha7) ||
            (ReInput.players.GetPlayer(0).GetButton("TL")
                && ReInput.players.GetPlayer(0).GetButton("TR")
                && ReInput.players.GetPlayer(0).GetButton("BL")
                && ReInput.players.GetPlayer(0).GetButton("BR")
                && (ReInput.players.GetPlayer(0).GetButtonDown("TL")
                    || ReInput.players.GetPlayer(0).GetButtonDown("TR")
                    || ReInput.players.GetPlayer(0).GetButtonDown("BL")
                    || ReInput.players.GetPlayer(0).GetButtonDown("BR")))
            )
        {
            StartManager.instance.ReloadFromDebugSnapshot();
        }

        // Alt+R, Alt+S and Alt+L reset, save and load progress.
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.R))
        {
            ProgressLoaderSaver.instance.ResetAllProgress();
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
        {
            ProgressLoaderSaver.instance.SetSavePoint();
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.L))
        {
            ProgressLoaderSaver.instance.LoadSaveFileProgress();
        }

        // Pressing LeftShift sets the god move style and disables the Collider2D on the
        // character's first child; releasing restores both. A press or release with no player
        // character is missed, and the pair can then stay mismatched.
        if (PlayerCharacterManager.instance && PlayerCharacterManager.instance.currentPlayerCharacter)
        {
            if (Input.GetKeyDown(KeyCode.LeftShift))
            {
                PlayerCharacterManager.instance.currentPlayerCharacter.SetMoveStyle(NpcCharacter.MoveStyle.god);
                PlayerCharacterManager.instance.currentPlayerCharacter.transform.GetChild(0).GetComponent<Collider2D>()
                    .enabled = false;
            }

            if (Input.GetKeyUp(KeyCode.LeftShift))
            {
                PlayerCharacterManager.instance.currentPlayerCharacter.SetMoveStyle(NpcCharacter.MoveStyle.normal);
                PlayerCharacterManager.instance.currentPlayerCharacter.transform.GetChild(0).GetComponent<Collider2D>()
                    .enabled = true;
            }
        }

        // Any current snapshot other than snowSnapshot switches to snowSnapshot.
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.B))
        {
            if (SnapshotManager.instance.currentSnapshot == snowSnapshot)
            {
                SnapshotManager.instance.EmulateSnapshot(nonSnowSnapshot);
            }
            else
            {
                SnapshotManager.instance.EmulateSnapshot(snowSnapshot);
            }
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            // Logs every node name the dialogue runner knows.
            foreach (string nodeName in DialogueElk.instance.dialogueRunner.dialogue.allNodes)
            {
                UnityEngine.Debug.Log(nodeName);
            }
        }

        if (Input.GetKeyDown(KeyCode.U))
        {
            // U and Y each trigger one named exclusive audio event.
            Audio.EventExclusive("MrBos_toilet_ambience_01");
        }
        
        if (Input.GetKeyDown(KeyCode.Y))
        {
            Audio.EventExclusive("amb_stop");
        }
    }
}
