/*
 * Shows a title screen with player and escape locked until any button is pressed on the first
 * Rewired player. It then hides the title image, starts two audio events, waits stayTime and fades
 * the canvas group out. Ending fires the static OnEnd event, releases the locks and advances
 * SnapshotManager to the next snapshot. The debug skip control takes the same exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class StartTitle : MonoBehaviour
{
    public float initialDelayTime;
    
    public float fadeInTime;
    public float stayTime;
    public float fadeOutTime;

    public CanvasGroup canvasGroup;

    public Image startTitleImage;
    
    public static Action OnEnd;
    
    private IEnumerator Start()
    {
        LockManager.SetLock(this, LockManager.LockType.player|LockManager.LockType.esc);
        
        yield return new WaitUntil(() => {
            return ReInput.players.GetPlayer(0).GetAnyButton();
        });
        startTitleImage.enabled = false;
        Audio.Event("flashback_gangsters_appear");
        Audio.Event("flashback_amb_intense");
        yield return new WaitForSeconds(stayTime);
        yield return canvasGroup.DOFade(0, fadeOutTime).WaitForCompletion();

        EndScene();
    }

    private void Update()
    {
        if (DebugControls.GetSkipScene())
        {
            EndScene();
        }
    }

    private void EndScene()
    {
        OnEnd?.Invoke();
        LockManager.Unlock(this);
        SnapshotManager.instance.NextSnapshot();
    }
}
