/*
 * A SceneObjects subclass whose load coroutine only waits for the base class's LoadCr.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SceneObjectsRaft : SceneObjects
{
    protected override IEnumerator LoadCr()
    {
        yield return base.LoadCr();
    }
}
