// Mines, bombs, lasers, carried items and level mechanics (grid characters), and level L3 that shows them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using static Example.Compose;

namespace Example
{
    public static partial class Levels
    {
        /// <summary>
        /// With 10 rows, the object row is y 2 and the floor top is at y 2. The four '~' at x
        /// 31–34, y 1, form one water body between two ground runs. The pillars at x 14 and 23 fill
        /// y 5–7.
        /// </summary>
        public static readonly string[] L3 =
        {
            "############################################################",
            "#                                        u                 #",
            "#             #        #                                   #",
            "#             #        #                                   #",
            "#             #        #                          N        #",
            "#                                      O                   #",
            "#                                                          #",
            "# r  P  i  w  D  h  o  z  e l       F   d   n  B   x     E #",
            "###############################~~~~#########################",
            "############################################################",
        };

        // A carried shield's hitbox sits on its own layer, which explosions take for cover.
        public const int ShieldLayer = 12;
        /// <summary>
        /// Blast is what explosions reach (players, enemies, items); Cover is what shields from
        /// them (ground, shields).
        /// </summary>
        static readonly int Blast = Mask(PlayerLayer, Enemy, ItemLayer), Cover = Mask(Ground, ShieldLayer), Players = Mask(PlayerLayer);
        /// <summary>
        /// Every carried item except the shield is held 0.3 to the side; thrown items leave at (7,
        /// 6).
        /// </summary>
        static readonly Vector2 Hand = new Vector2(0.3f, 0f), Throw = new Vector2(7f, 6f);

        /// <summary>
        /// Templates are rebuilt on each Mechanics call and shared by every map that uses them.
        /// </summary>
        static GameObject launchedMine, charge, laserBody;
        /// <summary>
        /// The map being wired and its switches and doors still waiting for a partner.
        /// </summary>
        static Transform wiredMap;
        static readonly Queue<Transmitter> switches = new Queue<Transmitter>();
        static readonly Queue<Receiver> doors = new Queue<Receiver>();
        /// <summary>
        /// The water body being extended, and waterEnd, the x just past its last tile.
        /// </summary>
        static Water2D water;
        static int waterEnd;

        static partial void Mechanics()
        {
            EngineHost.SetLayerName(ShieldLayer, "Shield");
            // Clearing these keeps a new build from extending a water body or wiring left over
            // from an earlier one.
            water = null;
            wiredMap = null;
            // A loose mine with a body and damage 10, which DownsideBomb throws.
            launchedMine = EngineHost.Template(null, () => Mine(null, 0, 0, 10, true).gameObject);
            // A small red body with drag 3, which UpsideBomb drops.
            charge = EngineHost.Template(null, () =>
            {
                var go = Obj("Charge");
                Sprite(go, Color.red);
                Add<CircleCollider2D>(go, "radius", 0.12f);
                Body(go, 1).drag = 3;
                Add<NetworkIdentity>(go);
                return go;
            });
            // A world-space beam that starts with zero length and removes itself after 0.5 s;
            // BombConnector uses its LineRenderer.
            laserBody = EngineHost.Template(null, () =>
            {
                var go = Beam(null, "LaserBody", 0, 0, Vector2.zero, Vector2.zero, true, 10);
                Add<Laser>(go);
                Add<AutoDestroy>(go, "delay", 0.5f);
                return go;
            });

            // A fixed mine: no body, damage 25.
            Things['o'] = (p, x, y) => Mine(p, x + 0.5f, y + 0.2f, 25, false);
            Things['e'] = (p, x, y) =>
            {
                var go = Obj("ElectroMine", p, x + 0.5f, y + 0.2f, Enemy);
                Sprite(go, Color.cyan);
                // It looks in direction 90 with a 180 view angle, out to 2 units, and ground
                // blocks its view.
                Add<FieldDetector>(go, "direction", 90f, "viewAngle", 180f, "viewRadius", 2f, "targetMask", Players, "obstacleMask", Mask(Ground));
                Add<DamageDealer>(go, "damage", 25);
                Light(go.transform);
                Add<ElectroMine>(go, "dischargePrefab", Effect("Discharge"), "explosionMask", Blast, "obstacleMask", Cover,
                    "explodeRadius", 1.5f, "explodeDelay", 0.8f);
            };
            Things['x'] = (p, x, y) =>
            {
                // The solid 0.9 box with a body of mass 3 can be pushed. Damage goes to the larger
                // 1×1 trigger hitbox on the Enemy layer, and the box is not destroyed when its 30
                // health runs out.
                var go = Obj("ExplosionBox", p, x + 0.5f, y + 0.45f);
                Sprite(go, new Color(1f, 0.5f, 0f));
                Box(go, 0.9f, 0.9f);
                Body(go, 3).mass = 3;
                var hitbox = Box(Obj("Hitbox", go.transform, 0, 0, Enemy), 1, 1, true);
                Add<BoxHealth>(go, "maxHealth", 30, "destoyOnDie", false);
                Add<DamageDealer>(go, "damage", 30);
                Add<ExplosionBox>(go, "hitbox", hitbox, "explosionMask", Blast, "obstacleMask", Cover, "explodeRadius", 2.5f,
                    "explodeDelay", 0.6f, "repulsionMask", Blast, "repulsionRadius", 3f, "repulsionForce", 8f);
            };
            Things['d'] = (p, x, y) =>
            {
                // It looks up and back along the way in, so it fires before the player is on top of it.
                var go = Obj("DownsideBomb", p, x + 0.5f, y + 0.2f);
                Sprite(go, Color.red);
                // A 3-unit ray up and back to the left.
                Add<RayDetector>(go, "direction", new Vector2(-1, 1), "distance", 3f, "targetMask", Players, "obstacleMask", Mask(Ground));
                Add<SpriteSwitcher>(go, "sprite", Spent());
                // Throws 8 loose mines with force 7, each exploding after 0.8–1.6 s and bouncing
                // with a material of bounciness 0.4.
                Add<DownsideBomb>(go, "bombPfb", launchedMine.GetComponent<ExplodingMine>(), "bombCount", 8, "force", 7f,
                    "explodeDelayRange", new RangeFloat { start = 0.8f, end = 1.6f }, "bombMaterial", new PhysicsMaterial2D { bounciness = 0.4f });
                Add<BombSounds>(go, "explosion", Clip("bomb"), "soundSource", Sound(go), "pitch", new RangeFloat { start = 0.9f, end = 1.1f });
            };
            Things['u'] = (p, x, y) =>
            {
                var go = Obj("UpsideBomb", p, x + 0.5f, y + 0.5f);
                Sprite(go, Color.red);
                // From the 'u' in L3 (y 8.5), the 8-unit ray reaches down to the floor top at y 2.
                Add<RayDetector>(go, "direction", Vector2.down, "distance", 8f, "targetMask", Players, "obstacleMask", Mask(Ground));
                Add<SpriteSwitcher>(go, "sprite", Spent());
                var connector = Add<BombConnector>(go, "pointEndsPrefab", Effect("LinkPoint"), "sparklesPrefab", Effect("LinkSparkles"),
                    "laserBodyPrefab", laserBody.GetComponent<LineRenderer>(), "connectTime", 0.5f);
                var hum = Sound(go, "link");
                hum.loop = true;
                Add<ConnectorSounds>(go, "audioSource", hum, "activate", Clip("link-on"), "deactivate", Clip("link-off"));
                // Drops a charge with force 3 and detonates after 3 s; the connector links its
                // ends with a beam in 0.5 s.
                Add<UpsideBomb>(go, "bombPfb", charge.GetComponent<Rigidbody2D>(), "detonationDelay", 3f, "force", 3f, "bombConnector", connector);
            };
            // Local-space beam from the tile's bottom up one unit, damage 20.
            Things['l'] = (p, x, y) => Add<Laser>(Beam(p, "Laser", x + 0.5f, y, Vector2.zero, Vector2.up, false, 20));
            Things['z'] = (p, x, y) =>
            {
                // A 3-unit beam whose line starts hidden; StaticLaser cycles it, 1.5 s on and 1.5
                // s off, after a 0.5 s delay.
                var go = Beam(p, "StaticLaser", x + 0.5f, y, Vector2.zero, new Vector2(0, 3), false, 20);
                go.GetComponent<LineRenderer>().enabled = false;
                Particles("Sparkles", go.transform);
                Sound(go, "laser").loop = true;
                Add<AudioRegister>(go, "audioType", AudioType.Sound);
                Add<StaticLaser>(go, "delay", 0.5f, "activeTime", 1.5f, "sleepTime", 1.5f);
                Add<LaserSounds>(go, "laserStart", Clip("laser-start"));
            };

            Things['i'] = (p, x, y) =>
            {
                var go = Carried(p, "Crate", x, y, Color.white, 0.4f, 0.4f);
                Add<ThrowableItem>(go, "itemType", ItemType.Throwable, "handsOffset", Hand, "throwVelocity", Throw);
                Sound(go);
                Add<AudioRegister>(go, "audioType", AudioType.Sound);
                Add<MyAudio>(go, "enter", Clip("thud"), "pitch", new RangeFloat { start = 0.9f, end = 1.1f });
            };
            Things['B'] = (p, x, y) =>
            {
                var go = Carried(p, "Bomb", x, y, Color.black, 0.4f, 0.4f);
                Add<DamageDealer>(go, "damage", 40);
                // The detector starts disabled. It looks for enemies within 1.5 and also counts
                // trigger colliders.
                Add<CircleDetector>(go, "radius", 1.5f, "targetMask", Mask(Enemy), "obstacleMask", Mask(Ground), "queriesHitTriggers", true).enabled = false;
                Light(go.transform);
                Blaster(go, 2.5f, 0.5f);
                // The bomb is active 0.5 s after it is released and explodes 3 s later, with a 2.5
                // radius.
                Add<BombItem>(go, "itemType", ItemType.Bomb, "handsOffset", Hand, "throwVelocity", Throw, "activationDelay", 0.5f, "detonationDelay", 3f);
            };
            Things['n'] = (p, x, y) =>
            {
                var go = Carried(p, "MineItem", x, y, Color.gray, 0.4f, 0.3f);
                Add<DamageDealer>(go, "damage", 30);
                // The mine item's detector is a child that sees players within 1.2, counting
                // triggers. MineItem itself targets the Enemy layer.
                Add<CircleDetector>(Obj("Detector", go.transform), "radius", 1.2f, "targetMask", Players, "obstacleMask", Mask(Ground),
                    "queriesHitTriggers", true);
                Light(go.transform);
                Blaster(go, 2f, 1f);
                Add<MineItem>(go, "itemType", ItemType.Mine, "handsOffset", Hand, "mineAfter", Spent(), "targetMask", Mask(Enemy));
            };
            Things['h'] = (p, x, y) =>
            {
                var go = Carried(p, "Shield", x, y, Color.blue, 0.3f, 0.8f);
                // The 0.3×1.6 hitbox starts disabled. While enabled, it is in Cover, the obstacle
                // mask every blast here uses.
                var hitbox = Box(Obj("Hitbox", go.transform, 0, 0, ShieldLayer), 0.3f, 1.6f, true);
                hitbox.enabled = false;
                // The shield is held higher than other items, at (0.3, 0.2).
                Add<Shield>(go, "itemType", ItemType.Shield, "handsOffset", new Vector2(0.3f, 0.2f), "hitbox", hitbox);
            };

            Things['w'] = (p, x, y) =>
            {
                // A thin 0.8×0.2 trigger plate just above the tile's bottom.
                var go = Obj("Switch", p, x + 0.5f, y + 0.1f);
                Sprite(go, Color.green);
                Box(go, 0.8f, 0.2f, true);
                Add<Switch>(go);
                Wire(p, go.GetComponent<Transmitter>(), null);
            };
            Things['D'] = (p, x, y) =>
            {
                // A solid 1×3 door on the Ground layer, spanning its tile and the two above.
                var go = Obj("Door", p, x + 0.5f, y + 1.5f, Ground);
                Sprite(go, Color.gray);
                Box(go, 1, 3);
                Add<Door>(go);
                Add<NetworkIdentity>(go);
                Wire(p, null, go.GetComponent<Receiver>());
            };
            Things['~'] = (p, x, y) =>
            {
                // A run of water tiles is one body of water.
                if (water == null || water.transform.parent != p || waterEnd != x || water.transform.localPosition.y != y + 0.45f)
                {
                    var go = Obj("Water", p, 0, 0);
                    Box(go, 1, 1, true);
                    water = Add<Water2D>(go, "waterMaterial", Material(), "width", 0f, "height", 0.9f);
                    Sound(go);
                    Add<AudioRegister>(go, "audioType", AudioType.Sound);
                    Add<MyAudio>(go, "isTrigger", true, "enter", Clip("splash"), "exit", Clip("splash-out"), "pitch", new RangeFloat { start = 0.9f, end = 1.1f });
                }
                // Grows the body by one tile and re-centres it. In L3 x 31 gives width 1 at x
                // 31.5, and x 34 ends at width 4 centred at 35 − 2 = 33, covering x 31–35.
                water.width += 1;
                waterEnd = x + 1;
                water.transform.localPosition = new Vector3(x + 1 - water.width / 2, y + 0.45f, 0);
            };
            Things['r'] = (p, x, y) =>
            {
                var go = Obj("Rope", p, x + 0.5f, y + 1);
                var line = Add<LineRenderer>(go, "startWidth", 0.05f, "endWidth", 0.05f);
                // Two connected nodes, one unit left and right of the rope's centre.
                var nodes = new List<Rope2D.Node>
                {
                    new Rope2D.Node { position = Vector3.left, connection = true }, new Rope2D.Node { position = Vector3.right, connection = true }
                };
                // Built as the editor's Rebuild does, before the scene wakes.
                Add<Rope2D>(go, "lineRenderer", line, "nodes", nodes).Rebuild();
            };
            Things['O'] = (p, x, y) =>
            {
                var go = Obj("Ring", p, x + 0.5f, y + 0.5f);
                Sprite(go, Color.yellow);
                // A thin 1.6×0.3 trigger bar; the goal particles are its child.
                Box(go, 1.6f, 0.3f, true);
                Add<Ring>(go, "goalParticle", Particles("Goal", go.transform), "tolerance", 0.5f);
            };
            Things['F'] = (p, x, y) =>
            {
                var panel = Ui("TipPanel", p, x + 0.5f, y + 4.5f, 4, 1.5f);
                Add<Canvas>(panel.gameObject);
                Label("Tip", panel, "The exit is just ahead!");
                // The panel starts at zero scale and inactive; the 2×2 trigger zone below holds
                // the FloatingPanel reference.
                panel.localScale = Vector3.zero;
                var floating = Add<FloatingPanel>(panel.gameObject, "offsetY", 2f);
                panel.gameObject.SetActive(false);
                var zone = Obj("PanelZone", p, x + 0.5f, y + 1);
                Box(zone, 2, 2, true);
                Add<FloatingPanelTrigger>(zone, "floatingPanel", floating);
            };
            Things['N'] = (p, x, y) =>
            {
                var sign = Ui("EasySign", p, x + 0.5f, y + 0.5f, 3, 1);
                Add<Canvas>(sign.gameObject);
                var button = Button("Easy", sign, null, null);
                // The button has no listener at first; ResetPosition on EntranceEasyButton is
                // added as a persistent listener.
                button.onClick.AddPersistentListener(Add<EntranceEasyButton>(button.gameObject), "ResetPosition");
            };
        }

        // The n-th switch of a map opens its n-th door.
        static void Wire(Transform map, Transmitter transmitter, Receiver receiver)
        {
            // Rows are scanned top to bottom and left to right. A switch or door waits in its
            // queue until the other kind arrives, so order within the map decides the pairs and
            // extras stay unconnected. In L3 the 'w' at x 12 waits until the 'D' at x 15 is
            // queued.
            if (wiredMap != map)
            {
                wiredMap = map;
                switches.Clear();
                doors.Clear();
            }
            if (transmitter != null)
                switches.Enqueue(transmitter);
            if (receiver != null)
                doors.Enqueue(receiver);
            if (switches.Count > 0 && doors.Count > 0)
                switches.Dequeue().receiver = doors.Dequeue();
        }

        /// <summary>
        /// A fresh 1×1 sprite with a centred pivot.
        /// </summary>
        static UnityEngine.Sprite Spent() => UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));

        /// <summary>
        /// A green Signal marker 0.2 above its parent.
        /// </summary>
        static void Light(Transform parent)
        {
            var go = Obj("Signal", parent, 0, 0.2f);
            Sprite(go, Color.green);
            Add<Signal>(go);
        }

        /// <summary>
        /// Explosion settings shared by mines and carried explosives: Blast targets and Cover
        /// obstacles, with a push of 8 on Blast within 3 units.
        /// </summary>
        static ExplodingMine Blaster(GameObject go, float radius, float delay) =>
            Add<ExplodingMine>(go, "explosionMask", Blast, "obstacleMask", Cover, "explodeRadius", radius, "explodeDelay", delay,
                "repulsionMask", Blast, "repulsionRadius", 3f, "repulsionForce", 8f);

        // A mine that arms when a player comes near; with a body it can be launched.
        static ExplodingMine Mine(Transform parent, float x, float y, int damage, bool body)
        {
            // On the Enemy layer. Only the launched template gets a collider and a body with drag
            // 1.
            var go = Obj("Mine", parent, x, y, Enemy);
            Sprite(go, Color.gray);
            if (body)
            {
                Add<CircleCollider2D>(go, "radius", 0.15f);
                Body(go, 1).drag = 1;
            }
            Add<DamageDealer>(go, "damage", damage);
            // A child detector that sees players within 1.5; ground blocks it.
            Add<CircleDetector>(Obj("Detector", go.transform), "radius", 1.5f, "targetMask", Players, "obstacleMask", Mask(Ground));
            Light(go.transform);
            return Blaster(go, 1.5f, 1f);
        }

        // A hurting line: a segment with an edge trigger that damages what enters it (the edge is set by Laser at Start).
        static GameObject Beam(Transform parent, string name, float x, float y, Vector2 from, Vector2 to, bool world, int damage)
        {
            var go = Obj(name, parent, x, y);
            // world is true only for the laser-body template; placed beams are drawn relative to
            // their object.
            var line = Add<LineRenderer>(go, "useWorldSpace", world, "startWidth", 0.1f, "endWidth", 0.1f, "startColor", Color.red, "endColor", Color.red);
            line.positionCount = 2;
            line.SetPosition(0, from);
            line.SetPosition(1, to);
            var edge = Add<EdgeCollider2D>(go, "isTrigger", true);
            edge.points = new[] { from, to };
            // The edge trigger starts disabled.
            edge.enabled = false;
            Add<DamageArea>(go, "onTriggerEnter2D", true, "damageDealer", Add<DamageDealer>(go, "damage", damage));
            return go;
        }

        static GameObject Carried(Transform parent, string name, int x, int y, Color color, float w, float h)
        {
            // Puts the item's bottom on the tile: a shield 0.8 high is centred at y + 0.4. Each
            // item gets a body with drag 1.5 on ItemLayer.
            var go = Obj(name, parent, x + 0.5f, y + h / 2, ItemLayer);
            Sprite(go, color);
            Box(go, w, h);
            Body(go, 3).drag = 1.5f;
            return go;
        }
    }
}
