/*
 * Runs the credits scene: a timed dedication panel, then a full scroll of the credits, then a
 * pause before the scene ends. While enabled it holds player, camera and escape locks. When the
 * credits were entered from the menu, it also holds a second escape lock and lets B or Start skip
 * to the end. Ending unloads the credits scene on the menu path, or reloads the previous scene
 * otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Credits : SceneRunner
{
    public float waitBeforeFreddie;
    public GameObject dedicationToFreddie;
    public float freddieStayTime;
    public float waitAfterFreddie;
        
    public CreditsScroller creditsScroller;
    public float waitAfterCredits;

    /// <summary>
    /// A separate key lets the menu-only escape lock be set and released independently of the lock
    /// held under this.
    /// </summary>
    private object menuLock = "menuLock";
        
    private IEnumerator Start()
    {
        dedicationToFreddie.SetActive(false);
            
        yield return new WaitForSeconds(waitBeforeFreddie);

        dedicationToFreddie.SetActive(true);

        yield return new WaitForSeconds(freddieStayTime);
            
        dedicationToFreddie.SetActive(false);
            
        yield return new WaitForSeconds(waitAfterFreddie);
            
        // Yields the scroller's Coroutine, so the wait after the credits begins only when the
        // scroll has finished.
        yield return creditsScroller.Scroll();
            
        yield return new WaitForSeconds(waitAfterCredits);

        EndScene();
    }

    protected override void OnEnable()
    {
        LockManager.SetLock(this, LockManager.LockType.player|LockManager.LockType.camera|LockManager.LockType.esc);
        if (StartManager.instance.lastLoadInto == StartManager.ReloadInto.menu)
        {
            LockManager.SetLock(menuLock, LockManager.LockType.esc);
        }
        
        Pause.OnPause += HandlePause;
        Pause.OnUnpause += HandleUnpause;
    }

    protected override void OnDisable()
    {
        LockManager.Unlock(this);
        // Repeats the menu test from OnEnable. Both calls must see the same lastLoadInto for the
        // menu lock to be released.
        if (StartManager.instance.lastLoadInto == StartManager.ReloadInto.menu)
        {
            LockManager.Unlock(menuLock);
        }
        
        Pause.OnPause -= HandlePause;
        Pause.OnUnpause -= HandleUnpause;
    }

    protected override void Update()
    {
        base.Update();
        if (StartManager.instance.lastLoadInto == StartManager.ReloadInto.menu)
        {
            if (ReInput.players.GetPlayer(0).GetButtonDown("B") || ReInput.players.GetPlayer(0).GetButtonDown("Start"))
            {
                EndScene();
            }
        }
    }

    protected override void EndScene()
    {
        OnSceneEnd?.Invoke();
        
        // For any other lastLoadInto value, only OnSceneEnd fires and no scene change happens
        // here.
        if (StartManager.instance.lastLoadInto == StartManager.ReloadInto.menu)
        {
            MySceneManager.instance.UnloadScene(gameObject.scene.name);
        }
        else if (StartManager.instance.lastLoadInto == StartManager.ReloadInto.previousScene)
        {
            StartManager.instance.ReloadFromMenu(LoadedFrom.credits);
        }
    }
    
    private void HandlePause()
    {
        
    }

    private void HandleUnpause()
    {
    }
}
