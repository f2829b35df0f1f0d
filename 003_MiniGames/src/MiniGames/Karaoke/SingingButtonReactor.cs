/*
 * On every signal, flashes whichever SpriteRenderer or UI Image sits on the same object to white,
 * then fades it to mid grey over one second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace MiniGames.Karaoke
{
    public class SingingButtonReactor : Reactor
    {
        SpriteRenderer _spriteRenderer;
        Image _image;

        void Awake() {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _image = GetComponent<Image>();
        }

        public override Coroutine React(string signal)
        {
            if (_spriteRenderer) {
                // DOComplete ends any fade still running, so each signal restarts the flash from
                // white instead of stacking tweens.
                _spriteRenderer.DOComplete();
                _spriteRenderer.color = Color.white;
                _spriteRenderer.DOColor(new Color(0.5f, 0.5f, 0.5f, 1f), 1f);
            }

            if (_image) {
                _image.DOComplete();
                _image.color = Color.white;
                _image.DOColor(new Color(0.5f, 0.5f, 0.5f, 1f), 1f);
            }

            return null;
        }
    }
}
