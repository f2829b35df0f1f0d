using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does the engine's part: registers the scene builders and assets, runs the frame loop and carries out the
    /// typed commands (wait, key, look, quit). The tests drive the game through the same class.
    /// </summary>
    public class GameHost
    {
        readonly TextWriter _out;
        public bool quit;

        public GameHost(TextWriter output)
        {
            _out = output;
        }

        /// <summary>Resets the engine and registers what the scenes and assets need.</summary>
        public bool Boot(string snapshotName)
        {
            Engine.Reset();
            HostAssets.Register();
            Scenes.Register();
            Rewired.ReInput.RegisterActionsFrom(typeof(RewiredConsts.Action));
            StatsManager.onStatUpdated -= PrintStat;
            StatsManager.onStatUpdated += PrintStat;
            if (snapshotName != null)
            {
                var snapshot = HostAssets.FindSnapshot(snapshotName);
                if (snapshot == null)
                {
                    _out.WriteLine("Unknown snapshot '" + snapshotName + "'. Known snapshots:");
                    foreach (var s in HostAssets.AllSnapshots) _out.WriteLine("  " + s.name);
                    return false;
                }
                HostAssets.PersonalSettings.loadType = ElkLoadType.debug;
                HostAssets.PersonalSettings.debugSnapshot = snapshot;
            }
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("PreScene");
            Engine.RunFrames(1);
            return true;
        }

        public void Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return;
            switch (parts[0])
            {
                case "wait":
                    Engine.RunSeconds(Number(parts, 1, 1f));
                    break;
                case "press":
                    if (parts.Length > 1 && Rewired.ReInput.Simulate.Press(parts[1], 1)) Engine.RunFrames(2);
                    else _out.WriteLine("unknown action: " + (parts.Length > 1 ? parts[1] : ""));
                    break;
                case "hold":
                    {
                        float seconds = Number(parts, 2, 1f);
                        int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
                        // `hold Fire4+Fire1+Fire3 0.1`: the actions go down one frame after another, in order, and are let go together.
                        var actions = parts.Length > 1 ? parts[1].Split('+') : new[] { "" };
                        bool known = true;
                        for (int i = 0; i < actions.Length && known; i++)
                        {
                            known = Rewired.ReInput.Simulate.Hold(actions[i], Number(parts, 3, 1f), frames + actions.Length - 1 - i);
                            if (!known) _out.WriteLine("unknown action: " + actions[i]);
                            else if (i < actions.Length - 1) Engine.RunFrames(1);
                        }
                        if (known) Engine.RunFrames(frames + 1);
                        break;
                    }
                case "key":
                    {
                        // `key LeftAlt+R [S]`: the keys held together (from the same frame) for S seconds, or one frame.
                        var names = parts.Length > 1 ? parts[1].Split('+') : new[] { "" };
                        var keys = names.Select(n => Enum.TryParse<KeyCode>(n, true, out var k) ? k : KeyCode.None).ToArray();
                        if (keys.Contains(KeyCode.None)) { _out.WriteLine("unknown key: " + (parts.Length > 1 ? parts[1] : "")); break; }
                        int frames = parts.Length > 2 ? Math.Max(1, (int)Math.Round(Number(parts, 2, 0f) / Engine.FrameTime)) : 1;
                        foreach (var k in keys) Input.HoldKey(k, frames);
                        Engine.RunFrames(frames + 1);
                        break;
                    }
                case "pad":
                    if (parts.Length > 1 && Rewired.ReInput.Simulate.ConnectJoystick(parts[1]))
                        _out.WriteLine("pad: " + Rewired.ReInput.controllers.Joysticks[0].name + " connected");
                    else _out.WriteLine("unknown pad: " + (parts.Length > 1 ? parts[1] : ""));
                    break;
                case "cue":
                    if (parts.Length > 1) AkSoundEngine.TriggerCue(parts[1]);
                    Engine.RunFrames(1);
                    break;
                case "look":
                    Look();
                    break;
                case "quit":
                    quit = true;
                    break;
                default:
                    _out.WriteLine("unknown command: " + parts[0]);
                    break;
            }
            if (Engine.quitRequested) quit = true;
        }

        static float Number(string[] parts, int index, float fallback)
            => parts.Length > index && float.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : fallback;

        /// <summary>What is on screen: one line per active text and sprite or image, with the active camera.</summary>
        public void Look()
        {
            _out.WriteLine("--- look (t=" + Time.time.ToString("F2", CultureInfo.InvariantCulture) + ")");
            foreach (var line in Screen())
                _out.WriteLine(line);
            _out.WriteLine("---");
        }

        /// <summary>The stats backend is missing (the placeholder interface stands for it): each stat update is printed.</summary>
        static void PrintStat(Stat stat) => Console.Out.WriteLine("[stats] " + stat.id + " = " + stat.value);

        public static string[] Screen() => ScreenLines.Collect().ToArray();
    }
}
