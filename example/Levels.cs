// The scenes: Home, the levels "L{id}" as text grids (one character per tile or object), PostLevel,
// SceneLoader and Generator, each composed inactive and activated by the scene load.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using static Example.Compose;

namespace Example
{
    public static partial class Levels
    {
        /// <summary>
        /// Grid puts the first row on top, so in this five-row map the bottom '#' row is y 0 and
        /// the letter row is y 1. 'P' at column 3 gives the start at (3.5, 1.6); the other letters
        /// are dialog zones from Zones, except 'A', the ads chest.
        /// </summary>
        public static readonly string[] Home =
        {
            "#                                                   #",
            "#                                                   #",
            "#                                                   #",
            "#  P    L    K    S    U    M    G    A    X        #",
            "#####################################################",
        };

        /// <summary>
        /// The bottom row becomes a single 38-wide ground box. The '#' on the upper rows are
        /// one-tile runs, so each becomes its own 1×1 box, including the lone block in the middle
        /// of the object row.
        /// </summary>
        public static readonly string[] L1 =
        {
            "#                                    #",
            "#                                    #",
            "#                                    #",
            "#  P   c  c  c    #   c  c   C    E  #",
            "######################################",
        };

        // Objects by grid character: (parent, tile x, tile y).
        public static readonly Dictionary<char, Action<Transform, int, int>> Things = new Dictionary<char, Action<Transform, int, int>>();

        /// <summary>
        /// Dialog name by grid character; Register turns each entry into a 2×2 trigger zone named
        /// after the dialog.
        /// </summary>
        static readonly Dictionary<char, string> Zones = new Dictionary<char, string>
        {
            { 'L', "LevelsDialog" }, { 'K', "SkinsDialog" }, { 'S', "SettingsDialog" }, { 'U', "CloudDialog" },
            { 'M', "MultiplayerDialog" }, { 'G', "GeneratorDialog" }, { 'X', "ExitDialog" }
        };

        // The map being built; a chest's id comes from it and the chest's tile, so it is the same on every load.
        static int mapId;
        /// <summary>
        /// Particle prefabs by name, filled lazily by Effect so each name is templated once per
        /// Register.
        /// </summary>
        static readonly Dictionary<string, GameObject> effects = new Dictionary<string, GameObject>();

        /// <summary>
        /// Fills Things before registering any scene builder. Grid looks up every character that is
        /// not blank or '#', so an entry missing when a scene loads throws KeyNotFoundException.
        /// </summary>
        public static void Register()
        {
            // Both tables are rebuilt from empty on each call, so nothing from an earlier Register
            // carries over.
            effects.Clear();
            Things.Clear();
            // Home and Level find this start with GetComponentInChildren to place the spawn point
            // and camera, so any map they build needs a 'P'.
            Things['P'] = (p, x, y) => Add<NetworkStartPosition>(Obj("Start", p, x + 0.5f, y + 0.6f));
            Things['c'] = (p, x, y) =>
            {
                var go = Obj("Coin", p, x + 0.5f, y + 0.5f);
                Sprite(go, Color.yellow);
                // A trigger, so the coin never blocks movement.
                Add<CircleCollider2D>(go, "radius", 0.3f, "isTrigger", true);
                Add<Coin>(go);
            };
            Things['C'] = (p, x, y) =>
            {
                var go = Obj("Chest", p, x + 0.5f, y + 0.5f);
                Box(go, 1, 1, true);
                // The lambda runs inside Grid after mapId is computed, so it reads the current
                // map's hash. unchecked lets the sum wrap instead of throwing. Example: mapId 5
                // and a chest at (30, 1) give 155 + 30000 + 1 = 30156.
                Add<Chest>(go, "id", unchecked(mapId * 31 + x * 1000 + y), "content", Obj("Content", go.transform).transform);
            };
            Things['E'] = (p, x, y) =>
            {
                // The centre is one unit up, so the 2-high box spans from the tile's bottom to two
                // tiles above it.
                var go = Obj("Exit", p, x + 0.5f, y + 1);
                go.tag = "Finish";
                Box(go, 1, 2, true);
                Add<Exit>(go);
            };
            Things['A'] = (p, x, y) =>
            {
                var go = Obj("AdsChest", p, x + 0.5f, y + 1);
                // The trigger box starts disabled.
                Box(go, 2, 2, true).enabled = false;
                Add<DialogTrigger>(go, "dialogName", "AdsDialog");
                var content = Obj("Content", go.transform);
                Sprite(content, Color.yellow);
                content.SetActive(false);
                // The AdsDialog is searched in the loaded DialogSystem resource, including
                // inactive children.
                Add<AdsChest>(go, "adsPanel", Resources.Load<GameObject>("DialogSystem").GetComponentInChildren<AdsDialog>(true),
                    "content", content.transform, "coinsParticlePfb", Effect("CoinsBurst"));
            };
            // The foreach variable is fresh on each pass, so every lambda keeps its own zone.
            foreach (var zone in Zones)
                Things[zone.Key] = (p, x, y) =>
                {
                    var go = Obj(zone.Value + " zone", p, x + 0.5f, y + 1);
                    Box(go, 2, 2, true);
                    Add<DialogTrigger>(go, "dialogName", zone.Value);
                };
            // Adds the enemy and mechanics characters to Things.
            Hazards();
            EngineHost.RegisterScene("Home", () =>
            {
                var root = Grid(Home);
                var start = root.GetComponentInChildren<NetworkStartPosition>(true).transform;
                Add<HomeManager>(Obj("HomeManager"), "spawnPoint", start);
                var net = Add<MyNetworkManager>(Obj("NetworkManager"));
                net.networkManager = net;
                net.playerPrefab = World.Respawner;
                var music = Obj("Music");
                Sound(music, "music").loop = true;
                Add<AudioRegister>(music, "audioType", AudioType.Music);
                Add<MeshCoinUpdater>(Obj("CoinSign", null, 3, 4));
                // false leaves out the pause and help buttons and the exit icon.
                Rig(start.position, false);
            });
            RegisterLevel("L1", L1);
            RegisterLevel("L2", L2);
            RegisterLevel("L3", L3);
            EngineHost.RegisterScene("PostLevel", PostLevel);
            EngineHost.RegisterScene("SceneLoader", () =>
            {
                var ui = Ui("LoaderUI", null);
                Add<Canvas>(ui.gameObject);
                var slider = Slider("Loading", ui, null, null);
                Add<SceneLoaderMananger>(Obj("SceneLoader"), "loadingSlider", slider);
            });
            EngineHost.RegisterScene("Generator", GeneratorScene.Build);
        }

        /// <summary>
        /// The map is captured now; Level runs only when EngineHost builds the scene.
        /// </summary>
        public static void RegisterLevel(string name, string[] map) => EngineHost.RegisterScene(name, () => Level(map));

        static void Level(string[] map)
        {
            var root = Grid(map);
            Add<LevelManager>(Obj("LevelManager"));
            Rig(root.GetComponentInChildren<NetworkStartPosition>(true).transform.position, true);
        }

        // Builds a text grid: the first row is the top; '#' runs become ground colliders.
        public static GameObject Grid(string[] rows)
        {
            var root = Obj("Map");
            var ground = Obj("Ground", root.transform, 0, 0, Compose.Ground);
            // A hash over every character, row by row, so the same text always gives the same id.
            // Example: one row "#P" gives 0·31 + 35 = 35, then 35·31 + 80 = 1165.
            mapId = 0;
            foreach (var row in rows)
                foreach (var c in row)
                    mapId = unchecked(mapId * 31 + c);
            for (int r = 0; r < rows.Length; r++)
            {
                // The rows are flipped: with 5 rows, r 0 becomes y 4 and r 4 becomes y 0.
                int y = rows.Length - 1 - r;
                var row = rows[r];
                for (int x = 0; x < row.Length; x++)
                {
                    // A run of '#' becomes one box. Example: '#' at x 2–4 gives end 4, width 3,
                    // centre (2 + 4 + 1) / 2 = 3.5, covering x 2 to 5.
                    if (row[x] == '#')
                    {
                        int end = x;
                        while (end + 1 < row.Length && row[end + 1] == '#')
                            end++;
                        Box(ground, end - x + 1, 1, false, (x + end + 1) / 2f, y + 0.5f);
                        // Jumping to the run's end lets the loop's x++ continue after the run.
                        x = end;
                    }
                    else if (row[x] != ' ')
                        Things[row[x]](root.transform, x, y);
                }
            }
            // Each grid map gets its own effects object.
            SceneEffects();
            return root;
        }

        // A particle effect prefab that removes itself.
        public static ParticleSystem Effect(string name)
        {
            // Builds the template on the first request for a name and reuses it after that.
            if (!effects.TryGetValue(name, out var go))
                effects[name] = go = EngineHost.Template(null, () =>
                {
                    var e = Obj(name);
                    Add<ParticleSystem>(e);
                    Add<AutoDestroy>(e, "delay", 1f);
                    return e;
                });
            // Returns the template's component, so callers hold a prefab reference rather than a
            // live object.
            return go.GetComponent<ParticleSystem>();
        }

        internal static void SceneEffects()
        {
            var go = Obj("SceneEffects");
            var blood = Obj("BloodSound", go.transform);
            // Blood and limbs particles are children of this object, while the other effects are
            // shared prefabs. The blood sound's pitch is randomized between 0.9 and 1.1.
            Add<SceneEffects>(go, "bloodParticle", Particles("Blood", go.transform), "limbsParticle", Particles("Limbs", go.transform),
                "coinParticlePfb", Effect("CoinSparks"), "explosionParticlePfb", Effect("Explosion"),
                "bigExplosionParticlePfb", Effect("BigExplosion"), "bloodSource", Sound(blood, "blood"),
                "pitch", new RangeFloat { start = 0.9f, end = 1.1f });
            Add<AudioRegister>(blood, "audioType", AudioType.Sound);
            Add<AudioPitchRandomizer>(blood);
        }

        // The main camera following the player, with the HUD in front of it.
        internal static void Rig(Vector3 at, bool level)
        {
            var cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            // The camera starts at at + (0, 1, −10), the same offset given to CameraFollow below.
            cam.transform.position = new Vector3(at.x, at.y + 1, -10);
            // Size 5 makes the view 10 units tall, and the HUD's 17.8×10 matches that at 16:9
            // (10·16/9 ≈ 17.78).
            Add<Camera>(cam).orthographicSize = 5;
            Add<CameraFollow>(cam, "dump", 5f, "offset", new Vector3(0, 1, -10));
            Add<PostEffectsController>(cam);
            Add<AudioListener>(cam);
            var hud = Ui("HUD", cam.transform, 0, 0, 17.8f, 10);
            // The HUD sits 10 units in front of the camera.
            hud.localPosition = new Vector3(0, 0, 10);
            Add<Canvas>(hud.gameObject);
            Add<CanvasSetup>(hud.gameObject);
            // Buttons at x ±5 and ±7, y −3.5, 1.6 wide, all fall inside the HUD's ±8.9 × ±5
            // bounds.
            foreach (var (name, x) in new[] { ("Left", -7f), ("Right", -5f), ("Hands", 5f), ("Jump", 7f) })
            {
                var button = Ui(name, hud, x, -3.5f, 1.6f, 1.6f).gameObject;
                Add<MyInput>(button, "ButtonName", name);
                Add<ControlsScaler>(button);
            }
            Add<CoinUpdater>(Label("Coins", hud).gameObject);
            // Home stops here, with only the movement buttons and the coin label.
            if (!level)
                return;
            var sceneUi = Obj("SceneUI", hud).AddComponent<SceneUI>();
            Button("Pause", hud, sceneUi, "OnPauseClicked");
            Set(sceneUi, "helpButton", Button("Help", hud, sceneUi, "OnHelpClicked").gameObject);
            // The exit icon covers 16×8 and starts inactive; SceneUI holds the reference to it.
            var icon = Ui("ExitIcon", hud, 0, 0, 16, 8);
            Add<ExitIcon>(icon.gameObject).marker = Ui("Marker", icon, 0, 0, 0.5f, 0.5f);
            icon.gameObject.SetActive(false);
            Set(sceneUi, "exitIcon", icon.gameObject);
        }

        /// <summary>
        /// The lift starts 8 above the centre and the out point is 8 below it. The dialog's labels
        /// and buttons are all wired to PostLevelManager.
        /// </summary>
        static void PostLevel()
        {
            var cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            Add<Camera>(cam);
            var lift = Obj("Lift", null, 0, 8);
            var ui = Ui("PostLevelUI", null, 0, 0, 16, 9);
            Add<Canvas>(ui.gameObject);
            var panel = Ui("Complete", ui, 0, 0, 8, 6);
            var dialog = Ui("Dialog", panel, 0, 0, 8, 6);
            var manager = Add<PostLevelManager>(Obj("PostLevelManager"), "lift", lift.transform, "centerPoint", Obj("Center").transform,
                "outPoint", Obj("Out", null, 0, -8).transform, "coinText", Label("CoinsCount", dialog),
                "deathsText", Label("Deaths", dialog), "timeText", Label("Time", dialog), "enemiesText", Label("Enemies", dialog));
            Set(manager, "completeDialog", Add<DialogPanel>(panel.gameObject, "dialog", dialog));
            Button("Continue", dialog, manager, "OnContinueClicked");
            Button("Home", dialog, manager, "OnHomeClicked");
        }
    }
}
