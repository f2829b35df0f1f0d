using System;
using System.Collections.Generic;
using UnityEngine;

public static class LockManager
{
    [Flags]
    public enum LockType
    {
        /// <summary>
        /// Bits 0 to 11 set, the twelve flags below: ~0 &lt;&lt; 12 clears the low twelve bits, and
        /// inverting leaves only those. A new flag at bit 12 or above is left out of all unless
        /// this shift grows.
        /// </summary>
        all = ~(~0 << 12),
        none = 0,
        playerControl = 1 << 0,
        miniGamesControls = 1 << 1,
        transition = 1 << 2,
        dialogueControl = 1 << 3,
        comicControl = 1 << 4,
        showCursor = 1 << 5,
        takeNewDialogue = 1 << 6,
        overrideShowCursor = 1 << 7,
        menuControl = 1 << 8,
        forceEnableMenuControl = 1 << 9,
        camera = 1 << 10,
        esc = 1 << 11,

        // The same locks under the names the other parts use.
        player = playerControl,
        Player = playerControl,
        playerMovement = playerControl,
        MovementAndInteraction = playerControl,
        NoMove = playerControl,
        DontRequestFPC = playerControl,
        timedAction = playerControl,
        /// <summary>
        /// The lock held during dialogue: it stops the player and frees the cursor.
        /// </summary>
        dialogue = playerControl | showCursor,
        Dialogue = dialogue,
        WORLD_INPUT = dialogue,
        DialogueOpen = showCursor,
        cursor = showCursor,
        MouseDisabled = overrideShowCursor,
        DIALOGUE_INPUT_STOP = dialogueControl,
        NoUI = comicControl,
        minigame = miniGamesControls,
        menu = menuControl,
        InputModulOff = menuControl,
        pause = forceEnableMenuControl,
        InputModulOn = forceEnableMenuControl,
        TRANSITION = transition,
        /// <summary>
        /// These setters wait for the screen to cover, so they hold the transition too.
        /// </summary>
        Cinematic = playerControl | transition,
        PlayerMovement = playerControl | transition,
        /// <summary>
        /// Every control, but not the transition, which would cover the screen.
        /// </summary>
        fullLock = all & ~transition,
        All = fullLock,
        Everything = fullLock,
    }

    public class Lock
    {
        public object keyholder;
        public LockType lockTypes;
    }

    private static readonly bool DEBUG = true;
    
    private static List<Lock> _locks = new List<Lock>();

    public static Action OnUpdateLocks;

    private static LockType _locksSet;

    /// <summary>
    /// Turns player input and other stuff on and off.
    /// </summary>
    /// <param name="lockType"> The things to turn on and off with bool.</param>
    public static bool CheckLock(LockType lockType)
    {
        // True if any asked-for flag is held by any lock; asking for none is always false.
        return (lockType & _locksSet) != 0;
    }

    /// <summary>
    /// Locks the specified keyholder (gameobject) and stuff.
    /// </summary>
    /// <param name="keyholder">The owner of the lock.</param>
    /// <param name="types">See LockType.</param>
    public static void SetLock(object keyholder, LockType types)
    {
        if (DEBUG)
            Debug.LogFormat("Locking {1} for {0}", keyholder, types);

        // One keyholder can add many locks. Each one stays until Unlock with that same keyholder.
        _locks.Add(new Lock {keyholder = keyholder, lockTypes = types});
        UpdateLocks();
    }

    /// <summary>
    /// Unlocks everything locked by the specified keyholder (gameobject).
    /// </summary>
    /// <param name="keyholder">The owner of the lock.</param>
    public static void Unlock(object keyholder)
    {
        if (DEBUG)
            Debug.LogFormat("Unlocking {0}", keyholder);

        for (int i = _locks.Count - 1; i >= 0; i--)
        {
            var alock = _locks[i];
            // Reference equality on object, so the exact keyholder instance given to SetLock must
            // be passed.
            if (alock.keyholder == keyholder)
                _locks.Remove(alock);
        }

        UpdateLocks();
    }

    /// <summary>
    /// Clear all lockes. Actually just unlock all stuff.
    /// </summary>
    public static void Clear()
    {
        _locks.Clear();
        UpdateLocks();
    }

    private static void UpdateLocks()
    {
        // Rebuilt from scratch as the OR of every lock, so a flag stays set while any keyholder
        // still holds it.
        _locksSet = LockType.none;
        foreach (var alock in _locks)
        {
            _locksSet |= alock.lockTypes;
            Debug.Log("Check lock: " + alock.keyholder + " " + alock.lockTypes);
        }

        OnUpdateLocks?.Invoke();
    }
}
