// Unity's part of the game: the templates the scripts instantiate or load, and the scenes they load.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using static Example.Compose;

namespace Example
{
    /// <summary>
    /// Setup builds the skins and registers the templates and scenes; Boot runs Setup and then
    /// opens Home.
    /// </summary>
    public static class World
    {
        /// <summary>
        /// Read by index alongside SkinNames: skin i gets SkinColors[i], so Gold is yellow and
        /// Ghost is white. Setup loops over SkinNames, so this array must be at least as long.
        /// </summary>
        public static readonly Color[] SkinColors = { Color.red, Color.blue, Color.green, Color.yellow, Color.white };
        static readonly string[] SkinNames = { "Red", "Blue", "Green", "Gold", "Ghost" };

        /// <summary>
        /// Set by each Setup to the Respawner template.
        /// </summary>
        public static GameObject Respawner;
        /// <summary>
        /// A new list on every Setup call, and the GameManager template holds this same list.
        /// </summary>
        public static List<SkinViewData> Skins;

        // Registers everything and loads Home, as the player does on start.
        public static void Boot()
        {
            Setup();
            EngineHost.LoadScene("Home");
            // Three frames run after Home loads, before Program prints the first screen.
            EngineHost.Frame(3);
        }

        public static void Setup()
        {
            EngineHost.Reset();
            NameLayers();
            Skins = new List<SkinViewData>();
            for (int i = 0; i < SkinNames.Length; i++)
            {
                // Purchase ids come from the lowercased name, so Gold gives skin_gold. Only Gold
                // (index 3) is premium and costs 0.99 USD, the rest cost 0.49 USD, and only Ghost
                // (index 4) is hidden.
                var purchase = "skin_" + SkinNames[i].ToLowerInvariant();
                PurchasingHost.SetPrice(purchase, i == 3 ? "0.99 USD" : "0.49 USD");
                // Each skin gets its own body and preview template, made here during Setup.
                Skins.Add(new SkinViewData
                {
                    id = i, name = SkinNames[i], premium = i == 3, hidden = i == 4, parchaseId = purchase,
                    prefab = PlayerBody(SkinNames[i], SkinColors[i]), preview = Preview(SkinNames[i], SkinColors[i])
                });
            }
            Respawner = EngineHost.Template(null, () =>
            {
                var go = Obj("Respawner");
                // The Respawner's networkIdentity is read from its own object right after the
                // component is added.
                Add<Respawner>(go).networkIdentity = go.GetComponent<NetworkIdentity>();
                return go;
            });
            EngineHost.Template("GameManager", () =>
            {
                var go = Obj("GameManager");
                // The manager starts on level 1 of three. The starting data has the tutorial on,
                // only level 1 and skin 0 owned, no chests, and every setting on with
                // controlsScale 4.
                var gm = Add<GameManager>(go, "currentLevelId", 1);
                gm.levels = new List<LevelViewData> { new LevelViewData { id = 1 }, new LevelViewData { id = 2 }, new LevelViewData { id = 3 } };
                gm.skins = Skins;
                gm.data = new Data
                {
                    main = new Data.Main
                    {
                        tutorial = true, levels = new List<LevelData> { new LevelData { id = 1 } },
                        skins = new List<SkinData> { new SkinData { id = 0 } }, chests = new List<int>()
                    },
                    settings = new Data.Settings { sound = 1, music = 1, controlsScale = 4, blood = true, postEffects = true, skinEffects = true },
                    statistic = new Data.Statistic()
                };
                return go;
            });
            EngineHost.Template("MyIAPManager", () =>
            {
                var go = Obj("MyIAPManager");
                Add<MyIAPManager>(go).iapData = new IAPData { purchases = new List<string>() };
                Add<IAPListener>(go);
                return go;
            });
            EngineHost.Template("Toast", () =>
            {
                var go = Ui("Toast", null, 0, 3, 6, 1).gameObject;
                // The toast object starts inactive, and its Toast script holds the ToastText
                // label.
                go.SetActive(false);
                Add<Toast>(go).toastText = Label("ToastText", go.transform);
                return go;
            });
            Dialogs.Register();
            Levels.Register();
        }

        /// <summary>
        /// A UI object tinted with the skin colour, one template per skin.
        /// </summary>
        static GameObject Preview(string name, Color color) => EngineHost.Template(null, () =>
        {
            var go = Ui("Preview " + name, null).gameObject;
            Add<Image>(go).color = color;
            return go;
        });

        /// <summary>
        /// Shared by every player body: built on first use, and Setup does not clear it.
        /// </summary>
        static Spine.SkeletonData skeleton;

        static Spine.SkeletonData Skeleton()
        {
            if (skeleton != null)
                return skeleton;
            skeleton = new Spine.SkeletonData();
            foreach (var name in new[] { "StopRun", "Edle", "Fall", "Jump", "WallJump", "SecondJump", "Slide", "Run", "Throw" })
            {
                // Run lasts 0.5 s with Step events at 0.1 s and 0.35 s, and every other animation
                // lasts 0.4 s with no events. Each one also gets an _Item variant of 0.4 s.
                skeleton.AddAnimation(name, name == "Run" ? 0.5f : 0.4f, name == "Run" ? new[] { (0.1f, "Step"), (0.35f, "Step") } : new (float, string)[0]);
                skeleton.AddAnimation(name + "_Item", 0.4f);
            }
            // The hand bone is the one Hands names through boneName in PlayerBody.
            skeleton.AddBone("hand", 0.35f, 0.1f);
            return skeleton;
        }

        // A player body of one skin, with every component the player scripts require.
        static GameObject PlayerBody(string name, Color color) => EngineHost.Template(null, () =>
        {
            // On PlayerLayer and tagged Player. Controller2D gets the Ground mask, and Hands gets
            // the ItemLayer mask, the hand bone and radius 0.8.
            var go = Obj("Player " + name, null, 0, 0, PlayerLayer);
            go.tag = "Player";
            Sprite(go, color);
            Box(go, 0.8f, 1.2f);
            Body(go, 6);
            Add<Controller2D>(go, "collisionMask", Mask(Ground));
            Add<Player>(go);
            Add<PlayerHealth>(go, "maxHealth", 100);
            Add<Spine.Unity.SkeletonAnimation>(Obj("Skeleton", go.transform)).skeletonData = skeleton ?? Skeleton();
            Add<Hands>(go, "itemMask", Mask(ItemLayer), "boneName", "hand", "radius", 0.8f);
            Add<PlayerInput>(go);
            Add<PlayerAnimation>(go);
            var sounds = Obj("Sounds", go.transform);
            // One looped source plays the slide clip. PlayerSounds gets that source and its clip,
            // while step and jump are separate clips.
            var source = Sound(sounds, "slide");
            source.loop = true;
            Add<PlayerSounds>(go, "step", Clip("step"), "slide", source.clip, "jump", Clip("jump"), "soundSource", source);
            // The Sounds child is registered as AudioType.Sound.
            Add<AudioRegister>(sounds, "audioType", AudioType.Sound);
            Add<PlayerParticles>(go, "wallParticle", Particles("WallDust", go.transform), "airParticle", Particles("AirDust", go.transform),
                "groundParticle", Particles("GroundDust", go.transform));
            Add<PlayerSetup>(go);
            Add<Player2dSync>(go);
            // The trail child holds its own particles and the SkinEffects script.
            var trail = Obj("Trail", go.transform);
            Particles("TrailParticles", trail.transform);
            Add<SkinEffects>(trail);
            return go;
        });
    }
}
