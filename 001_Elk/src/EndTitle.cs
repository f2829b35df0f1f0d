using UnityEngine;

public class EndTitle : MonoBehaviour
{
    private void Start()
    {
        // Locks player input and escape and shows the cursor (kept shown by its lock) so the end screen can be clicked.
        LockManager.SetLock(this, LockManager.LockType.player | LockManager.LockType.esc | LockManager.LockType.showCursor);
        Cursor.visible = true;
    }
}
