/*
 * Builds the beer-pouring scene from code and wires its parts together by reference. Four
 * characters stand around the tap, and the counter and glass-bottom colliders share one layer.
 * Empty marker transforms hold the glass's upright, tilted, delivery and off-screen spots. Each
 * component receives objects built before it: the Cup gets the markers, sprites and order machine,
 * the Tap gets the Cup, and BeerGameManager, added last, gets the order machine and the Cup.
 */
using MiniGames.Beer;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Pouring beer (M16): the tap above the counter, the glass (tilted by the stick between its upright and tilted
    /// spots, filled while A is held, slid out with B), the order bubble, the splash, and the four customers
    /// Bobbi, Jalrivo, Beth and Frigg as the game manager finds them by name.
    /// </summary>
    public static class BeerGame
    {
        [Scene("BeerGame")]
        public static void Build()
        {
            var root = Go("BeerGame");
            // Built with isPlayer false, so each gets a kinematic body; they stand in pairs at x
            // -6, -4, 4 and 6 around the tap at x 0.
            Characters.Npc("Bobbi", root.transform, new Vector3(-6, 0), false);
            Characters.Npc("Jalrivo", root.transform, new Vector3(-4, 0), false);
            Characters.Npc("Beth", root.transform, new Vector3(4, 0), false);
            Characters.Npc("Frigg", root.transform, new Vector3(6, 0), false);

            // Read once so the counter, the glass bottom and both tap hit masks use the same
            // layer.
            int pourLayer = LayerMask.NameToLayer("BeerPour");
            Sprite2D("Background", root.transform, "beer_background");
            // The counter the stream lands on when no glass is under the tap.
            var counter = Add<BoxCollider2D>("Counter", root.transform, c => c.size = new Vector2(20, 1));
            counter.transform.localPosition = new Vector3(0, -2.5f);
            counter.gameObject.layer = pourLayer;

            // Local helper: a named empty child of the root, placed by world position and rotated
            // about Z by angle degrees; these markers carry no components.
            Transform Spot(string name, Vector3 position, float angle = 0)
            {
                var t = Go(name, root.transform).transform;
                t.position = position;
                t.rotation = Quaternion.Euler(0, 0, angle);
                return t;
            }
            var normal = Spot("CupNormal", new Vector3(0, -1));
            // Relative to the upright spot at (0, -1), the tilted one is 0.3 to the right, 0.1
            // higher and turned 20 degrees.
            var tilted = Spot("CupTilted", new Vector3(0.3f, -0.9f), 20);
            var deliver = Spot("CupDeliver", new Vector3(4, -1));
            // The two off-screen spots are 14 units out on opposite sides: x 14 past the delivery
            // spot at x 4, and x -14 on the left.
            var deliverOff = Spot("CupDeliverOffScreen", new Vector3(14, -1));
            var off = Spot("CupOffScreen", new Vector3(-14, -1));

            var splash = Go("SplashParticles", root.transform);
            splash.AddComponent<ParticleSystem>();
            splash.AddComponent<SplashParticles>();

            // Built before the Cup because the same instance goes to the Cup and to the manager.
            var orderMachine = OrderMachine(root.transform);

            // The glass starts at the upright spot's world position.
            var cupGo = Sprite2D("Cup", root.transform, "beer_glass", normal.position).gameObject;
            // The glass bottom the stream lands on.
            var bottom = Add<BoxCollider2D>("Bottom", cupGo.transform, c => c.size = new Vector2(1, 0.1f));
            bottom.gameObject.layer = pourLayer;
            var liquidGo = Go("LiquidPosition", cupGo.transform);
            // The liquid sits half a unit right in the glass, at the same x as the pour-out
            // sprite.
            liquidGo.transform.localPosition = new Vector3(0.5f, 0);
            var beer = Sprite2D("Beer", liquidGo.transform, "beer_liquid");
            var foam = Sprite2D("Foam", liquidGo.transform, "beer_foam");
            var pourOutRenderer = Sprite2D("PourOut", cupGo.transform, "beer_pour_out", new Vector3(0.5f, 2));
            var pourOut = Add<PouringOut>(pourOutRenderer.gameObject, p => { p.spriteRenderer = pourOutRenderer; p.minWidth = 0.05f; p.additionalWidthMultiplier = 1; });
            var cup = Add<Cup>(cupGo, c =>
            {
                c.normalTransform = normal;
                c.tiltedTransform = tilted;
                c.deliverTransform = deliver;
                c.deliverOffScreenTransform = deliverOff;
                c.offScreenTransform = off;
                c.beerSprite = beer;
                c.foamSprite = foam;
                c.liquidPosition = liquidGo.transform;
                c.pourOut = pourOut;
                c.orderMachine = orderMachine;
                c.padding = 0.05f;
                // Upright the tap gives mostly foam, tilted mostly beer.
                c.foamToBeerRatio = Curve(0, 0.1f, 1, 0.8f);
                c.deliverTime = 1;
            });
            // Added after the Cup exists, since it takes that Cup.
            Add<LiquidPosition>(liquidGo, l => l.cup = cup);

            var tap = Sprite2D("Tap", root.transform, "beer_tap", new Vector3(0, 3));
            var handle = Sprite2D("Handle", tap.transform, "beer_handle_up", new Vector3(0, 0.5f));
            var stream = Sprite2D("Stream", tap.transform, "beer_stream", new Vector3(0, -0.5f));
            // Parented to the root, unlike the stream and its top, which hang under the tap.
            var landing = Sprite2D("StreamLanding", root.transform, "beer_stream_landing");
            var streamTop = Sprite2D("StreamTop", stream.transform, "beer_stream_top");
            var mask = Go("TopMask", tap.transform);
            Add<Tap>(tap.gameObject, t =>
            {
                t.pourTransform = stream.transform;
                t.pourTransform2 = landing.transform;
                t.pourTransform3 = streamTop.transform;
                t.pourRenderer = stream;
                t.pourRenderer2 = landing;
                t.pourRenderer3 = streamTop;
                t.cup = cup;
                t.topMaskTransform = mask.transform;
                t.handleRenderer = handle;
                // The up sprite is the handle's starting sprite, so the handle begins in the up
                // position.
                t.handleUpSprite = handle.sprite;
                t.handleDownSprite = Sprite.Placeholder("beer_handle_down");
                t.pourMinWidth = 0;
                t.pourMaxWidth = 0.3f;
                t.widthLerp = 0.2f;
                // The masks are bits, not indices: a layer index of 8 would give 1 << 8 = 256.
                t.pourHitLayer = 1 << pourLayer;
                t.pourHitLayer3 = 1 << pourLayer;
            });

            Add<BeerGameManager>(root, m =>
            {
                m.orderMachine = orderMachine;
                m.cup = cup;
            });
        }

        /// <summary>The order bubble: the ordered beer and foam bars in a glass outline, and the timer.</summary>
        static OrderMachine OrderMachine(Transform parent)
        {
            var canvas = Canvas("OrderCanvas", parent, 2);
            var bubble = Image("ThoughtBubble", canvas.transform, "beer_thought_bubble");
            // The bubble and its inner canvas start hidden; the OrderMachine receives both.
            bubble.enabled = false;
            var cupCanvas = Canvas("CupCanvas", bubble.transform, 3);
            cupCanvas.enabled = false;
            var foam = Image("OrderFoam", cupCanvas.transform, "beer_order_foam");
            var beer = Image("OrderBeer", cupCanvas.transform, "beer_order_beer");
            var timer = Image("TimeIndicator", cupCanvas.transform, "beer_time_indicator");
            // A bare UI object with a Text added; it starts with no content.
            var match = Add<UnityEngine.UI.Text>(Ui("MatchIndicator", cupCanvas.transform));
            return Add<OrderMachine>(canvas.gameObject, o =>
            {
                o.thoughtBubble = bubble;
                o.beer = beer;
                o.foam = foam;
                o.timeIndicator = timer;
                o.matchIndicator = match;
                o.cupCanvas = cupCanvas;
            });
        }
    }
}
