using Cinemachine;
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;
using Action = RewiredConsts.Action;

namespace Host
{
    /// <summary>
    /// The controls jobs' room: input prompts (glyphs of the active controller), the developer's debug camera and
    /// screenshots; and the control mapper's fields for the main menu's controls sub-menu.
    /// </summary>
    public static class ControlsRoomScene
    {
        [Scene("ControlsRoom")]
        public static void Build()
        {
            var canvas = Canvas("ControlsCanvas", null, 45);
            Glyph("PromptA", canvas.transform, Action.A);
            Glyph("PromptB", canvas.transform, Action.B);
            var move = Ui("PromptMove", canvas.transform);
            var keys = Ui("Keys", move.transform);
            Glyph("Left", keys.transform, Action.HorizontalL, Pole.Negative);
            Glyph("Right", keys.transform, Action.HorizontalL);
            var stick = Glyph("Stick", move.transform, Action.HorizontalL).gameObject;
            Add<AxisDependent>(move, a => { a.action = Action.HorizontalL; a.axisObject = stick; a.nonAxisObject = keys; });

            var prompt = Canvas("ControlsPrompt", canvas.transform);
            Glyph("Glyph", prompt.transform, Action.Y);
            Text("Label", prompt.transform, "Map");
            Add<ControlsPrompt>(prompt.gameObject);

            Add<CinemachineVirtualCamera>("DebugCam", null, v =>
            {
                v.transform.position = new Vector3(0, 0, -10);
                v.Priority = 100;
                v.enabled = false;
                Add<DebugCam>(v.gameObject, d => { d.speed = 5; d.zoomSpeed = 2; });
            });
        }

        /// <summary>A prompt: a keycap (image, layout, the key's name) for the keyboard and an image for the pad's glyph.</summary>
        static ControlDependentSprite Glyph(string name, Transform parent, int action, Pole pole = Pole.Positive)
        {
            var go = Ui(name, parent);
            var keyboard = Image("Keyboard", go.transform).gameObject;
            Add<HorizontalLayoutGroup>(keyboard);
            Add<LayoutElement>(keyboard);
            Text("Key", keyboard.transform, "");
            var pad = Image("Joypad", go.transform).gameObject;
            return Add<ControlDependentSprite>(go, c =>
            {
                c.action = action;
                c.pole = pole;
                c.keyboardGlyphObject = keyboard;
                c.joypadGlyphObject = pad;
            });
        }

        /// <summary>One of the control mapper's input fields: a button with the binding's glyph (read from the field's info).</summary>
        public static void Field(string name, Transform parent, int action, ControllerType type)
        {
            var go = Ui(name, parent);
            Image("Background", go.transform, "InputFieldBackground");
            Text("Label", go.transform, name);
            go.AddComponent<Button>();
            Add<InputFieldInfo>(go, f => { f.actionId = action; f.controllerType = type; });
            Glyph("Glyph", go.transform, action).getInfoFromInputFieldInfo = true;
        }
    }
}
