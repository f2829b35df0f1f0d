/*
 * Builds the card stack scene under one root object and wires its parts to each other by direct
 * field assignment. A single card mover is shared by the deck, the stack, the player and every
 * opponent hand. The card utility holds the card prefab, which is built on first use and cached.
 * The deck is made before the stack and the hands because both take references to it. The game
 * manager's references are filled in last, once every object it points to exists.
 */
using System.Linq;
using MiniGames.Stack;
using TMPro;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The card stack party game (M7), loaded over the party: the deck and the card prefab it is dealt from, the
    /// stack with its score, Frigg's hand (bottom) and the hands of Sue, Beth and Jalrivo, each with three lives.
    /// </summary>
    public static class GelkStack
    {
        [Scene("GelkStack")]
        public static void Build()
        {
            var root = Go("GelkStack");
            var manager = Add<StackGameManager>("GameManager", root.transform);
            var mover = Add<StackCardMover>("CardMover", root.transform);
            // Reading CardPrefab here is what first builds the card asset; later reads return the
            // cached _card.
            var utility = Add<StackCardUtilClass>("CardUtility", root.transform, u => u.cardPrefab = CardPrefab);
            utility.transform.position = new Vector3(9, -1);

            var deck = Add<StackDeckBehaviour>("Deck", root.transform, d =>
            {
                d.cardUtility = utility;
                d.cardMover = mover;
                // The deck counts add up to 10+10+8+6+6+4+4 = 48 cards.
                d.ones = 10; d.twos = 10; d.threes = 8; d.fours = 6; d.minusCards = 6; d.skips = 4; d.skipAdds = 4;
                d.cardShiftedFactor = new Vector3(0.01f, 0.02f);
            });
            deck.transform.position = new Vector3(3, -1);
            var stack = Add<StackStackBehaviour>("Stack", root.transform, s =>
            {
                s.deckBehaviour = deck;
                s.cardMover = mover;
                s.cardShiftedFactor = new Vector3(0.05f, 0.03f);
            });
            stack.transform.position = new Vector3(0, 0.5f);
            var score = Add<StackScoreTracker>("ScoreTracker", root.transform, t =>
            {
                t.gameCode = manager;
                // The score text is added to the tracker's own GameObject and starts at "0".
                t.text = Add<TextMeshPro>(t.gameObject, x => x.text = "0");
            });
            score.transform.position = new Vector3(0, 2.5f);
            // The names run in the same order as the hands array built below (Sue, Beth, Jalrivo),
            // followed by the player Frigg.
            var dialogue = Add<StackDialogue>("StackDialogue", root.transform, d => d.players = new[] { "Sue", "Beth", "Jalrivo", "Frigg" });

            var player = Add<StackPlayerBehaviour>("Player", root.transform, p =>
            {
                p.cardMover = mover;
                p.gameCode = manager;
                // This runs inside the configure callback, so p.transform already exists to parent
                // the hand sprite.
                p.handSprite = Sprite2D("FriggHand", p.transform, "gelkStack_friggHand").gameObject;
                p.deck = deck.gameObject;
                (p.lifeContainer, p.visualLives, p.lifeSprites, p.particlePuff) = Lives(p.transform);
                p.handPlacementFactor = 0.8f;
            });
            player.transform.position = new Vector3(-1.2f, -3.5f);

            // Sue sits left at x -6, Beth above at y 4, and Jalrivo right at x 6; only Sue is
            // flagged as the left player.
            var hands = new[] { Hand("Sue", new Vector3(-6, 0.5f), true), Hand("Beth", new Vector3(-1.2f, 4), false), Hand("Jalrivo", new Vector3(6, 0.5f), false) };
            foreach (var hand in hands)
            {
                // Hand creates its object with no parent; passing true keeps the world position
                // set in Hand while moving it under root.
                hand.transform.SetParent(root.transform, true);
                hand.gameCode = manager;
                hand.cardMover = mover;
                // The hands get the stack's and deck's transforms, not their behaviours.
                hand.stack = stack.transform;
                hand.deck = deck.transform;
            }

            manager.deckBehaviour = deck;
            manager.handBehaviours = hands;
            manager.playerHand = player;
            manager.gelkStack = stack;
            manager.scoreTracker = score;
            manager.stackDialogue = dialogue;
            manager.beerStackMax = 10;
            // Three lives match the three life icons that Lives builds.
            manager.playerLives = 3;
        }

        static StackHandBehaviour Hand(string name, Vector3 position, bool left)
        {
            var go = Go("Hand_" + name);
            go.transform.position = position;
            return Add<StackHandBehaviour>(go, h =>
            {
                // Component.name renames the GameObject, so "Hand_Sue" becomes "Sue" once the
                // component is added.
                h.name = name;
                h.handSprite = Sprite2D("HandSprite", go.transform, "gelkStack_hand_" + name).transform;
                (h.lifeContainer, h.visualLives, h.lifeSprites, h.particlePuff) = Lives(go.transform);
                // Every opponent gets the same stupidFactor of 3 and an offset along x only.
                h.stupidFactor = 3f;
                h.isLeftPlayer = left;
                h.cardShiftedFactor = new Vector3(0.3f, 0);
            });
        }

        /// <summary>Three life icons in a row under the hand, their two faces (whole, torn) and the puff shown when one tears.</summary>
        static (GameObject, GameObject[], Sprite[], ParticleSystem) Lives(Transform parent)
        {
            var container = Go("Lives", parent);
            container.transform.localPosition = new Vector3(0, -1.2f);
            // The icons sit at local x 0, 0.5 and 1.0, inside a container at (0, -1.2) below the
            // hand.
            for (int i = 0; i < 3; i++) Sprite2D("Life" + i, container.transform, "gelkStack_life", new Vector3(0.5f * i, 0));
            var sprites = new[] { Sprite.Placeholder("gelkStack_life"), Sprite.Placeholder("gelkStack_life_torn") };
            // The puff is placed under parent, beside the container rather than inside it.
            return (container, new GameObject[3], sprites, Add<ParticleSystem>("LifePuff", parent));
        }

        /// <summary>The card: its face (sprites 0..6 by kind, 7 the back) and the SKIP text that skip cards show.</summary>
        static GameObject CardPrefab => _card ? _card : _card = Engine.BuildAsset(() =>
        {
            var go = new GameObject("Card");
            var face = go.AddComponent<SpriteRenderer>();
            var text = Add<TextMeshPro>(Go("Text", go.transform), t => t.text = "SKIP");
            Add<StackCardBehaviour>(go, c =>
            {
                c.spriteRenderer = face;
                c.text = text;
                // The kind names map to indices in this order: skip at 0, then 1 to 4, minus2,
                // skipAdd, and back at 7.
                c.cardSprite = new[] { "skip", "1", "2", "3", "4", "minus2", "skipAdd", "back" }
                    .Select(n => Sprite.Placeholder("gelkStack_card_" + n)).ToArray();
            });
            return go;
        });

        /// <summary>
        /// CardPrefab tests _card with Unity's bool conversion, so a destroyed prefab also counts
        /// as missing and is rebuilt.
        /// </summary>
        static GameObject _card;
    }
}
