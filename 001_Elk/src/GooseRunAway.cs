/*
 * Makes the goose flee the character named "Frigg" only while a given snapshot is active. Whenever
 * the player comes within the radius it honks once per approach.
 */
using UnityEngine;

public class GooseRunAway : MonoBehaviour
{
    private Character _player;
    private NpcCharacter _goose;
    private GooseHonk _honk;
    private bool _honked = false;
    
    public float awoidRadius = 2f;
    public float awoidRadiusBuffer = 1f;
    
    // Start is called before the first frame update
    void Start()
    {
        _player = Character.GetCharacter("Frigg");
        _goose = GetComponent<NpcCharacter>();
        _honk = GetComponentInChildren<GooseHonk>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_player)
        {
            Snapshot currentSnapshot = SnapshotManager.instance.currentSnapshot;
            // Outside this snapshot the goose ignores the player entirely.
            if (currentSnapshot != null && currentSnapshot.timecapsuleLink == "C3WakeDay8")
            {
                Vector2 diff = transform.position - _player.transform.position;
                float distance = diff.magnitude;
                // Zero distance is excluded, so an exact overlap does not trigger fleeing.
                if(distance < awoidRadius && distance > 0)
                {
                    // The flee distance adds the buffer, so the goose retreats past the radius
                    // that triggered it.
                    _goose.KeepAway(_player.transform, awoidRadius + awoidRadiusBuffer);
                    if (!_honked)
                    {
                        _honk.Honk();
                        _honked = true;
                    }
                }
                else
                {
                    // Resetting once the player is outside the radius lets the next approach honk
                    // again.
                    _honked = false;
                }
            }
        }
        else
        {
            // The lookup is retried every frame until the player exists.
            _player = Character.GetCharacter("Frigg");
        }
    }
}
