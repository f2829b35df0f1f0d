/*
 * Builds a text snapshot of what is on screen as a lazy sequence of one-line strings. It covers
 * visible texts, images, sprites and sliders, map markers, the selected UI object, the main camera
 * and its live virtual camera, characters and the speech bubble, the cursor, the player and the
 * state of several minigame objects. UI items pass through Visible, which checks alpha, a
 * flattened scale, the enabled state and every ancestor CanvasGroup and Canvas. Path names each
 * item by its last three transform names. Numbers use the invariant culture, so the output does
 * not change with the machine's locale. Because Collect is an iterator, the scene is searched
 * again each time the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>The host's `look`: every active, visible text and sprite or image, and the active camera.</summary>
    public static class ScreenLines
    {
        public static IEnumerable<string> Collect()
        {
            // Line breaks become " / " so that each item stays on one output line; only TMP texts
            // get the scale suffix from Scaled.
            foreach (var t in Object.FindObjectsOfType<TMPro.TMP_Text>())
                if (Visible(t, t.color.a) && !string.IsNullOrWhiteSpace(t.text))
                    yield return "text  " + Path(t) + ": " + t.text.Replace("\n", " / ") + Scaled(t);
            foreach (var t in Object.FindObjectsOfType<UnityEngine.UI.Text>())
                if (Visible(t, t.color.a) && !string.IsNullOrWhiteSpace(t.text))
                    yield return "text  " + Path(t) + ": " + t.text.Replace("\n", " / ");
            foreach (var i in Object.FindObjectsOfType<UnityEngine.UI.Image>())
                if (Visible(i, i.color.a) && i.sprite != null)
                    yield return "image " + Path(i) + ": " + i.sprite.name;
            // Sprites skip Visible, so no scale or ancestor checks apply to them; " (black)" marks
            // a tint whose r+g+b is below 0.01, e.g. (0, 0, 0.005) sums to 0.005.
            foreach (var s in Object.FindObjectsOfType<SpriteRenderer>())
                if (s.enabled && s.gameObject.activeInHierarchy && s.color.a > 0 && s.sprite != null)
                    yield return "sprite " + Path(s) + ": " + s.sprite.name + (s.color.r + s.color.g + s.color.b < 0.01f ? " (black)" : "");
            // A slider passes alpha 1, so only its scale, enabled state and ancestors decide;
            // "0.##" turns 0.333 into "0.33" and 1 into "1".
            foreach (var s in Object.FindObjectsOfType<UnityEngine.UI.Slider>())
                if (Visible(s, 1))
                    yield return "slider " + Path(s) + ": " + s.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
            // The cast needs each marker to sit on a RectTransform.
            foreach (var m in Object.FindObjectsOfType<WorldMapFollowTarget>())
                if (m.isActiveAndEnabled)
                    yield return "marker " + m.name + " at " + ((RectTransform)m.transform).anchoredPosition;
            // With no event system there is nothing selected and no selection line.
            var selected = UnityEngine.EventSystems.EventSystem.current ? UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject : null;
            // Each active MenuHighlighter appends its own ", highlight at" part, so two
            // highlighters give two parts and none gives none.
            if (selected != null)
                yield return "selected " + Path(selected.transform) + LabelOf(selected) + " at " + selected.transform.position
                    + string.Concat(Object.FindObjectsOfType<MenuHighlighter>().Where(h => h.isActiveAndEnabled).Select(h => ", highlight at " + h.transform.position));
            var cam = Camera.main;
            if (cam != null)
            {
                var brain = cam.GetComponent<Cinemachine.CinemachineBrain>();
                var live = brain != null ? brain.ActiveVirtualCamera : null;
                // The live virtual camera is named only when the main camera has a brain that
                // reports one; the size is added only for orthographic cameras.
                yield return "camera " + cam.name + (live != null ? " live " + live.VirtualCameraGameObject.name : "")
                    + " at " + cam.transform.position + (cam.orthographic ? " size " + cam.orthographicSize.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : "");
            }
            foreach (var line in DialogueLines()) yield return line;
            var module = UnityEngine.EventSystems.EventSystem.current ? UnityEngine.EventSystems.EventSystem.current.currentInputModule : null;
            // The cursor line is always produced; the UI input part is dropped when there is no
            // event system.
            yield return "cursor " + (Cursor.visible ? "shown" : "hidden") + " " + Cursor.lockState
                + (module != null ? ", UI input " + (module.enabled ? "on" : "off") : "");
            var player = PlayerCharacterManager.instance ? PlayerCharacterManager.instance.currentPlayerCharacter : null;
            if (player != null) yield return "player " + player.name + " at " + (Vector2)player.transform.position + " facing " + player.direction;
            foreach (var h in Object.FindObjectsOfType<MiniGames.BottleGame.Hand>())
                if (h.isActiveAndEnabled) yield return "hand at " + (Vector2)h.transform.localPosition;
            // The "0" format rounds to a whole number, e.g. -152.6 gives "-153".
            foreach (var p in Object.FindObjectsOfType<MiniGames.BottleGame.ParchmentSystem>())
                if (p.isActive) yield return "parchment scrolled " + ((RectTransform)p.parchment).anchoredPosition.y.ToString("0", System.Globalization.CultureInfo.InvariantCulture);
            foreach (var n in Object.FindObjectsOfType<MiniGames.Stitch.StitchNeedle>())
                if (n.isActiveAndEnabled) yield return "needle " + n.state + " at " + (Vector2)n.transform.position;
            // A line needs at least two points, and only its first and last are reported.
            foreach (var l in Object.FindObjectsOfType<LineRenderer>())
                if (l.enabled && l.gameObject.activeInHierarchy && l.positionCount > 1)
                    yield return "line " + Path(l) + ": " + (Vector2)l.GetPosition(0) + " to " + (Vector2)l.GetPosition(l.positionCount - 1);
            var hook = MiniGames.Fishing.FishingHook.instance;
            // Each hooked FishingHookable adds ", holds" and its name.
            if (hook != null) yield return "hook " + hook.state + " at " + (Vector2)hook.transform.position + (hook.isWater ? " in water" : "")
                + string.Concat(Object.FindObjectsOfType<MiniGames.Fishing.FishingHookable>().Where(h => h.isHooked).Select(h => ", holds " + h.name));
        }

        /// <summary>The other characters (place, facing and arms) and, while it shows, the speech bubble: whose it is and where, with the speaker's anchor on screen or the head camera's face.</summary>
        static IEnumerable<string> DialogueLines()
        {
            var player = PlayerCharacterManager.instance ? PlayerCharacterManager.instance.currentPlayerCharacter : null;
            // The player is left out by reference, and a missing arm is filtered out by Unity's
            // bool check, so one arm gives a single position with no " and ".
            foreach (var c in Object.FindObjectsOfType<NpcCharacter>())
                if (c != player) yield return "npc " + c.name + " at " + (Vector2)c.transform.position + " facing " + c.direction + ", arms at " + string.Join(" and ", new[] { c.armL, c.armR }.Where(a => a).Select(a => (Vector2)a.transform.position));
            var bubbles = SpeechBubbleManager.instance;
            var speaker = DialogueAgent.currentSpeaker;
            // A bubble line needs the manager, a visible bubble and a current speaker; without all
            // three only the npc lines are produced.
            if (bubbles == null || !bubbles.isVisible || speaker == null) yield break;
            // The off-screen type reads the off-screen bubble's position and every other type
            // reads the normal bubble's.
            var rect = (bubbles.currentType == SpeechBubbleType.offScreen ? (SpeechBubble)bubbles.offScreenBubble : bubbles.normalBubble).GetComponent<RectTransform>();
            // Off-screen bubbles add the head camera's position; the others add the speaker's
            // anchor projected through Camera.main into screen pixels.
            yield return "bubble " + bubbles.currentType + " of " + speaker.name + " at " + rect.anchoredPosition + (bubbles.currentType == SpeechBubbleType.offScreen
                ? (HeadCamera.instance ? ", head camera at " + (Vector2)HeadCamera.instance.transform.position : "")
                : speaker.speechBubbleAnchor ? ", anchor on screen at " + RectTransformUtility.WorldToScreenPoint(Camera.main, speaker.speechBubbleAnchor.transform.position) : "");
        }

        /// <summary>A text drawn at another size than its own (a UI scale setting), as " (x1.15)".</summary>
        static string Scaled(Component c)
            => Mathf.Approximately(c.transform.lossyScale.y, 1f) ? "" : " (x" + c.transform.lossyScale.y.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + ")";

        static string LabelOf(GameObject go)
        {
            var label = go.GetComponentInChildren<TMPro.TMP_Text>();
            return label != null && !string.IsNullOrWhiteSpace(label.text) ? " \"" + label.text + "\"" : "";
        }

        static bool Visible(Component c, float alpha)
        {
            // An alpha at or below 0.001 hides the item, and so does a scale whose x·y area is
            // under 1e-6, e.g. x scale 0.
            if (alpha <= 0.001f || Mathf.Abs(c.transform.lossyScale.x * c.transform.lossyScale.y) < 1e-6f) return false;
            if (c is Behaviour b && !b.isActiveAndEnabled) return false;
            // The walk goes up to the root. A CanvasGroup hides the item only when it is enabled
            // with alpha near zero, and nested alphas are not multiplied, so two groups at 0.5
            // still count as visible. A disabled Canvas anywhere above also hides it.
            for (var t = c.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && group.alpha <= 0.001f) return false;
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
            }
            return true;
        }

        static string Path(Component c)
        {
            var names = new List<string>();
            // Each name is inserted at the front, so the outermost of the three comes first:
            // "Label" under "Button" under "Menu" under "Canvas" gives "Menu/Button/Label".
            for (var t = c.transform; t != null && names.Count < 3; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }
    }
}
