using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The kiosk reset of showcase builds (on when the build parameter's automaticGameReset is): a white fade over everything.</summary>
    public static class Showcase
    {
        public static void Build()
        {
            var canvas = Canvas("ShowcaseCanvas", null, 120);
            var fade = Image("FadeImage", canvas.transform, "ShowcaseFade", false);
            fade.color = Color.white;
            Add<ShowcaseDemo>(canvas.gameObject, s => s.fadeImage = fade);
        }
    }
}
