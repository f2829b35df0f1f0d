/*
 * Builds the title menu on a single root canvas, then links its sub-menus by reference. The files,
 * settings and main sub-menus come from SubMenuCanvas. The chapters canvas is assembled by hand,
 * and the controls sub-menu is made inside the Controls button's callback. Buttons that open a
 * menu store its SubMenu in subMenuToOpen, so every target is built before the main sub-menu that
 * points to it. MainMenu is added to the root last and given the main sub-menu. Each
 * GenericButton's behaviour comes from its ButtonType and the fields set in its configure
 * callback.
 */
using EasyBuild;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;
using static Host.Persistence;

namespace Host
{
    /// <summary>The title screen: the main menu and its sub-menus (save files, chapters, settings).</summary>
    public static class MainMenuScene
    {
        [Scene("Main Menu")]
        public static void Build()
        {
            var root = Canvas("MainMenu", null, 40);
            Persistence.BuildExplorationCameras();

            var files = SubMenuCanvas("FilesMenu", root.transform, out var filesArea);
            for (int i = 0; i < 3; i++)
            {
                // The loop variable is copied so that each callback captures its own slot;
                // capturing i directly would see its final value of 3.
                int slot = i;
                // The buttons are named File1 to File3 but use save indices 0 to 2.
                var button = MenuButton("File" + (i + 1), filesArea, null, GenericButton.ButtonType.loadSaveFile,
                    g => { g.saveFileNum = slot; g.doSave = true; });
                // The label is the first TextMeshProUGUI found under the button, and SaveFileText
                // goes on that object.
                var label = button.GetComponentInChildren<TextMeshProUGUI>();
                Add<SaveFileText>(label.gameObject, t =>
                {
                    t.saveFileNodeName = "Menu_SaveFile";
                    t.saveFileButton = button.GetComponent<GenericButton>();
                });
            }
            // This button clears save index 0, the one shown as File1, and its hide check against
            // fileNew also looks at file 0.
            MenuButton("ClearFile1", filesArea, "Menu_ClearFile", GenericButton.ButtonType.clearSaveFile,
                g => { g.clearSaveFileNum = 0; g.hideOn = GenericButton.HideOn.fileNew; g.fileNewCheckNew = 0; });
            MenuButton("Back", filesArea, "Menu_Back", GenericButton.ButtonType.back);

            // The chapter list is filled in its Start, so it stays active beside the sub-menu's first child (which the
            // sub-menu switches off at once): its buttons are there, and the top ones, when the menu first opens.
            var chaptersCanvas = Canvas("ChaptersMenu", root.transform);
            // The title is the Menu_Chapters node, converted to upper case.
            Add<DialogueToText>(Text("Title", chaptersCanvas.transform, "Menu_Chapters").gameObject, d => d.toUppercase = true);
            var list = Ui("Snapshots", chaptersCanvas.transform);
            Add<VerticalLayoutGroup>(list, l => l.spacing = 10);
            Add<LinkChildSelectables>(list);
            Add<FillSnapshotButtons>(list, f =>
            {
                f.chapterNum = 0;
                // The snapshot button is built as a separate asset with no parent and no label
                // node. FillSnapshotButtons receives it as the prefab to fill chapter 0's list.
                f.buttonPrefab = Engine.BuildAsset(() => MenuButton("SnapshotButton", null, null, GenericButton.ButtonType.startFromSpecificSnapshot).gameObject);
            });
            MenuButton("Back", chaptersCanvas.transform, "Menu_Back", GenericButton.ButtonType.back);
            var chapters = Add<SubMenu>(chaptersCanvas.gameObject);

            var settings = SubMenuCanvas("SettingsMenu", root.transform, out var settingsArea);
            // The music volume slider runs continuously from 0 to 1.
            SettingSlider("MusicSlider", settingsArea, "Menu_Music", SettingsManager.Setting.masterVolume, 0, 1, false);
            SettingSlider("EffectsSlider", settingsArea, "Menu_Effects", SettingsManager.Setting.sfxVolume, 0, 1, false);
            // UI scale is limited to whole numbers from 0 to 4, giving five steps.
            SettingSlider("UiScaleSlider", settingsArea, "Menu_UiScale", SettingsManager.Setting.uiScale, 0, 4, true);
            MenuButton("English", settingsArea, "Menu_English", GenericButton.ButtonType.language, g => g.language = Language.en);
            MenuButton("Dansk", settingsArea, "Menu_Dansk", GenericButton.ButtonType.language, g => g.language = Language.da);
            // The controls sub-menu is created from this callback and parented to the root, beside
            // the other sub-menus.
            MenuButton("Controls", settingsArea, "Menu_Controls", GenericButton.ButtonType.openSubMenu, g => g.subMenuToOpen = ControlsSubMenu(root.transform));
            MenuButton("EraseAllData", settingsArea, "Menu_EraseAllData", GenericButton.ButtonType.eraseAllData);
            // Leaving settings saves, which keeps the volume, scale and language choices.
            MenuButton("Back", settingsArea, "Menu_Back", GenericButton.ButtonType.back, g => g.doSave = true);

            // The main sub-menu is built last because its buttons need files, chapters and
            // settings to exist already.
            var main = SubMenuCanvas("MainSubMenu", root.transform, out var mainArea);
            // Continue is hidden in the newGame case.
            MenuButton("Continue", mainArea, "Menu_Continue", GenericButton.ButtonType.continueGame, g => g.hideOn = GenericButton.HideOn.newGame);
            MenuButton("NewGame", mainArea, "Menu_NewGame", GenericButton.ButtonType.openSubMenu, g => g.subMenuToOpen = files);
            MenuButton("Chapters", mainArea, "Menu_Chapters", GenericButton.ButtonType.openSubMenu, g => g.subMenuToOpen = chapters);
            MenuButton("Settings", mainArea, "Menu_Settings", GenericButton.ButtonType.openSubMenu, g => g.subMenuToOpen = settings);
            MenuButton("Credits", mainArea, "Menu_Credits", GenericButton.ButtonType.scene, g => g.sceneName = "Credits");
            // Marked for removal in release builds unless showAnywayIfCodeIsUsed applies.
            MenuButton("DebugSnapshot", mainArea, "Menu_DebugSnapshot", GenericButton.ButtonType.startFromDebugSnapshot,
                g => { g.removeInReleaseBuild = true; g.showAnywayIfCodeIsUsed = true; });
            MenuButton("Exit", mainArea, "Menu_Exit", GenericButton.ButtonType.exit);

            // The highlighter is a sibling of the sub-menus under the root, not inside any one of
            // them.
            var highlighter = Image("MenuHighlighter", root.transform, "MenuHighlighter");
            Add<MenuHighlighter>(highlighter.gameObject, h => { h.lerp = 0.5f; h.extraSize = new Vector2(20, 10); });

            // "V0.0" is the starting text that VersionNumberText works from.
            var version = Text("VersionNumber", root.transform, "V0.0");
            Add<VersionNumberText>(version.gameObject);
            var watermark = Ui("Watermark", root.transform);
            Text("Text", watermark.transform, "");
            // ForceValidate runs inside the configure callback, after the Text child above exists.
            Add<Watermark>(watermark, w => w.ForceValidate());

            Add<MainMenu>(root.gameObject, m => m.mainSubMenu = main);
        }

        /// <summary>A sub-menu: a canvas whose first child holds the buttons, linked top to bottom.</summary>
        static SubMenu SubMenuCanvas(string name, Transform parent, out Transform area)
        {
            // No sort order is given here, unlike the root canvas at 40.
            var canvas = Canvas(name, parent);
            var content = Ui("Content", canvas.transform);
            Add<VerticalLayoutGroup>(content, l => l.spacing = 10);
            Add<LinkChildSelectables>(content);
            area = content.transform;
            // SubMenu is added only after Content, so Content is already the canvas's first child.
            return Add<SubMenu>(canvas.gameObject);
        }

        /// <summary>The controls sub-menu: Rewired's control mapper over the rebindable fields.</summary>
        static SubMenu ControlsSubMenu(Transform parent)
        {
            var controls = SubMenuCanvas("ControlsSubMenu", parent, out var content);
            // Actions A and B each get a keyboard field and a joystick field, making four fields
            // in total.
            foreach (var (action, label) in new[] { (RewiredConsts.Action.A, "Interact"), (RewiredConsts.Action.B, "Back") })
            {
                ControlsRoomScene.Field(label + " Keyboard", content, action, Rewired.ControllerType.Keyboard);
                ControlsRoomScene.Field(label + " Joystick", content, action, Rewired.ControllerType.Joystick);
            }
            MenuButton("Back", content, "Menu_Back", GenericButton.ButtonType.back, g => g.doSave = true);
            // The control mapper goes on the content object after all of its fields and the Back
            // button.
            Add<Rewired.UI.ControlMapper.ControlMapper>(content.gameObject);
            controls.controlControlMapper = true;
            return controls;
        }

        static void SettingSlider(string name, Transform parent, string labelNode, SettingsManager.Setting setting, float min, float max, bool whole)
        {
            var go = Ui(name, parent);
            var label = Text("Label", go.transform, labelNode);
            Add<DialogueToText>(label.gameObject);
            Image("Fill", go.transform, "SliderFill");
            // The whole flag maps straight to wholeNumbers, so the UI scale slider snaps to
            // integers.
            Add<Slider>(go, s => { s.minValue = min; s.maxValue = max; s.wholeNumbers = whole; });
            // CustomSlider ties the slider to the given SettingsManager setting.
            Add<CustomSlider>(go, c => c.setting = setting);
        }
    }
}
