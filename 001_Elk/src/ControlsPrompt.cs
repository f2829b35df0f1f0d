using DG.Tweening;
using UnityEngine;
using Yarn.Unity;

public class ControlsPrompt : MonoBehaviour
{
    Canvas _canvas;
    
    void Awake()
    {
        _canvas = GetComponent<Canvas>();
        _canvas.enabled = false;
    }

    [YarnCommand("Enable")]
    public void Enable()
    {
        _canvas.enabled = true;
        // A shrink still running from Disable is stopped, and the scale it left is undone.
        transform.DOKill();
        transform.localScale = Vector3.one;
        // Punch of 10% over 0.2s with vibrato 10 to draw attention when shown.
        transform.DOPunchScale(0.1f * Vector3.one, 0.2f, 10);
    }

    [YarnCommand("Disable")]
    public void Disable()
    {
        // The canvas is disabled only after the shrink finishes; Enable stops the shrink and resets
        // the scale.
        transform.DOScale(0f * Vector3.one, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
            _canvas.enabled = false;
        }
            );
    }
}
