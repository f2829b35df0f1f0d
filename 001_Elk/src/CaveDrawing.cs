/*
 * Shows a saved creation sprite, looked up by drawingName, on this object's SpriteRenderer and/or
 * UI Image. It does so when the cave lights turn on, or at once in Awake if the timeline compares
 * the current snapshot at or past checkDrawingAlreadyExistsFrom.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaveDrawing : MonoBehaviour
{
    public string drawingName;
    public Snapshot checkDrawingAlreadyExistsFrom;

    SpriteRenderer _spriteRenderer;
    Image _image;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _image = GetComponent<Image>();
        // The subscription is removed in OnDestroy.
        CaveLights.OnLightsOn += ApplyDrawingIfExists;

        if (checkDrawingAlreadyExistsFrom)
        {
            var timeline = SnapshotManager.instance.snapshotTimeline;
            var currentSnapshot = SnapshotManager.instance.currentSnapshot;
            if (timeline.CompareSnapshots(currentSnapshot, checkDrawingAlreadyExistsFrom) >= 0)
                ApplyDrawingIfExists();
        }
    }

    void OnDestroy()
    {
        CaveLights.OnLightsOn -= ApplyDrawingIfExists;
    }

    void ApplyDrawingIfExists()
    {
        var spr = CreationsManager.instance.Get(drawingName);
        // With no stored sprite, the renderer and image keep whatever they already show.
        if (!spr) return;
        if (_spriteRenderer)
        {
            // The color is reset to white so the sprite shows untinted.
            _spriteRenderer.color = Color.white;
            _spriteRenderer.sprite = spr;
        }

        if (_image)
        {
            _image.color = Color.white;
            _image.sprite = spr;
        }
    }
}
