/*
 * Comic that starts its music after fading in and plays an end chord before the base Comic ends
 * the scene.
 */
using UnityEngine;

namespace MiniGames.Comics.Jalrivo
{
    public class JalrivoComic : Comic
    {
        protected override void AfterFadeIn()
        {
            Audio.Event("jalrivo_comic_startmusic");
        }

        protected override void EndScene()
        {
            Audio.Event("jalrivo_comic_endchord");
            base.EndScene();
        }
    }
}
