// Walking enemies, turrets, their bullets and the spikes (grid characters), and level L2 that shows them.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Example.Compose;

namespace Example
{
    public static partial class Levels
    {
        /// <summary>
        /// Each string is one row of the level and each character one cell. The lowercase letters
        /// and '^' are the characters whose builders Enemies registers in Things.
        /// </summary>
        public static readonly string[] L2 =
        {
            "############################################################",
            "#                                    q                     #",
            "#                                                          #",
            "#                                                          #",
            "#                                                          #",
            "#                                              s           #",
            "#                          f                ########     E #",
            "#  P   #    b    #     #########  t    p    ########  m  ###",
            "####################^^^#####################################",
            "############################################################",
        };

        /// <summary>
        /// Caches bullet templates by name. Every turret or enemy that asks for "Rocket" shares one
        /// template instead of building a new one each time.
        /// </summary>
        static readonly Dictionary<string, GameObject> bullets = new Dictionary<string, GameObject>();

        /// <summary>
        /// Registers a builder for each enemy character in Things. Each builder receives the parent
        /// transform and the cell's x and y.
        /// </summary>
        static partial void Enemies()
        {
            // The cache is emptied first, so each call builds fresh templates on their first
            // request.
            bullets.Clear();
            // player is 1 << 9 = 512 and ground is 1 << 8 = 256. Compose.Convert turns these ints
            // into LayerMask fields.
            int player = Mask(PlayerLayer), ground = Mask(Ground);
            Things['^'] = (p, x, y) =>
            {
                // The 1 × 0.5 box is centred at x + 0.5 and y + 0.25, so it fills the lower half
                // of its cell.
                var go = Obj("Spikes", p, x + 0.5f, y + 0.25f);
                Sprite(go, Color.gray);
                Box(go, 1, 0.5f, true);
                Hurt(go, 100, false);
            };
            Things['b'] = (p, x, y) =>
            {
                // BadHead passes false for bottom, so it gets no BottomChecker.
                var go = Walker("BadHead", p, x, y, 0.8f, 0.8f, false);
                Add<FieldDetector>(go, "targetMask", player, "obstacleMask", ground, "viewRadius", 5, "viewAngle", 120);
                Add<BadHeadParticles>(go, "attackParticle", Particles("Attack", go.transform), "detectedParticle", Particles("Detected", go.transform));
                Add<BadHead>(go, "moveVelocity", 1.5f, "runVelocity", 5);
                Sounds(go);
            };
            Things['s'] = (p, x, y) =>
            {
                var go = Walker("BadSlider", p, x, y, 1, 0.6f, true);
                Add<RayDetector>(go, "targetMask", player, "obstacleMask", ground, "direction", Vector2.right, "distance", 6);
                Add<BadSlider>(go, "moveVelocity", 2, "runVelocity", 5);
                Sounds(go);
            };
            Things['f'] = (p, x, y) =>
            {
                var go = Walker("Frog", p, x, y, 0.8f, 0.6f, true);
                Add<FieldDetector>(go, "targetMask", player, "obstacleMask", ground, "viewRadius", 5, "viewAngle", 90);
                Add<FrogParticles>(go, "trailSmokeParticle", Particles("TrailSmoke", go.transform), "groundSmokeParticle", Particles("GroundSmoke", go.transform));
                Add<Frog>(go, "moveVelocity", 1.5f, "jumpForce", new Vector2(3, 10), "jumpReloadTime", 2, "layerMask", ground,
                    "fallOffset", new Vector2(0.6f, 0), "fallDistance", 0.8f, "jumpForwardDistance", 1, "jumpUppDistance", 2.5f);
                Sounds(go);
            };
            Things['m'] = (p, x, y) =>
            {
                // A hover of 0.6 raises the body above the cell; Walker then lengthens the ground
                // ray to match.
                var go = Walker("MissileSlider", p, x, y, 1, 0.6f, true, 0.6f);
                Add<FieldDetector>(go, "targetMask", player, "obstacleMask", ground, "viewRadius", 5, "viewAngle", 200);
                // The launcher sits 0.5 above the body and fires the shared Rocket template.
                Add<BulletLauncher>(Obj("Launcher", go.transform, 0, 0.5f), "bulletPrefab", Rocket(), "reloadTime", 3);
                Add<MissileSlider>(go, "moveVelocity", 1.5f);
                Add<MissileSliderParticles>(go, "groundSmokeParticle", Particles("GroundSmoke", go.transform));
                Add<GravityPillow>(go, "repulsion", 1.3f);
                Sounds(go);
            };
            Things['t'] = (p, x, y) =>
            {
                var go = Turret("LauncherTurret", p, x, y);
                Add<CircleDetector>(go, "radius", 5, "targetMask", player, "obstacleMask", ground);
                var gun = Obj("Gun", go.transform, 0, 0.2f);
                // The launcher is a child of the gun, 0.6 above its pivot, so it moves with the
                // gun as LauncherTurret rotates it.
                Add<BulletLauncher>(Obj("Launcher", gun.transform, 0, 0.6f), "bulletPrefab", Rocket(), "reloadTime", 3);
                Add<LauncherTurret>(go, "gun", gun.transform, "rotationSpeed", 120);
                Add<LauncherSounds>(go, "shot", Clip("launch"), "reload", Clip("reload"));
            };
            Things['p'] = (p, x, y) =>
            {
                var go = Turret("ParticleTurret", p, x, y);
                Add<CircleDetector>(go, "radius", 6, "targetMask", player, "obstacleMask", ground);
                var gun = Obj("Gun", go.transform, 0, 0.2f);
                Add<ParticleLauncher>(gun, "bulletParticle", Particles("Bullets", gun.transform), "reloadTime", 2);
                Add<ParticleTurret>(go, "gun", gun.transform, "rotationSpeed", 120);
            };
            Things['q'] = (p, x, y) =>
            {
                // Turret adds another 0.3, so this turret's centre ends up 0.7 above y.
                var go = Turret("StaticParticleTurret", p, x, y + 0.4f);
                Add<RayDetector>(go, "targetMask", player, "obstacleMask", ground, "direction", Vector2.down, "distance", 9);
                // The "Shot" template is built on first request and cached. A gravity scale of 0
                // keeps the shot on the velocity it is given, and AutoDestroy removes it after 3
                // or when it enters a trigger.
                Add<BulletLauncher>(Obj("Launcher", go.transform, 0, -0.3f), "bulletPrefab", Bullet("Shot", () =>
                {
                    var shot = Obj("Shot");
                    Sprite(shot, Color.yellow);
                    Box(shot, 0.3f, 0.3f, true);
                    Body(shot, 0);
                    Add<Shot>(shot);
                    Hurt(shot, 25, false);
                    Add<AutoDestroy>(shot, "delay", 3, "onTriggerEnter2D", true);
                    return shot;
                }), "reloadTime", 1);
                Add<StaticParticleTurret>(go, "bulletVelocity", new Vector2(0, -8));
            };
        }

        static GameObject Bullet(string name, Func<GameObject> build)
        {
            // Builds the template through EngineHost on the first request for a name and returns
            // the cached one after that. The build delegate is not called again for the same name
            // until the cache is cleared.
            if (!bullets.TryGetValue(name, out var go))
                bullets[name] = go = EngineHost.Template(null, build);
            return go;
        }

        /// <summary>
        /// explosionMask is Mask(9, 10) = 512 | 1024 = 1536, so an explosion reaches the player and
        /// enemies alike. The trail template is requested, and built on first use, while the rocket
        /// itself is being built; both land in the cache.
        /// </summary>
        static GameObject Rocket() => Bullet("Rocket", () =>
        {
            var go = Obj("Rocket");
            Sprite(go, Color.red);
            Body(go, 0);
            Add<CircleDetector>(go, "radius", 0.7f, "targetMask", Mask(PlayerLayer), "obstacleMask", Mask(Ground));
            Add<DamageDealer>(go, "damage", 40);
            Add<Rocket>(go, "speed", 4, "autoExplosionTime", 2.5f, "explodeRadius", 1.5f, "explosionMask", Mask(PlayerLayer, Enemy), "obstacleMask", Mask(Ground),
                "trailParticlePfb", Bullet("RocketTrail", () =>
                {
                    var trail = Obj("RocketTrail");
                    Add<ParticleSystem>(trail);
                    Add<AutoDestroy>(trail, "delay", 6);
                    return trail;
                }));
            return go;
        });

        // A walking enemy's body, facing left: it hurts on touch, dies from damage (counted), signals, and checks walls and ground.
        static GameObject Walker(string name, Transform p, int x, int y, float w, float h, bool bottom, float hover = 0)
        {
            // The box is centred on x + 0.5 and y + h / 2 + hover, so its bottom edge sits hover
            // above y. For MissileSlider, h = 0.6 and hover = 0.6 give y + 0.9.
            var go = Obj(name, p, x + 0.5f, y + h / 2 + hover, Enemy);
            // A negative x scale mirrors the enemy, so it starts facing left.
            go.transform.localScale = new Vector3(-1, 1, 1);
            Sprite(go, Color.magenta);
            Box(go, w, h);
            Body(go, 3);
            Add<EnemyHealth>(go, "maxHealth", 30, "sendEvent", true);
            // Walkers deal 50 damage on collision rather than through a trigger, because their own
            // box collider is solid.
            Hurt(go, 50, true);
            // The signal marker sits on the top edge of the box, h / 2 above the centre.
            Add<Signal>(Sprite(Obj("Signal", go.transform, 0, h / 2), Color.green).gameObject);
            // The forward ray reaches 0.2 past the box's side; for example, w = 0.8 gives 0.6.
            Add<ForwardChecker>(go, "rayLength", w / 2 + 0.2f, "verticalSeparation", h * 0.6f, "collisionMask", Mask(Ground));
            if (bottom)
                Add<BottomChecker>(go, "rayLength", h / 2 + 0.2f + hover * 2, "horizontalSeparation", w, "collisionMask", Mask(Ground));
            return go;
        }

        static GameObject Turret(string name, Transform p, int x, float y)
        {
            // Turrets get a sprite and a signal marker but no collider or rigidbody here.
            var go = Obj(name, p, x + 0.5f, y + 0.3f, Enemy);
            Sprite(go, Color.gray);
            Add<Signal>(Sprite(Obj("Signal", go.transform, 0, 0.4f), Color.green).gameObject);
            return go;
        }

        /// <summary>
        /// The DamageDealer is created first and then stored in the DamageArea. The flag picks
        /// whether damage is applied on collision or on trigger entry. Add reuses any DamageDealer
        /// already on the object.
        /// </summary>
        static void Hurt(GameObject go, int damage, bool onCollision) =>
            Add<DamageArea>(go, onCollision ? "onCollisionEnter2D" : "onTriggerEnter2D", true, "damageDealer", Add<DamageDealer>(go, "damage", damage));

        static void Sounds(GameObject go)
        {
            // Each enemy gets three newly created clips, and AudioRegister is given
            // AudioType.Sound.
            Add<EnemySounds>(go, "detection", Clip("enemy_detect"), "miss", Clip("enemy_miss"), "die", Clip("enemy_die"));
            Add<AudioRegister>(go, "audioType", AudioType.Sound);
        }
    }
}
