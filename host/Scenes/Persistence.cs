using Cinemachine;
using System.Collections.Generic;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Yarn.Unity;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The scene that stays loaded for the whole game: the managers, the dialogue system, transitions and pause.</summary>
    public static class Persistence
    {
        [Scene("Persistence")]
        public static void Build()
        {
            Add<StartManager>("StartManager", null, s => s.loadingTransition = HostAssets.LoadingTransition);
            Add<MySceneManager>("MySceneManager");
            Add<SnapshotManager>("SnapshotManager", null, s =>
            {
                s.storyTimeline = HostAssets.Timeline;
                s.freeroamTimeline = HostAssets.FreeroamTimeline;
            });
            Add<ProgressLoaderSaver>("ProgressLoaderSaver");
            Add<CreationsManager>("CreationsManager");
            Add<TimeCapsuleManager>("TimeCapsuleManager", null, t => t.timeCapsules = FarmStory.TimeCapsules);
            Add<ElkStatsReporter>("ElkStatsReporter", null, r =>
            {
                r.progressStat = HostAssets.ProgressStat;
                r.stepsStat = HostAssets.StepsStat;
                r.interactStat = HostAssets.InteractStat;
            });
            Add<DebugControls>("DebugControls", null, d => d.testState = HostAssets.FindSnapshot("ControlsRoom"));
            Add<ScreenshotCamera>("ScreenshotCamera");
            Add<ControlsManager>("ControlsManager", null, c =>
            {
                ControlsAssets.SetUp(c);
                c.keyboardKey = Sprite.Placeholder("keyboardKey");
                c.keyboardKeyDisabled = Sprite.Placeholder("keyboardKeyDisabled");
                c.keyboardKeySmall = Sprite.Placeholder("keyboardKeySmall");
                c.keyboardKeyHighlight = Sprite.Placeholder("keyboardKeyHighlight");
            });

            Add<PlayerCharacterManager>("PlayerCharacterManager");
            BuildCameras();

            var eventSystem = Go("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            // The Rewired input module stands in for Unity's standalone one, so UI navigation
            // reads Rewired's input.
            eventSystem.AddComponent<RewiredStandaloneInputModule>();

            // The canvases carry these values across the scenes: 40 for the main menu, 50 for
            // dialogue, 60 for credits and the end title, 80 for the mission toast, 90 for pause,
            // 100 for transitions and 110 for the narrator.
            BuildTransitionCanvas();
            BuildDialogue();
            BuildNarrator();
            BuildPause();
            Showcase.Build();
        }

        /// <summary>
        /// The main camera with its brain, which shows the live virtual camera of whichever scene holds it.
        /// </summary>
        static void BuildCameras()
        {
            var main = Go("Main Camera");
            // Camera.main finds the camera by this tag.
            main.tag = "MainCamera";
            // At z -10, looking along +z, the camera sees the 2D scene at z 0 in front of it.
            main.transform.position = new Vector3(0, 0, -10);
            // Orthographic size is half the view height, so 5 gives a view 10 units tall and about
            // 17.8 wide at 16:9.
            main.AddComponent<Camera>().orthographicSize = 5f;
            // Switches between virtual cameras blend over 0.5 s, easing in and out.
            Add<CinemachineBrain>(main, b => b.m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 0.5f));
            Add<CameraManager>(main, c =>
            {
                c.gameAspectRatio = 16f / 9f;
                c.speedThreshold = 0.5f;
                c.zoomSpeedThreshold = 0.01f;
                c.distanceThreshold = 0.2f;
                c.noiseProfile = Asset<NoiseSettings>("Shake");
            });

        }

        /// <summary>
        /// The exploration cameras (outdoor, indoor, dialogue) with their manager and the dialogue camera's target group.
        /// The exploration base holds them, so each boot's manager listens to the new locations; the main menu holds a
        /// set too, as a reload from the menu ends the dialogue, which turns the dialogue camera off.
        /// </summary>
        public static void BuildExplorationCameras()
        {
            var cameras = Go("ExplorationCameras");
            // Outdoor and indoor share priority 10, so the dialogue camera's 20 wins whenever it
            // is live alongside either. Smaller sizes frame closer: 6, then 4, then 3.5.
            var outdoor = VirtualCamera("CM Outdoor", cameras.transform, 6f, 10);
            var indoor = VirtualCamera("CM Indoor", cameras.transform, 4f, 10);
            var dialogue = VirtualCamera("CM Dialogue", cameras.transform, 3.5f, 20);
            var group = Add<CinemachineTargetGroup>("DialogueTargetGroup", cameras.transform);
            // The dialogue camera follows the target group's transform, so it frames whatever the
            // group holds.
            dialogue.Follow = group.transform;
            Add<DialogueCamera>(cameras, d =>
            {
                d.objectRadii = 1.5f;
                d.targetGroup = group;
                d.virtualCamera = dialogue;
            });
            Add<ExplorationCameraManager>(cameras, m =>
            {
                m.camOutdoor = outdoor;
                m.camIndoor = indoor;
                m.camDialogue = dialogue;
            });
        }

        /// <summary>A virtual camera that keeps its follow target centred; off until the code turns it on.</summary>
        static CinemachineVirtualCamera VirtualCamera(string name, Transform parent, float size, int priority)
        {
            var go = Go(name, parent);
            // Each virtual camera starts at the main camera's z of -10.
            go.transform.position = new Vector3(0, 0, -10);
            go.AddComponent<CinemachineFramingTransposer>();
            return Add<CinemachineVirtualCamera>(go, v =>
            {
                // The size argument enters the lens as its orthographic size. The lens also takes
                // 40 as the field of view and 0.1..5000 as the clip range.
                v.m_Lens = new LensSettings(40f, size, 0.1f, 5000f);
                v.m_Priority = priority;
                v.enabled = false;
            });
        }

        static void BuildTransitionCanvas()
        {
            var canvas = Canvas("TransitionCanvas", null, 100);
            var image = Image("TransitionImage", canvas.transform, "TransitionImage");
            // The image starts fully transparent, so it hides nothing until a transition tints it.
            image.color = Color.clear;
            var dream = Ui("DreamTransition", canvas.transform, false);
            var loading = Image("LoadingImage", canvas.transform, "LoadingIndicator", false).gameObject;
            Add<TransitionCanvas>(canvas.gameObject, t =>
            {
                t.defaultTransition = HostAssets.DefaultTransition;
                t.transitionImage = image;
                t.dreamTransitionObject = dream;
                t.loadingImage = loading;
            });
        }

        static void BuildDialogue()
        {
            var dialogue = Go("Dialogue");
            // An empty array rather than null: there are no default variables.
            var storage = Add<VariableStorageElk>(dialogue, v => v.defaultVariables = new VariableStorageElk.DefaultVariable[0]);

            var uiCanvas = Canvas("DialogueCanvas", null, 50);
            var bubbles = Ui("SpeechBubbles", uiCanvas.transform);
            var normal = Bubble<SpeechBubbleNormal>("SpeechBubbleNormal", bubbles.transform);
            var offScreen = Bubble<SpeechBubbleOffScreen>("SpeechBubbleOffScreen", bubbles.transform);
            offScreen.faceImageTransform = Image("Face", offScreen.transform, "FaceCloseUp").rectTransform;
            var bubbleManager = Add<SpeechBubbleManager>(bubbles, m =>
            {
                m.rootCanvas = uiCanvas;
                m.normalBubble = normal;
                m.offScreenBubble = offScreen;
            });

            var buttonContainer = Ui("Options", uiCanvas.transform);
            Add<Elk.OptionsContainer>(buttonContainer);
            Add<VerticalLayoutGroup>(buttonContainer);
            var optionButtons = new List<Button>();
            // Four options: objects Option1..4, glyphs OptionGlyph1..4, Rewired buttons
            // Fire1..Fire4 and option numbers 0..3.
            for (int i = 0; i < 4; i++)
            {
                var go = Ui("Option" + (i + 1), buttonContainer.transform);
                Image("Glyph", go.transform, "OptionGlyph" + (i + 1));
                Text("Text", go.transform, "");
                var button = go.AddComponent<Button>();
                Add<Elk.OptionButton>(go, o => { o.rewiredButton = "Fire" + (i + 1); o.optionNum = i; });
                optionButtons.Add(button);
            }
            var continuePrompt = Image("ContinuePrompt", uiCanvas.transform, "ContinuePrompt").gameObject;
            var controls = Ui("GameControls", uiCanvas.transform).GetComponent<RectTransform>();

            var ui = Add<DialogueUIElk>(dialogue, d =>
            {
                d.speechBubbleManager = bubbleManager;
                d.continuePrompt = continuePrompt;
                d.buttonContainer = buttonContainer;
                d.optionButtons = optionButtons;
                d.gameControlsContainer = controls;
                // Auto-advance waits 1 plus 0.05 per character, so a 40-character line waits 3.
                d.textSpeed = 0.025f;
                d.commaSpeed = 0.1f;
                d.periodSpeed = 0.2f;
                d.autoTimerBaseSeconds = 1f;
                d.autoTimerSecondsPerCharacter = 0.05f;
            });
            // Listeners are added only after the dialogue UI exists, since each of them calls
            // ui.SetOption.
            for (int i = 0; i < optionButtons.Count; i++)
            {
                // Take a copy on each pass. If i were captured directly, every button would send
                // 4, the value i holds after the loop.
                int option = i;
                optionButtons[i].onClick.AddListener(() => ui.SetOption(option));
            }

            var runner = Add<DialogueRunner>(dialogue, r =>
            {
                r.variableStorage = storage;
                r.dialogueUI = ui;
                r.startAutomatically = false;
                // Only the Menu program is loaded here. With automatic start off, no node runs
                // until code starts one.
                r.yarnScripts = new[] { HostAssets.Programs["Menu"] };
            });
            Add<DialogueElk>(dialogue, d => d.dialogueRunner = runner);
            var tracker = Add<NodeVisitedTracker>(dialogue, t => Set(t, "dialogueRunner", runner));
            // The tracker hears every completed node through the runner's event.
            runner.onNodeComplete.AddListener(tracker.NodeComplete);
        }

        static T Bubble<T>(string name, Transform parent) where T : SpeechBubble
        {
            var go = Ui(name, parent);
            // Each bubble gets its own Canvas, nested under the dialogue canvas.
            go.AddComponent<Canvas>();
            go.AddComponent<Animator>();
            go.AddComponent<HorizontalLayoutGroup>();
            Image("Background", go.transform, name);
            Text("Text", go.transform, "");
            return go.AddComponent<T>();
        }

        static void BuildNarrator()
        {
            var canvas = Canvas("NarratorCanvas", null, 110);
            var text = Text("NarratorText", canvas.transform, "");
            Add<UiScaler>(text.gameObject);
            Add<Narrator>(canvas.gameObject, n =>
            {
                n.canvas = canvas;
                n.text = text;
            });
        }

        static void BuildPause()
        {
            var canvas = Canvas("PauseCanvas", null, 90);
            var content = Ui("Content", canvas.transform);
            var menuArea = Ui("MenuArea", content.transform);
            Add<VerticalLayoutGroup>(menuArea, l => l.spacing = 10);
            Add<LinkChildSelectables>(menuArea);
            var resume = MenuButton("Resume", menuArea.transform, "Menu_Resume", GenericButton.ButtonType.resume);
            MenuButton("Restart", menuArea.transform, "Menu_Restart", GenericButton.ButtonType.restart);
            MenuButton("ExitToTitle", menuArea.transform, "Menu_ExitToTitle", GenericButton.ButtonType.exitToTitle);
            Add<SubMenu>(canvas.gameObject);
            Add<Pause>(canvas.gameObject, p =>
            {
                p.topButton = resume;
                p.menuArea = menuArea;
            });
        }

        /// <summary>A menu button: a Button whose click runs its GenericButton, with a label naming a dialogue node.</summary>
        public static Button MenuButton(string name, Transform parent, string labelNode, GenericButton.ButtonType type,
            System.Action<GenericButton> setup = null)
        {
            var go = Ui(name, parent);
            Image("Background", go.transform, "ButtonBackground");
            var label = Text("Label", go.transform, labelNode ?? "");
            // Only a named node gets DialogueToText; a null node leaves the label empty.
            if (!string.IsNullOrEmpty(labelNode)) Add<DialogueToText>(label.gameObject, d => d.toUppercase = true);
            var button = go.AddComponent<Button>();
            var generic = Add<GenericButton>(go, g =>
            {
                g.buttonType = type;
                // setup runs after the button type is set, so it sees the type and may change any
                // field.
                setup?.Invoke(g);
            });
            // A click calls GenericButton.Click; nothing else is wired to the button here.
            button.onClick.AddListener(generic.Click);
            return button;
        }
    }
}
