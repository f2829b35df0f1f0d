/*
 * Acts as a part source that holds a prefab and shows a ghost sprite while a part can be taken.
 * TakePrefab hides the ghost when a part is spawned. Respawn, run after the drop, regrows the
 * ghost at once if the type is still under its limit, or otherwise waits for emptied to be
 * cleared.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace MiniGames.Squirrel
{
public class SquirrelPrefabMaker : MonoBehaviour
{
    public GameObject ghostSprite;
    public SpriteRenderer[] spriteRenderers;
    public GameObject prefab;
    public string type;
    public bool emptied;

    public void TakePrefab()
    {
        ghostSprite.SetActive(false);
        // Zero scale lets the 0.3 s DOScale tween in Respawn or Refill grow the ghost back from
        // nothing.
        ghostSprite.transform.localScale = new Vector3(0, 0, 1);
    }

    public IEnumerator Respawn()
    {
        if (SquirrelPlayArea.instance.PartAvailable(type))
        {
            ghostSprite.SetActive(true);
            ghostSprite.transform.DOComplete();
            ghostSprite.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
        }
        else
        {
            // emptied is cleared only when a part from this source is discarded over an
            // obstruction, so removing a placed part by picking it up does not refill the source.
            emptied = true;
            yield return new WaitUntil(() => emptied == false);
            Refill();
        }


        yield return null;
    }

    private void Refill()
    {
        ghostSprite.SetActive(true);
        ghostSprite.transform.DOComplete();
        ghostSprite.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
    }

    public void Highlight()
    {
        for (var i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].material = MaterialHolder.instance.spriteLighten;
            spriteRenderers[i].color = new Color32(200, 200, 200, 255);
        }
    }

    public void UnHighlight()
    {
        for (var i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].material = MaterialHolder.instance.spriteDefault;
            spriteRenderers[i].color = new Color32(255, 255, 255, 255);
        }
    }
}
}
