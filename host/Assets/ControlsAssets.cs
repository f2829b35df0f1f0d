using System.Linq;
using Rewired;
using Rewired.Data.Mapping;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The ControlsManager's data: a ControllerSO with a glyph per element for each pad the stand-in can plug in, and the
    /// joystick layout rule sets (the Default and the Switch layout).
    /// </summary>
    public static class ControlsAssets
    {
        public static void SetUp(ControlsManager c)
        {
            c.controllers = HardwareJoystickMap.Known.Select(Controller).ToArray();
            Set(c, "layoutManager_joysticks_default", JoystickLayout(RewiredConsts.Layout.Joystick.Default));
            Set(c, "layoutManager_joysticks_switch", JoystickLayout(RewiredConsts.Layout.Joystick.Switch));
        }

        /// <summary>Glyph sprites are named after the pad and the element's label, e.g. "SwitchProController_A".</summary>
        static ControllerSO Controller(HardwareJoystickMap pad)
        {
            var prefix = pad.controllerName.Replace(" ", "") + "_";
            // The pad's own elements, and the buttons the stand-in adds for actions its defaults leave off the pad.
            var extras = ReInput.controllers.Joysticks[0].ElementIdentifiers.Where(e => e.id >= 100);
            return Asset<ControllerSO>(pad.controllerName, so =>
            {
                so.controllerName = pad.controllerName;
                so.type = ControllerType.Joystick;
                so.guid = pad.hardwareGuid.ToString();
                so.glyphs = pad.elementIdentifiers.Concat(extras).Select(e =>
                {
                    var name = prefix + e.name.Replace(" ", "");
                    return new Glyph
                    {
                        elementId = e.id, elementName = e.name,
                        sprite = Sprite.Placeholder(name), spriteSmall = Sprite.Placeholder(name + "_small"),
                        spriteDisabled = Sprite.Placeholder(name + "_disabled"), spriteHighlight = Sprite.Placeholder(name + "_highlight"),
                    };
                }).ToArray();
            });
        }

        static ControllerMapLayoutManager.RuleSet JoystickLayout(int layoutId) => new ControllerMapLayoutManager.RuleSet
        {
            rules = { new ControllerMapLayoutManager.Rule { controllerType = ControllerType.Joystick, layoutId = layoutId } }
        };
    }
}
