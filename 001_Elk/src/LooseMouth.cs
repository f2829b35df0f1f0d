/*
 * Animates a mouth sprite from the parent DialogueAgent's speak events, toggling open and closed
 * at a reduced rate and closing it when speech stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class LooseMouth : MonoBehaviour
{
    public Sprite mouthClosed;
    public Sprite mouthOpen;
    private SpriteRenderer _spriteRenderer;
    private int _speakCount;

    public int speakCount = 5;
    
    private DialogueAgent _dialogueAgent;

    private void Awake()
    {
        _dialogueAgent = GetComponentInParent<DialogueAgent>();
        _dialogueAgent.OnSpeak += Speak;
        _dialogueAgent.OnShutUp += ShutUp;
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Speak()
    {
        // The counter cycles 0..speakCount-1 and toggles on 1, so with 5 the mouth flips on the
        // 1st, 6th and 11th calls.
        _speakCount = (_speakCount + 1)%speakCount;
        if (_speakCount == 1)
        {
            _spriteRenderer.sprite = _spriteRenderer.sprite != mouthOpen ? mouthOpen : mouthClosed;
        }
    }

    void ShutUp()
    {
        // Stopping always leaves the mouth closed, whatever the toggle state.
        _spriteRenderer.sprite = mouthClosed;
    }
}
