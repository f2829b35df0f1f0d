/*
 * Bridges Yarn dialogue and two minigame scenes. Yarn commands load the GelkStack or Afterlives
 * scene. The matching Close method records the outcome in a Yarn variable, waits for that scene to
 * unload, then resumes dialogue at a follow-up node. The static instance is whichever object ran
 * Awake last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

public class PartyGameLauncher : MonoBehaviour
{
    public static PartyGameLauncher instance;

    [Header("Gelk Stack")]
    public string afterGelkStackNode = "AfterGelkStack";
    public string gelkStackWinVariable = "$_gelkStackWin";
    public string gelkStackSceneName = "GelkStack";

    [Header("Afterlives")]
    public string afterlivesSceneName = "Afterlives";
    public string afterlivesVariable = "$_didPlayAfterlives";
    public string afterAfterlivesNode = "AfterAfterlivesGame";
    
    private void Awake()
    {
        instance = this;
    }

    [YarnCommand("LaunchGelkStack")]
    public void LaunchGelkStack()
    {
        MySceneManager.instance.LoadScene(gelkStackSceneName);
    }
    
    public void CloseGelkStack(bool didWin)
    {
        StartCoroutine(CloseGelkStackCr(didWin));
    }

    /// <summary>
    /// The variable is set before the follow-up node starts, so that node can branch on the result.
    /// Dialogue resumes only after the unload coroutine has finished.
    /// </summary>
    private IEnumerator CloseGelkStackCr(bool didWin)
    {
        VariableStorageElk.instance.SetValue(gelkStackWinVariable, didWin);
        yield return MySceneManager.instance.UnloadScene(gelkStackSceneName);
        DialogueElk.instance.dialogueRunner.StartDialogue(afterGelkStackNode);
    }
    
    [YarnCommand("LaunchAfterlives")]
    public void LaunchAfterlives()
    {
        MySceneManager.instance.LoadScene(afterlivesSceneName);
    }
    
    public void CloseAfterlives()
    {
        StartCoroutine(CloseAfterlivesCr());
    }

    private IEnumerator CloseAfterlivesCr()
    {
        // Records only that Afterlives was played; unlike the stack game, there is no result to
        // store.
        VariableStorageElk.instance.SetValue(afterlivesVariable, true);
        yield return MySceneManager.instance.UnloadScene(afterlivesSceneName);
        DialogueElk.instance.dialogueRunner.StartDialogue(afterAfterlivesNode);
    }
}
