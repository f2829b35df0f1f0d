using System.Linq;
using Cinemachine;
using DG.Tweening;
using MiniGames.Drinking;
using TMPro;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The drinking card game (M1): the host Sue reveals cards, the player (Frigg) plays the matching one with
    /// Fire1..Fire4, two others dance along; the DRINK splash, the button prompts and the music-driven controller.
    /// </summary>
    public static class DrinkingGame
    {
        [Scene("DrinkingGame")]
        public static void Build()
        {
            var sue = Character("Sue", new Vector3(0, 1.5f, 0));
            Character("Frigg", new Vector3(0, -2.5f, 0));
            Character("Beth", new Vector3(-4, 0, 0));
            Character("Jalrivo", new Vector3(4, 0, 0));
            // Where Sue's eyes point: DrinkingSueLook0..3 (down, right, left, up), as the directions.
            var looks = new[] { Vector3.down, Vector3.right, Vector3.left, Vector3.up };
            for (int i = 0; i < 4; i++)
                Add<LookAt>("DrinkingSueLook" + i, null, l => l.transform.position = sue.transform.position + looks[i] * 3);

            var master = Add<DrinkingGameMaster>(Go("SueCards"), m =>
            {
                Props(m, "Sue", 0.25f, Cards(m.transform, 5, true));
                m.blinkTime = 0.1f;
            });
            var player = Add<DrinkingPlayer>(Go("FriggCards"), p => Props(p, "Frigg", 0.15f, Cards(p.transform, 4, false)));
            player.transform.position = new Vector3(0, -1.5f, 0);

            var drinkGo = Go("Drink");
            drinkGo.transform.position = new Vector3(0, 3.5f, 0);
            var splash = Go("Splash", drinkGo.transform);
            var splashAnimator = Add<Animator>(splash);
            var splashText = Add<TextMeshPro>(Go("Text", splash.transform), t => t.text = "");
            Add<SplashAnimation>(splash, s => { s.animator = splashAnimator; s.text = splashText; });
            var drink = Add<DrinkingDrink>(drinkGo, d =>
            {
                d.drink = "Drinking_Drink";
                d.slowDrink = "Drinking_SlowDrink";
                d.rounds = new[] { "Drinking_Round1", "Drinking_Round2", "Drinking_Round3", "Drinking_Round4", "Drinking_End" };
            });

            var others = Add<DrinkingOtherCharacters>("OtherCharacters", null, o => o.characterNames = new[] { "Beth", "Jalrivo" });
            var background = Sprite2D("Background", null, "drinking_background");

            var controller = Go("DrinkingGameController");
            controller.AddComponent<AudioSource>();
            Add<DrinkingGameController>(controller, c =>
            {
                c.drink = drink;
                c.gameMaster = master;
                c.player = player;
                c.background = background;
                c.drinkingOtherCharacters = others;
            });

            // The button prompts: Fire1..Fire4 (actions 6..9), placed by DrinkingButtonLayout for the active controller.
            var canvas = Canvas("PromptCanvas", null, 5);
            var layout = Ui("ButtonLayout", canvas.transform);
            for (int i = 0; i < 4; i++)
            {
                var prompt = Ui("Fire" + (i + 1), layout.transform);
                var joypad = Image("Joypad", prompt.transform).gameObject;
                var keyboard = Image("Keyboard", prompt.transform).gameObject;
                Add<UnityEngine.UI.HorizontalLayoutGroup>(keyboard);
                Text("Key", keyboard.transform, "");
                int action = RewiredConsts.Action.Fire1 + i;
                Add<ControlDependentSprite>(prompt, c =>
                {
                    c.action = action;
                    c.joypadGlyphObject = joypad;
                    c.keyboardGlyphObject = keyboard;
                });
            }
            Add<DrinkingButtonLayout>(layout);
        }

        static void Props(DrinkingCharacter c, string name, float revealTime, DrinkingCard[] cards)
        {
            c.cards = cards;
            c.characterName = name;
            c.cardRevealTime = revealTime;
            c.cardRevealEase = Ease.OutBack;
            c.hideCardTime = 0.2f;
            c.hideCardEase = Ease.InQuad;
            c.cardPrefabs = new DrinkingCard[0];
        }

        /// <summary>
        /// The cards under a holder, hidden by it at start: card i is played with Fire(i+1); card 4 is the empty
        /// card that asks for no press. The host's cards carry a speech bubble.
        /// </summary>
        static DrinkingCard[] Cards(Transform holder, int count, bool withBubble)
        {
            var cards = new DrinkingCard[count];
            for (int i = 0; i < count; i++)
            {
                var card = Sprite2D("Card" + i, holder, i < 4 ? "card_fire" + (i + 1) : "card_empty").gameObject;
                cards[i] = Add<DrinkingCard>(card, c =>
                {
                    if (withBubble) c.bubbleTransform = Go("Bubble", card.transform).transform;
                });
            }
            return cards;
        }

        /// <summary>
        /// A character as the drinking classes use it (found by name; animation ints and speed, expressions, eyes
        /// that look at things, the left arm, the speech bubble anchor) and as the dialogue uses a speaker.
        /// </summary>
        static NpcCharacter Character(string name, Vector3 position)
        {
            var go = Go(name);
            go.transform.position = position;
            go.AddComponent<ObjectLocation>();
            Add<Rigidbody2D>(go, r => r.bodyType = RigidbodyType2D.Kinematic);
            go.AddComponent<HumanDialogueAgent>();
            var doll = Add<Animator>(Go("Doll", go.transform));

            var faceGo = Go("Face", go.transform);
            faceGo.transform.localPosition = new Vector3(0, 1, 0);
            faceGo.AddComponent<SpriteRenderer>();
            var eyesGo = Go("Eyes", faceGo.transform);
            Add<Eyes>(eyesGo, e =>
            {
                e.pupils = Sprite2D("Pupils", eyesGo.transform, name.ToLowerInvariant() + "_pupils");
                e.lids = Sprite2D("Lids", eyesGo.transform, name.ToLowerInvariant() + "_lids");
                e.halfLids = Sprite2D("HalfLids", eyesGo.transform, name.ToLowerInvariant() + "_halflids");
                e.eyeWhites = Sprite2D("Whites", eyesGo.transform, name.ToLowerInvariant() + "_whites");
                e.lookDistance = 0.05f;
                e.blinkFreq = 4f;
                e.blinkTime = 0.15f;
                e.blinkTimeRandom = 1f;
            });
            Add<Face>(faceGo, f =>
            {
                f.eyes = eyesGo.GetComponent<Eyes>();
                f.facialExpressions = Expressions(name);
            });
            Add<LookAt>("LookAt", faceGo.transform);
            var anchor = Go("SpeechBubbleAnchor", go.transform);
            anchor.AddComponent<RectTransform>();
            anchor.transform.localPosition = new Vector3(0.5f, 2f, 0);
            anchor.AddComponent<SpeechBubbleAnchor>();
            var arm = Add<ArmAnimation>("ArmL", go.transform);

            return Add<NpcCharacter>(go, c =>
            {
                c.dollAnimator = doll;
                c.defaultAnimation = "";
                c.defaultFollow = "";
                c.armL = arm;
            });
        }

        /// <summary>The expressions the game sets on the players: :) :D :(</summary>
        static FacialExpressionBundle Expressions(string name) => Asset<FacialExpressionBundle>(name + "Expressions", b =>
        {
            b.characterName = name;
            b.facialExpressions = new[] { FacialExpressionType.normal, FacialExpressionType.veryHappy, FacialExpressionType.sad }
                .Select(t => Asset<FacialExpression>(name + "_" + t, e =>
                {
                    e.expressionType = t;
                    e.forwardClosed = Sprite.Placeholder(name.ToLowerInvariant() + "_mouth_" + t);
                    e.forwardOpen = Sprite.Placeholder(name.ToLowerInvariant() + "_mouth_" + t + "_open");
                    e.eyeType = EyeType.normal;
                })).ToArray();
        });
    }

    /// <summary>Stands in for the splash animation clip: the text shows while the animator's "splash" is on.</summary>
    public class SplashAnimation : MonoBehaviour
    {
        public Animator animator;
        public TMP_Text text;

        void LateUpdate() => text.enabled = animator.GetBool("splash");
    }
}
