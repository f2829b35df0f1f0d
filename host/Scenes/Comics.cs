/*
 * Builds the comic scenes, each registered under its Scene name. Runner makes a root with a
 * "Pages" holder and a transparent transition sprite, then adds the comic component T and gives it
 * the page prefabs, the holder and the sprite. Page builds each prefab inside Engine.BuildAsset:
 * it adds the art sprite and a ComicPage with default fades, empty reactor arrays and empty extra
 * strings, and only then runs the decorate callback. Because the defaults come first, any field a
 * decorator sets replaces them. Reactor, Beams and Sea are decorators shared between pages.
 */
using System;
using MiniGames.Comics;
using MiniGames.Comics.Jalrivo;
using MiniGames.Comics.Mom;
using MiniGames.Comics.MrBo;
using MiniGames.Comics.Sailing;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The comics (M12): a runner with its page prefabs, the page holder and the transition sprite over the pages. Each page
    /// prefab holds its art, its reactors (an animation with a sound) and its decorations; the A/B comics narrate each page.
    /// </summary>
    public static class ComicsScenes
    {
        [Scene("MrBoComic")]
        public static void MrBo() => Runner<MrBosComic>("MrBosComic",
            Page("mrbo_comic_page1", "MrBoComic_Page1", "mrbo_comic_page1", Color.black, p =>
            {
                // The flash and the bolt start fully transparent, so they stay invisible until the
                // storm component changes them.
                var flash = Sprite2D("Flash", p, "comic_flash");
                flash.color = Color.clear;
                var bolt = Sprite2D("Lightning", p, "mrbo_lightning_1");
                bolt.color = Color.clear;
                Add<MrBosLightning>(Go("Storm", p), l =>
                {
                    l.flash = flash;
                    l.lightning = bolt;
                    // Both sprites and strike points are given as two-entry arrays, and the two
                    // points mirror each other at x = -4 and x = 4.
                    l.sprites = new[] { Sprite.Placeholder("mrbo_lightning_1"), Sprite.Placeholder("mrbo_lightning_2") };
                    l.positions = new[] { Go("StrikeLeft", p).transform, Go("StrikeRight", p).transform };
                    l.positions[0].localPosition = new Vector3(-4, 2, 0);
                    l.positions[1].localPosition = new Vector3(4, 2, 0);
                });
                // The cloud path runs from x = 12 to x = -12 at y = 4, which is 24 units from
                // right to left.
                var start = Go("CloudStart", p).transform;
                start.localPosition = new Vector3(12, 4, 0);
                var end = Go("CloudEnd", p).transform;
                end.localPosition = new Vector3(-12, 4, 0);
                Add<MrBoCloudMover>(Go("Clouds", p), c =>
                {
                    c.startPosition = start;
                    c.endPosition = end;
                    // The clouds start inside that path, at x = 0 and x = 8.
                    c.clouds = new[] { Sprite2D("Cloud1", p, "mrbo_cloud", new Vector3(0, 4, 0)).transform,
                                       Sprite2D("Cloud2", p, "mrbo_cloud", new Vector3(8, 3, 0)).transform };
                    c.speedMultiplier = 2;
                });
            }),
            Page("mrbo_comic_page2", "MrBoComic_Page2", "mrbo_comic_page2", Color.black, p =>
            {
                // Page has already added the ComicPage before it calls this callback, so
                // GetComponent finds it, and these assignments replace its empty extras and
                // reactors.
                var page = p.GetComponent<ComicPage>();
                page.isActivatable = true;
                page.extraNode = "MrBoComic_Page2Door";
                page.extraAudioEvent = "mrbo_comic_door_open";
                page.reactors = new[] { Reactor(p, "Door", "mrbo_comic_door_creak") };
                // The closed-eyes sprite starts inactive, and only the blink component is given
                // it.
                var eyes = Sprite2D("EyesClosed", p, "mrbo_eyes_closed").gameObject;
                eyes.SetActive(false);
                // The eyes close for 0.15 s, and the gap between blinks has a minimum of 2 and a
                // maximum of 4.
                Add<MrBoBlink>(Go("Blink", p), b => { b.blinkSprite = eyes; b.blinkTime = 0.15f; b.blinkTimeOFFMin = 2; b.blinkTimeOffMax = 4; });
                Add<MrBoShaker>(Go("Shaker", p), s =>
                {
                    // Shake objects and strengths pair by index: the shutter gets 0.1 and the sign
                    // gets 0.2, so both arrays must keep the same length.
                    s.shakeObjects = new[] { Sprite2D("Shutter", p, "mrbo_shutter").transform, Sprite2D("Sign", p, "mrbo_sign").transform };
                    s.shakeStrenghts = new[] { 0.1f, 0.2f };
                    s.otherShakeInterval = 1.5f;
                });
            }),
            Page("mrbo_comic_page3", "MrBoComic_Page3", "mrbo_comic_page3", Color.white, p =>
                p.GetComponent<ComicPage>().startReactors = new[] { Reactor(p, "Candle", "mrbo_comic_candle") }));

        [Scene("MomComic")]
        public static void Mom() => Runner<MomsComic>("MomsComic",
            Page("mom_comic_page1", "MomComic_Page1", "mom_comic_page1", Color.white, p =>
            {
                // The face's starting art and the emote's idle sprite both use "mom_face_idle".
                var face = Sprite2D("MomFace", p, "mom_face_idle");
                Add<ComicEmote>(face.gameObject, e =>
                {
                    e.idleSprite = Sprite.Placeholder("mom_face_idle");
                    e.emoteSprites = new[] { Sprite.Placeholder("mom_face_smile"), Sprite.Placeholder("mom_face_wink") };
                    e.emoteDuration = 1;
                    e.emoteCooldown = 4;
                });
            }),
            Page("mom_comic_page2", "MomComic_Page2", "mom_comic_page2", Color.white, p =>
                p.GetComponent<ComicPage>().startReactors = new[] { Reactor(p, "Kettle", "mom_comic_kettle") }));

        [Scene("JalrivoComic")]
        public static void Jalrivo() => Runner<JalrivoComic>("JalrivoComic",
            Page("jalrivo_comic_page1", "JalrivoComic_Page1", "", Color.black, p => Beams(p)),
            Page("jalrivo_comic_page2", "JalrivoComic_Page2", "jalrivo_comic_page2", Color.black, p =>
            {
                Beams(p);
                p.GetComponent<ComicPage>().startReactors = new[] { Reactor(p, "Crowd", "jalrivo_comic_cheer") };
            }));

        /// <summary>The sailing comic turns on the music's cues page2, page3, page4 and end; its pages have no narration.</summary>
        [Scene("SailingComic")]
        public static void Sailing()
        {
            // Every sailing page has an empty dialogue node, and the boat angles per page are 0,
            // 10, -15 and 5.
            var comic = Runner<SailingComic>("SailingComic",
                Page("sailing_comic_page1", "", "sailing_comic_page1", Color.white, p => Sea(p, 0)),
                Page("sailing_comic_page2", "", "sailing_comic_page2", Color.white, p => Sea(p, 10)),
                Page("sailing_comic_page3", "", "sailing_comic_page3", Color.black, p =>
                {
                    Sea(p, -15);
                    var flash = Sprite2D("Flash", p, "comic_flash");
                    // This flash is hidden by disabling its renderer rather than clearing its
                    // colour as on the MrBo page.
                    flash.enabled = false;
                    // Both bolts sit under one "Lightning" object, and ComicLightning goes on that
                    // parent.
                    var bolts = Go("Lightning", p).transform;
                    Sprite2D("Bolt1", bolts, "sailing_bolt_1", new Vector3(-3, 3, 0));
                    Sprite2D("Bolt2", bolts, "sailing_bolt_2", new Vector3(3, 3, 0));
                    Add<ComicLightning>(bolts.gameObject, l => l.flash = flash);
                    p.GetComponent<ComicPage>().startReactors = new[] { Reactor(p, "Sail", "sailing_comic_sail_flap") };
                }),
                Page("sailing_comic_page4", "", "sailing_comic_page4", Color.white, p => Sea(p, 5)));
            // Runner only sets the pages, the holder and the transition, so the music event and
            // cues are filled in on the component it returns.
            comic.musicEvent = "sailing_comic_music";
            comic.page2Cue = "page2";
            comic.page3Cue = "page3";
            comic.page4Cue = "page4";
            comic.endCue = "end";
        }

        /// <summary>
        /// T must derive from Comic so that pagePrefabs, pageHolder and transitionImage are
        /// available on it.
        /// </summary>
        static T Runner<T>(string name, params ComicPage[] pages) where T : Comic
        {
            var root = Go(name);
            var holder = Go("Pages", root.transform).transform;
            var transition = Sprite2D("Transition", root.transform, "comic_transition");
            // The transition sprite starts transparent so it does not cover the first page.
            transition.color = Color.clear;
            return Add<T>(root, c => { c.pagePrefabs = pages; c.pageHolder = holder; c.transitionImage = transition; });
        }

        /// <summary>A page prefab: its art, node, sound, fades of 0.4 s through its colour; decorate adds the rest.</summary>
        static ComicPage Page(string art, string node, string audio, Color color, Action<Transform> decorate)
            => Engine.BuildAsset(() =>
            {
                // The art name serves as the prefab's object name and as the sprite of its "Art"
                // child.
                var go = Go(art);
                Sprite2D("Art", go.transform, art);
                Add<ComicPage>(go, p =>
                {
                    p.dialogueNode = node;
                    p.audioEvent = audio;
                    p.transitionToColor = color;
                    // Both fades use the same curve from (0, 0) to (1, 1).
                    p.transitionToFadeInCurve = Curve(0, 0, 1, 1);
                    p.transitionToFadeOutCurve = Curve(0, 0, 1, 1);
                    p.transitionToFadeInTime = 0.4f;
                    p.transitionToFadeOutTime = 0.4f;
                    // Empty arrays rather than null for pages that have no reactors.
                    p.startReactors = new Reactor[0];
                    p.reactors = new Reactor[0];
                    p.extraNode = "";
                    p.extraAudioEvent = "";
                });
                decorate(go.transform);
                // Add's result is not kept, so the page is fetched again with GetComponent and
                // returned as the asset.
                return go.GetComponent<ComicPage>();
            });

        /// <summary>A drawn thing that moves and sounds when the page reacts.</summary>
        static Reactor Reactor(Transform page, string name, string audio)
        {
            // The sprite name is the lower-cased object name, for example "Door" gives "door".
            var go = Sprite2D(name, page, name.ToLowerInvariant()).gameObject;
            // The Animator is added before the reactor, which is set to drive the "React"
            // parameter and play the given audio event.
            go.AddComponent<Animator>();
            return Add<AnimationReactor>(go, r => { r.parameter = "React"; r.audioEvent = audio; });
        }

        static void Beams(Transform page) => Sprite2D("Beams", page, "jalrivo_beams").gameObject.AddComponent<JalrivoBeams>();

        /// <summary>The boat rocking about its angle and two waves rolling back and forth.</summary>
        static void Sea(Transform page, float boatAngle)
        {
            // The boat's mid value is the angle passed in for the page.
            Add<ComicBoat>(Sprite2D("Boat", page, "sailing_boat").gameObject, b => b.mid = boatAngle);
            for (int i = 0; i < 2; i++)
            {
                // Wave 0 gets a curve from (0, 0) to (2, 1) and wave 1 one from (0, 0) to (2, 2);
                // PingPong makes each curve run back after time 2 instead of holding its end
                // value.
                var curve = Curve(0, 0, 2, 1 + i);
                curve.postWrapMode = WrapMode.PingPong;
                // Waves sit at (-4, -3) and (0, -4).
                Add<ComicWave>(Sprite2D("Wave" + (i + 1), page, "sailing_wave", new Vector3(-4 + 4 * i, -3 - i, 0)).gameObject, w => w.xMoveCurve = curve);
            }
        }
    }
}
