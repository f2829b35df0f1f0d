/*
 * Drives a sprite overlay's tint and fade from Yarn dialogue, where arguments arrive as strings.
 * Start applies the inspector color and hides the renderer if it is fully transparent. SetDarkness
 * sets the RGB at once, then fades the alpha over the given seconds, disabling the renderer again
 * when the alpha ends at zero.
 */
using Yarn.Unity;
using Sirenix.OdinInspector;
using System.Globalization;
using UnityEngine;
using DG.Tweening;

public class Darkness : MonoBehaviour
{    
    public Color darknessColor;

    SpriteRenderer _spriteRenderer;

    void Awake()
    {        
        _spriteRenderer = GetComponent<SpriteRenderer>();        
    }

    private void Start()
    {
        _spriteRenderer.color = darknessColor;

        if(darknessColor.a == 0)        
            _spriteRenderer.enabled = false;        
    }

    [YarnCommand("SetDarkness")]
    public void SetDarkness(string r, string g, string b, string a, string time)
    {
        _spriteRenderer.enabled = true;
        
        // Alpha keeps its current value so that DOFade animates from it rather than jumping.
        _spriteRenderer.color = new Color(
            float.Parse (r, CultureInfo.InvariantCulture.NumberFormat),
            float.Parse (g, CultureInfo.InvariantCulture.NumberFormat),
            float.Parse (b, CultureInfo.InvariantCulture.NumberFormat),
            _spriteRenderer.color.a);

        Debug.Log(float.Parse (a, CultureInfo.InvariantCulture.NumberFormat));
        Debug.Log(a);

        // Stops any running tween on this renderer so two fades never fight over the alpha.
        _spriteRenderer.DOKill();

        // Invariant culture makes "0.5" parse as one half whatever the player's locale.
        _spriteRenderer.DOFade(float.Parse(a, CultureInfo.InvariantCulture.NumberFormat), float.Parse (time, CultureInfo.InvariantCulture.NumberFormat)).OnComplete(() => 
        { 
            if(_spriteRenderer.color.a == 0)        
                _spriteRenderer.enabled = false;        
            
            return;
        });

    }
    
}
