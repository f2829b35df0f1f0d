/*
 * Moves and scales a light toward the midpoint between this object and a target set from
 * elsewhere. When the target is cleared, or the snapshot changes, the light eases back to its
 * local origin and default scale for timeToNoTarget seconds, then snaps there and stops updating.
 */
using UnityEngine;

public class LanternLight : MonoBehaviour
{
    public Transform lightTransform;
    
    public float lerpPosition = 0.1f;
    public float lerpScale = 0.1f;
    
    public float timeToNoTarget = 1f;

    private float _currentScale = 1f;
    
    private Transform _target;
    private float _noTargetStartTime;
    private bool _isOn;

    // Start is called before the first frame update
    void Start()
    {
        SnapshotManager.OnChangeSnapshot += HandleChangeSnapshot;
    }

    private void OnDestroy()
    {
        // Unsubscribing matches the static event subscription made in Start, so the event no
        // longer calls this destroyed component.
        SnapshotManager.OnChangeSnapshot -= HandleChangeSnapshot;
    }

    private void HandleChangeSnapshot(Snapshot newSnapshot)
    {
        // A snapshot change drops any target and starts the return to rest.
        SetTarget(null, 1f);
    }

    public void SetTarget(Transform target, float scale)
    {
        _currentScale = scale;
        _target = target;
        
        // A null target starts the return timer that Update checks.
        if (!_target)
        {
            _noTargetStartTime = Time.time;
        }

        // Any call, even with a null target, switches updating back on so the light can return to
        // rest.
        _isOn = true;
    }
    
    void Update()
    {
        if (!_isOn) return;
        
        if (_target)
        {
            // The fixed lerp factor is applied per frame, so the easing speed depends on frame
            // rate.
            lightTransform.position = Vector3.Lerp(lightTransform.position, (transform.position + _target.position) / 2,
                lerpPosition);

            lightTransform.localScale = Vector3.Lerp(lightTransform.localScale, Vector3.one * _currentScale, lerpScale);
        }
        else
        {
            if (Time.time - _noTargetStartTime < timeToNoTarget)
            {
                lightTransform.localPosition =
                    Vector3.Lerp(lightTransform.localPosition, Vector3.zero, lerpPosition);

                lightTransform.localScale = Vector3.Lerp(lightTransform.localScale, Vector3.one, lerpScale);
            }
            else
            {
                // Once the timeout passes, the light is snapped exactly to rest and Update does
                // nothing until SetTarget is called again.
                lightTransform.localPosition = Vector3.zero;
                lightTransform.localScale = Vector3.one;
                _isOn = false;
            }
        }
    }
}
