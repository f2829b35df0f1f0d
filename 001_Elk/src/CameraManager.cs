/*
 * Letterboxes or pillarboxes the camera to a fixed game aspect ratio and tracks whether the
 * Cinemachine view is moving. CameraManager recomputes the camera viewport rect whenever the
 * screen size changes and broadcasts it through OnChangeAspectRatio, which BlackBars uses to
 * stretch its UI bars over the unused area. Each frame it also sets inMotion from the camera's
 * distance to its follow target, its speed, the change in orthographic size and Cinemachine
 * blending. Shake adds Perlin noise to the live virtual camera and tweens it down to zero.
 */
using DG.Tweening;
using System;
using System.Collections;
using Cinemachine;
using UnityEngine;

public class BlackBars : MonoBehaviour
{
    public RectTransform topBar;
    public RectTransform bottomBar;
    public RectTransform rightBar;
    public RectTransform leftBar;

    void Awake()
    {
        // Subscribes in Awake rather than OnEnable, so a disabled BlackBars still receives aspect
        // changes until it is destroyed.
        CameraManager.OnChangeAspectRatio += HandleChangeAspectRatio;
    }

    void OnDestroy()
    {
        CameraManager.OnChangeAspectRatio -= HandleChangeAspectRatio;
    }

    void HandleChangeAspectRatio(Rect rect)
    {
        // Each bar spans from the screen edge to the viewport edge, which works because the
        // viewport is centred. For a rect with y = 0.125, the bottom bar covers 0 to 0.125 and the
        // top bar covers 0.875 to 1; x sizes the side bars the same way.
        topBar.anchorMin = new Vector2(0, 1 - rect.y);
        bottomBar.anchorMax = new Vector2(1, rect.y);
        leftBar.anchorMax = new Vector2(rect.x, 1);
        rightBar.anchorMin = new Vector2(1 - rect.x, 0);
    }
}

public class CameraManager : MonoBehaviour
{
    static readonly bool DEBUG = false;
    
    /// <summary>
    /// Assigned in Awake, so it is only set once a CameraManager has woken.
    /// </summary>
    public static CameraManager instance;
    
    public static Action<Rect> OnChangeAspectRatio;

    public CinemachineBrain cinemachineBrain { get; private set; }
    public float gameAspectRatio;

    [Header("Shake")]
    public NoiseSettings noiseProfile;

    [Header("To determine if in motion")]
    public float speedThreshold;
    public float zoomSpeedThreshold;
    public float distanceThreshold;

    Vector3 _lastFramePosition;
    float _lastFrameSize;

    public bool inMotion { get; private set; }

    Camera _camera;
    Vector2Int _resolution;

    public CinemachineVirtualCamera currentVirtual
    {
        get
        {
            // Returns null when the brain has no active virtual camera, so callers must check
            // before using the result.
            if (cinemachineBrain.ActiveVirtualCamera != null)
            {
                return cinemachineBrain.ActiveVirtualCamera.VirtualCameraGameObject.GetComponent<CinemachineVirtualCamera>();
            }
            
            return null;
        }
    }

    void Awake()
    {
        instance = this;
        cinemachineBrain = GetComponent<CinemachineBrain>();
        _camera = GetComponent<Camera>();
    }

    void Start()
    {
        UpdateResolution();
    }

    public void Shake(float amount, float duration)
    {
        // Expects an active virtual camera. It reuses that camera's Perlin noise stage, or adds
        // one if the stage is missing.
        CinemachineBasicMultiChannelPerlin perlin = cinemachineBrain.ActiveVirtualCamera.VirtualCameraGameObject
            .GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();

        if (!perlin)
        {
            perlin = cinemachineBrain.ActiveVirtualCamera.VirtualCameraGameObject
                .GetComponent<CinemachineVirtualCamera>().AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        }

        StartCoroutine(ShakeCr(perlin, amount, duration));
    }

    IEnumerator ShakeCr(CinemachineBasicMultiChannelPerlin module, float amount, float duration)
    {
        // The amplitude jumps straight to amount and then tweens to 0 over duration, so the shake
        // is strongest at its start.
        module.m_NoiseProfile = noiseProfile;
        module.m_AmplitudeGain = amount;
        yield return DOTween.To(() => module.m_AmplitudeGain, x => module.m_AmplitudeGain = x, 0, duration).WaitForCompletion();
    }

    void Update()
    {
        // Recomputes the viewport only when the screen size differs from the size that
        // UpdateResolution last stored.
        if (_resolution.x != Screen.width || _resolution.y != Screen.height)
        {
            UpdateResolution();
        }

        inMotion = false;
        CinemachineVirtualCamera virtualCamera = null;
        if (cinemachineBrain.ActiveVirtualCamera != null)
        {
            virtualCamera = cinemachineBrain.ActiveVirtualCamera.VirtualCameraGameObject
                .GetComponent<CinemachineVirtualCamera>();
        }

        float distance = 0;
        float zoomSpeed = 0;
        float speed = 0;

        if (virtualCamera != null)
        {
            if (virtualCamera.Follow)
            {
                // The cast to Vector2 drops z, so only the 2D offset from the follow target
                // counts.
                distance = ((Vector2) (transform.position - virtualCamera.Follow.position)).magnitude;
            }

            // zoomSpeed is the raw per-frame change in orthographic size. Unlike speed, it is not
            // divided by deltaTime.
            zoomSpeed = Mathf.Abs(virtualCamera.m_Lens.OrthographicSize - _lastFrameSize);
        }

        // speed is in world units per second, measured from last frame's position. On the first
        // frame, _lastFramePosition is still zero, so speed is measured from the origin.
        speed = (transform.position - _lastFramePosition).magnitude / Time.deltaTime;

        bool isBlending = cinemachineBrain.IsBlending;
        
        // Any one measure above its threshold, or a blend in progress, marks the camera as in
        // motion.
        inMotion = distance > distanceThreshold || zoomSpeed > zoomSpeedThreshold || speed > speedThreshold || isBlending;

        if (DEBUG)
        {
            Debug.LogFormat("distance: {0}, speed: {1}, zoomSpeed: {2}, isBlending: {3}, {4}", distance, speed, zoomSpeed, isBlending, inMotion);
        }
        
        // Stored after the checks, so the next frame compares against this one. The stored size
        // keeps its old value while no virtual camera is active.
        _lastFramePosition = transform.position;

        if(virtualCamera != null)
            _lastFrameSize = virtualCamera.m_Lens.OrthographicSize;
    }

    void UpdateResolution()
    {
        _resolution = new Vector2Int(Screen.width, Screen.height);

        // Example with gameAspectRatio 1.778 (16:9) on a 4:3 screen (1.333): the ratio 0.75 gives
        // a full-width viewport of height 0.75 starting at y = 0.125, leaving bars at top and
        // bottom. A wider screen gets side bars in the same way, and an exact match uses the whole
        // screen.
        float aspectRatio = (float) _resolution.x / _resolution.y;

        if (aspectRatio < gameAspectRatio)
        {
            _camera.rect = new Rect(0, (1f - (aspectRatio / gameAspectRatio)) / 2f, 1, aspectRatio / gameAspectRatio);
        }
        else if (aspectRatio > gameAspectRatio)
        {
            _camera.rect = new Rect((1f - (gameAspectRatio / aspectRatio)) / 2f, 0, gameAspectRatio / aspectRatio, 1);
        }
        else
        {
            _camera.rect = new Rect(0, 0, 1, 1);
        }
        
        Debug.Log("Updated resolution");
        // Broadcasts the new rect so listeners such as BlackBars can resize their bars.
        OnChangeAspectRatio?.Invoke(this._camera.rect);
    }
}
