/*
 * The spill stream stays upright in world space whatever the glass's tilt, while Cup sets its
 * visibility, colour and overflow-based width each frame.
 */
using UnityEngine;

namespace MiniGames.Beer
{
    public class PouringOut : MonoBehaviour
    {
        public float additionalWidthMultiplier;
        public float minWidth;
        public SpriteRenderer spriteRenderer;

        void LateUpdate()
        {
            transform.up = Vector2.up;
        }


        public void SetPour(bool enable, float width, Color color)
        {
            // Hidden at widths of .01 or less; otherwise the width is minWidth plus the overflow
            // times additionalWidthMultiplier.
            spriteRenderer.enabled = enable && width > .01f;
            spriteRenderer.color = color;
            spriteRenderer.size = new Vector2(minWidth + width * additionalWidthMultiplier, 1);
        }
    }
}
