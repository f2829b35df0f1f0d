using UnityEngine;

public class EndTitle : MonoBehaviour
{
    private void Start()
    {
        // Locks player input and escape and shows the cursor so the end screen can be clicked.
        LockManager.SetLock(this, LockManager.LockType.player | LockManager.LockType.esc);
        Cursor.visible = true;
    }
}
