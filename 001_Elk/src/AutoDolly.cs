/*
 * Sweeps a Cinemachine tracked dolly's path position from 0 to 1 with a DOTween tween each time
 * SnapshotManager announces a snapshot change. Awake parks the dolly at position 1, where every
 * sweep ends. While doDebug is set, Update overwrites the position with debugPos each frame, so it
 * can be inspected by hand.
 */
using DG.Tweening;
using UnityEngine;

public class AutoDolly : MonoBehaviour
{
    public float dollyTime;
    public Ease dollyEase;
    
    public bool doDebug;
    public float debugPos;
    
    Cinemachine.CinemachineVirtualCamera _camera;
    Cinemachine.CinemachineTrackedDolly _trackedDolly;

    Tweener _tweener;
    
    void Awake()
    {
        _camera = GetComponent<Cinemachine.CinemachineVirtualCamera>();
        _trackedDolly = _camera.GetCinemachineComponent<Cinemachine.CinemachineTrackedDolly>();
        // Starting at 1 shows the same view the tween ends on, until the first snapshot change
        // triggers a sweep.
        _trackedDolly.m_PathPosition = 1;
    }

    void Update()
    {
        if (doDebug)
        {
            _trackedDolly.m_PathPosition = debugPos;
        }
    }

    void OnEnable()
    {
        SnapshotManager.OnChangeSnapshot += HandleStartSnapshot;
        LocationManager.OnLocationChangeLate += HandleChangeLocationLate;
    }

    void OnDisable()
    {
        SnapshotManager.OnChangeSnapshot -= HandleStartSnapshot;
        LocationManager.OnLocationChangeLate -= HandleChangeLocationLate;
    }

    void HandleChangeLocationLate(string newLocation)
    {
        
    }
    
    void HandleStartSnapshot(Snapshot snapshot)
    {
        DoDolly();
    }

    void DoDolly()
    {
        // Kills any running tween first, so two tweens never write m_PathPosition at once. The
        // position then resets to 0 and animates back to 1 over dollyTime with dollyEase.
        if (_tweener != null)
        {
            _tweener.Kill();
        }
        
        _trackedDolly.m_PathPosition = 0;
        _tweener = DOTween.To(() => _trackedDolly.m_PathPosition, x => _trackedDolly.m_PathPosition = x, 1, dollyTime).SetEase(dollyEase);
    }
}
