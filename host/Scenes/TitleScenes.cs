/*
 * Builds three startup scenes, each on a root canvas sorted at 60. One shows a start title image,
 * with a CanvasGroup that StartTitle is given for its fade-out. One shows a chapter title whose
 * runner gets a scene length of 3. The last pairs an overlay sprite with a subtitle canvas driven
 * by SubtitleDisplayer. That scene registers its voice event's length before building, and every
 * subtitle interval ends inside that span.
 */
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The scenes at the start of Chapter 1: the start title, the chapter title and the start screen's voice with subtitles.</summary>
    public static class TitleScenes
    {
        [Scene("GDC StartTitle")]
        public static void BuildStartTitle()
        {
            var canvas = Canvas("StartTitle", null, 60);
            // StartTitle gets this group, together with its stay and fade-out times.
            var group = Add<CanvasGroup>(canvas.gameObject);
            var image = Image("StartTitleImage", canvas.transform, "startTitleImage");
            Add<StartTitle>(canvas.gameObject, t =>
            {
                t.stayTime = 2;
                t.fadeOutTime = 1;
                t.canvasGroup = group;
                t.startTitleImage = image;
            });
        }

        [Scene("Chapter1Title")]
        public static void BuildChapter1Title()
        {
            var canvas = Canvas("Chapter1Title", null, 60);
            Image("Title", canvas.transform, "chapter1Title");
            Add<Chapter1TitleSceneRunner>(canvas.gameObject, r => r.sceneLength = 3);
        }

        [Scene("TemporaryAudioScene")]
        public static void BuildTemporaryAudioScene()
        {
            // The voice clip's length, which the missing audio data would give.
            AkSoundEngine.eventLengths["startscreen_robin"] = 21f;
            var overlay = Sprite2D("Overlay", null, "overlaySprite");
            var canvas = Canvas("SubtitleCanvas", null, 60);
            // The subtitle text starts empty; the displayer is handed this Text to fill.
            var text = Text("Subtitle", canvas.transform, "");
            var subtitles = Add<SubtitleDisplayer>(canvas.gameObject, d =>
            {
                d.text = text;
                // The intervals 1..6, 7..12 and 13..19 never overlap, leave one unit between
                // lines, and end before the 21 registered for the clip.
                d.subtitles = new[] { Line(1, 6, "Robin_1"), Line(7, 12, "Robin_2"), Line(13, 19, "Robin_3") };
            });
            Add<TemporaryAudioScene>("TemporaryAudioScene", null, s =>
            {
                s.waitBeforeAudio = 1;
                s.waitBeforeEnableText = 1;
                s.fadeAfterAudio = 1;
                s.overlaySprite = overlay;
                s.subtitleDisplayer = subtitles;
            });
        }

        /// <summary>
        /// Builds one subtitle entry from its start time, end time and line key.
        /// </summary>
        static SubtitleDisplayer.Subtitle Line(float start, float end, string line)
            => new SubtitleDisplayer.Subtitle { startTime = start, endTime = end, line = line };
    }
}
