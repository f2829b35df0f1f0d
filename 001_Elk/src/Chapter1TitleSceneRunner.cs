/*
 * Holds the title card until the screen transition has fully faded out, then waits sceneLength
 * seconds and ends the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Chapter1TitleSceneRunner : SceneRunner
{
    public float sceneLength = 3f;
    
    private IEnumerator Start()
    {
        yield return new WaitUntil(() => { return TransitionCanvas.instance.isCompletelyTransparent; } );
        yield return new WaitForSeconds(sceneLength);
        EndScene();
    }
}
