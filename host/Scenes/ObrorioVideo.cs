using MiniGames.ObrorioVideo;
using UnityEngine;
using UnityEngine.Video;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The video (M19): a video player with its clip, the subtitles that follow its clock, and the manager.</summary>
    public static class ObrorioVideo
    {
        [Scene("ObrorioVideo")]
        public static void Build()
        {
            var root = Go("ObrorioVideo");
            // The clip's length, which the missing video file would give.
            var player = Add<VideoPlayer>(root, v => v.clip = new VideoClip("obrorio_video", 20));
            var canvas = Canvas("SubtitleCanvas", root.transform, 60);
            var text = Text("Subtitle", canvas.transform, "");
            var subtitles = Add<SubtitleDisplayer>(canvas.gameObject, d =>
            {
                d.text = text;
                d.subtitles = new[] { Line(1, 6, "Video_1"), Line(7, 12, "Video_2"), Line(13, 19, "Video_3") };
            });
            Add<ElkVideoManager>(root, m =>
            {
                m.videoPlayer = player;
                m.subtitleDisplayer = subtitles;
                m.waitTimeBeforeFadingIn = 3;
            });
        }

        static SubtitleDisplayer.Subtitle Line(float start, float end, string line)
            => new SubtitleDisplayer.Subtitle { startTime = start, endTime = end, line = line };
    }
}
