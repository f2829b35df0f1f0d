/*
 * Comic with nothing to do after fade-in; EndScene only defers to the base.
 */
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Comics.MrBo
{
    public class MrBosComic : Comic
    {
        protected override void AfterFadeIn()
        {
            
        }

        protected override void EndScene()
        {   
            base.EndScene();
        }
    }
}
