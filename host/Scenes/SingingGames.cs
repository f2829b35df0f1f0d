using System;
using System.Linq;
using MiniGames;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The three singing games (M2 karaoke, M3 dream, M4 flashback): the singers, the music-driven repeater (the
    /// player's voice on press, the answering voice one hypermeasure later, the prompt shown in singing time), the
    /// input handler (Fire1..Fire4), the button prompts that flash, the notes that punch on the answer, the blackout.
    /// </summary>
    public static class SingingGames
    {
        [Scene("KaraokeSinging")]
        public static void BuildKaraoke()
        {
            var root = Go("KaraokeScene");
            Characters.Npc("Frigg", root.transform, new Vector3(-2, 0), false);
            Characters.Npc("Beth", root.transform, new Vector3(2, 0), false);
            var buttons = Buttons<MiniGames.Karaoke.SingingButtonReactor>(root.transform);
            var notes = Notes<MiniGames.Karaoke.SingingSimpleReactor>(root.transform);
            var prompt = Add<MiniGames.Karaoke.SingingShowHideReactor>(buttons[0].transform.parent.gameObject);
            var repeater = Repeater(root.transform, prompt,
                Voice<MiniGames.Karaoke.SingingBethReactor>(root.transform, "Frigg", r => { r.characterName = "Frigg"; r.eventBase = "goodbye_frigg_normal_"; r.singingTime = 0.5f; r.subreactors = buttons; }),
                Voice<MiniGames.Karaoke.SingingBethReactor>(root.transform, "Beth", r => { r.singingTime = 0.5f; r.subreactors = notes; }));
            var mic = Sprite2D("Mic", root.transform, "mic", new Vector3(-1.6f, 1f));
            Add<MiniGames.Karaoke.SingingInputHandler>("SingingInput", root.transform, h =>
            {
                h.reactorRepeater = repeater;
                h.pressReactor = repeater;
                h.releaseReactor = Add<MiniGames.Karaoke.SingingSimpleReactor>(mic.gameObject);
            });
            var blackout = Blackout(root.transform);
            Add<MiniGames.Karaoke.KaraokeSingingGameManager>("KaraokeSingingGameManager", root.transform, m =>
            {
                m.singingReactorRepeater = repeater;
                m.blackout = blackout;
            });
        }

        [Scene("DreamSinging")]
        public static void BuildDream()
        {
            var root = Go("DreamScene");
            Characters.Npc("Frigg", root.transform, new Vector3(-2, 0), false);
            Characters.Npc("Gelk", root.transform, new Vector3(2, 0), false);
            Characters.Npc("Jalrivo", root.transform, new Vector3(0, 2), false);
            var (repeater, blackout) = SingingRig(root.transform, "Frigg", "Gelk");
            Add<MiniGames.Singing.DreamSingingGameManager>("DreamSingingGameManager", root.transform, m =>
            {
                m.singingReactorRepeater = repeater;
                m.blackout = blackout;
            });
        }

        [Scene("FlashbackSinging")]
        public static void BuildFlashback()
        {
            var root = Go("FlashbackScene");
            // The room, with the spots Leeroy walks to (he goes to the third).
            var room = Go("Flashback", root.transform);
            Add<ObjectLocation>(room, o => Set(o, "_myLocation", "Flashback"));
            var spots = Add<HotspotHolder>("Hotspots", room.transform, h => h.lookupMethod = HotspotHolder.LookupMethod.location);
            for (int i = 0; i < 3; i++)
                Add<Hotspot>("Hotspot" + i, spots.transform).transform.position = new Vector3(-4 + 3 * i, -1);
            Characters.Npc("Freddie", root.transform, new Vector3(-1, 0), false, "Flashback");
            Characters.Npc("Beth", root.transform, new Vector3(1, 0), false, "Flashback");
            Characters.Npc("George", root.transform, new Vector3(0, 2), false, "Flashback");
            Characters.Npc("Leeroy", root.transform, new Vector3(8, -1), false, "Flashback");
            var spot = Sprite2D("SpotR", root.transform, "spot_r", new Vector3(4, 0)).gameObject;
            var (repeater, blackout) = SingingRig(root.transform, "Beth", "Freddie");
            Add<MiniGames.Singing.FlashbackSingingGameManager>("FlashbackSingingGameManager", root.transform, m =>
            {
                m.spotR = spot;
                m.singingReactorRepeater = repeater;
                m.blackout = blackout;
            });
        }

        /// <summary>The dream and flashback rig (MiniGames.Singing reactors): the player's singer and the answering one.</summary>
        static (SingingReactorRepeater, SpriteRenderer) SingingRig(Transform root, string singer, string answerer)
        {
            var buttons = Buttons<MiniGames.Singing.SingingButtonReactor>(root);
            var notes = Notes<MiniGames.Singing.SingingSimpleReactor>(root);
            var prompt = Add<MiniGames.Singing.SingingShowHideReactor>(buttons[0].transform.parent.gameObject);
            var repeater = Repeater(root, prompt,
                Voice<MiniGames.Singing.SingingAnnieReactor>(root, singer, r => { r.characterName = singer; r.eventBase = "goodbye_" + singer.ToLowerInvariant() + "_normal_"; r.singingTime = 0.5f; r.subreactors = buttons; }),
                Voice<MiniGames.Singing.SingingAnnieReactor>(root, answerer, r => { r.characterName = answerer; r.singingTime = 0.5f; r.subreactors = notes; }));
            var mic = Sprite2D("Mic", root, "mic", new Vector3(0, -2f));
            Add<MiniGames.Singing.SingingInputHandler>("SingingInput", root, h =>
            {
                h.reactorRepeater = repeater;
                h.pressReactor = repeater;
                h.releaseReactor = Add<MiniGames.Singing.SingingSimpleReactor>(mic.gameObject);
            });
            return (repeater, Blackout(root));
        }

        static SingingReactorRepeater Repeater(Transform root, Reactor prompt, Reactor voice, Reactor answer)
            => Add<SingingReactorRepeater>("SingingReactorRepeater", root, r =>
            {
                r.barsInHyperMeasure = 4;
                r.playNoteReactor = voice;
                r.playNoteAnswerReactor = answer;
                r.switchReactor = prompt;
            });

        static T Voice<T>(Transform root, string singer, Action<T> setup) where T : Reactor => Add(singer + "Voice", root, setup);

        /// <summary>The four button prompts (Fire1..Fire4) under the prompt that shows in singing time.</summary>
        static Reactor[] Buttons<T>(Transform root) where T : Reactor
        {
            var prompt = Go("SingPrompt", root);
            prompt.transform.localPosition = new Vector3(0, -3);
            return Enumerable.Range(0, 4).Select(i => (Reactor)Add<T>(
                Sprite2D("Fire" + (i + 1), prompt.transform, "button_fire" + (i + 1), new Vector3(-1.5f + i, 0)).gameObject)).ToArray();
        }

        /// <summary>A note per pitch above the answering singer, punched when it sings that note.</summary>
        static Reactor[] Notes<T>(Transform root) where T : Reactor
            => Enumerable.Range(0, 4).Select(i => (Reactor)Add<T>(
                Sprite2D("Note" + (i + 1), root, "note_" + (i + 1), new Vector3(-1.5f + i, 3.5f)).gameObject)).ToArray();

        static SpriteRenderer Blackout(Transform root)
        {
            var blackout = Sprite2D("Blackout", root, "blackout");
            blackout.color = Color.clear;
            blackout.transform.localScale = new Vector3(40, 25, 1);
            return blackout;
        }
    }
}
