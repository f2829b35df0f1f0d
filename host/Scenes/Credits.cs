/*
 * Builds two canvas scenes, both passing 60 to Canvas. The credits scene fixes the root canvas
 * rect at 1920×1080 and puts a 1920×1400 content block inside it. A CreditsScroller moves that
 * content and is given the root rect. The Credits component receives the dedication object, the
 * scroller and its wait and stay times. The end title stacks a background, two cloud layers, a
 * hand and two speech bubbles, each with its own animation component.
 */
using DG.Tweening;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The credits (a dedication, then the scrolling credits) and the end title (clouds, a hand and speech bubbles).</summary>
    public static class CreditsScenes
    {
        [Scene("Credits")]
        public static void Build()
        {
            var canvas = Canvas("Credits", null, 60);
            var root = canvas.GetComponent<RectTransform>();
            // The root rect is given a fixed 1920×1080 size, and the scroller works against this
            // rect.
            root.sizeDelta = new Vector2(1920, 1080);
            Image("Background", canvas.transform, "creditsBackground").color = Color.black;
            var dedication = Image("DedicationToFreddie", canvas.transform, "dedicationToFreddie").gameObject;
            var content = Ui("CreditsContent", canvas.transform);
            // The content is 320 units taller than the root, so it cannot be seen all at once and
            // has to scroll.
            content.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1400);
            Image("CreditsText", content.transform, "creditsText");
            var scroller = Add<CreditsScroller>(content, s => { s.scrollSpeed = 300; s.rootRectTransform = root; });
            // Times given: 1 s before the dedication, 3 s on it, 1 s after it and 1 s after the
            // credits.
            Add<Credits>(canvas.gameObject, c =>
            {
                c.waitBeforeFreddie = 1;
                c.dedicationToFreddie = dedication;
                c.freddieStayTime = 3;
                c.waitAfterFreddie = 1;
                c.creditsScroller = scroller;
                c.waitAfterCredits = 1;
            });
        }

        [Scene("End Title Movable")]
        public static void BuildEndTitle()
        {
            var canvas = Canvas("EndTitle", null, 60);
            Add<EndTitle>(canvas.gameObject);
            Image("Background", canvas.transform, "endTitleBackground");
            // The two cloud layers get different offsets, -120 and 200 on x, over the same 30 s.
            Cloud("CloudsBack", canvas.transform, new Vector2(-120, 0));
            Cloud("CloudsFront", canvas.transform, new Vector2(200, 0));
            Add<EndTitleHand>(Image("Hand", canvas.transform, "endTitleHand").gameObject);
            // The bubbles get delays of 1.5 s and 3 s, so the left one comes before the right.
            Bubble("SpeechBubbleLeft", canvas.transform, 1.5f);
            Bubble("SpeechBubbleRight", canvas.transform, 3f);
        }

        /// <summary>
        /// The image's sprite is named after the object, so the cloud's name must match its sprite.
        /// </summary>
        static void Cloud(string name, Transform parent, Vector2 distance)
            => Add<EndTitleClouds>(Image(name, parent, name).gameObject, c =>
            {
                c.animationTime = 30;
                c.moveDistance = distance;
                c.animationCurve = Curve(0, 0, 1, 1);
            });

        static void Bubble(string name, Transform parent, float delay)
            => Add<EndTitleSpeechBubble>(Image(name, parent, name).gameObject, b =>
            {
                b.delay = delay;
                b.animationTime = 0.5f;
                // OutBack is the ease used over the 0.5 s pop animation.
                b.ease = Ease.OutBack;
                b.audioEventPop = "endtitle_bubble_pop";
                b.audioEventPointerEnter = "endtitle_bubble_enter";
                b.audioEventPointerExit = "endtitle_bubble_exit";
            });
    }
}
