using Cinemachine;
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;
using static Host.Persistence;
using Action = RewiredConsts.Action;

namespace Host
{
    /// <summary>
    /// The controls jobs' scenes: a room with input prompts (glyphs of the active controller), the developer's debug
    /// camera and screenshots, and a controls menu whose sub-menu opens Rewired's control mapper.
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

        [Scene("Controls Menu")]
        public static void BuildMenu()
        {
            var root = Canvas("ControlsMenu", null, 40);

            var controls = Canvas("ControlsSubMenu", root.transform);
            var content = Ui("Content", controls.transform);
            foreach (var (action, label) in new[] { (Action.A, "Interact"), (Action.B, "Back") })
            {
                Field(label + " Keyboard", content.transform, action, ControllerType.Keyboard);
                Field(label + " Joystick", content.transform, action, ControllerType.Joystick);
            }
            MenuButton("Back", content.transform, "Menu_Back", GenericButton.ButtonType.back, g => g.doSave = true);
            Add<LinkChildSelectables>(content);
            Add<ControlMapper>(content);
            var controlsMenu = Add<SubMenu>(controls.gameObject, s => s.controlControlMapper = true);

            var main = Canvas("RootMenu", root.transform);
            var buttons = Ui("Content", main.transform);
            Add<LinkChildSelectables>(buttons);
            MenuButton("Controls", buttons.transform, "Menu_Controls", GenericButton.ButtonType.openSubMenu, g => g.subMenuToOpen = controlsMenu);
            MenuButton("DebugSnapshot", buttons.transform, "Menu_DebugSnapshot", GenericButton.ButtonType.startFromDebugSnapshot,
                g => { g.removeInReleaseBuild = true; g.showAnywayIfCodeIsUsed = true; });
            var mainMenu = Add<SubMenu>(main.gameObject);

            Add<MainMenu>(root.gameObject, m => m.mainSubMenu = mainMenu);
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
        static void Field(string name, Transform parent, int action, ControllerType type)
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
