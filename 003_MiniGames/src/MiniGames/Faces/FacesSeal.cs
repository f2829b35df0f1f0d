/*
 * A pokeable seal swaps sprites with press and release sounds, and reports a poke to Check only
 * within the frame it happened.
 */
using UnityEngine;

namespace MiniGames.Faces
{
  public class FacesSeal : FacesInteractable
  {
    public Sprite pokeSprite;
    public Sprite unpokeSprite;

    private SpriteRenderer _spriteRenderer;
    private bool _hasBeenSqueezed;

    private void Awake()
    {
      _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Poke()
    {
      _hasBeenSqueezed = true;
      _spriteRenderer.sprite = pokeSprite;
      Audio.Event("and_cave_seal_press");
    }
    
    public void UnPoke()
    {
      _spriteRenderer.sprite = unpokeSprite;
      Audio.Event("and_cave_seal_release");
    }
    
    /// <summary>
    /// The flag is cleared every frame, so Check must run after Poke and before this to see it.
    /// </summary>
    private void LateUpdate()
    {
      _hasBeenSqueezed = false;
    }

    /// <summary>
    /// Reading also clears the flag, so only the first call after a poke returns true.
    /// </summary>
    public bool Check()
    {
      var squeezed = _hasBeenSqueezed;
      _hasBeenSqueezed = false;
      return squeezed;
    }
  }
}
