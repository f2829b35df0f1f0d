/*
 * Sets the static codeWasUsed flag on Left Shift + G, except while a StartManager instance exists.
 */
using UnityEngine;

public class CheatCodeManager : MonoBehaviour
{
    public static bool codeWasUsed;

    void Update()
    {
        if (StartManager.instance)
            return;

        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.G))
        {
            codeWasUsed = true;
        }
    }
}
