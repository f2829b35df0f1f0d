/*
 * Plays the pile animation and shows the next smaller sprite on each snapshot change, destroying
 * the pile once past the last sprite; e.g. with three sprites, the third change destroys it.
 */
using UnityEngine;

public class PukePile : MonoBehaviour {
    public Sprite[] shrinkingSprites;
    public SpriteRenderer spriteRenderer;

    int _snapshotCount;

    void Start() {
        SnapshotManager.OnChangeSnapshot += HandleChangeSnapshot;
        GetComponentInChildren<Animator>().Play("PukePile");
    }

    /// <summary>
    /// Unsubscribes from the static event so a destroyed pile is not called again.
    /// </summary>
    private void OnDestroy() {
        if (SnapshotManager.OnChangeSnapshot != null)
            SnapshotManager.OnChangeSnapshot -= HandleChangeSnapshot;
    }

    private void HandleChangeSnapshot(Snapshot newSnapshot) {
        _snapshotCount++;
        if (_snapshotCount > shrinkingSprites.Length - 1) {
            Destroy(gameObject);
            return;
        }

        spriteRenderer.sprite = shrinkingSprites[_snapshotCount];
    }
}
