// The DialogSystem prefab with every dialog, and the level list item; buttons are wired to the handlers
// their names say.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Compose;

namespace Example
{
    /// <summary>
    /// Registers two templates with EngineHost: a level list item and the DialogSystem root with
    /// every dialog under it. Fields are filled through Compose.Set, and buttons are bound to
    /// handlers by method name.
    /// </summary>
    public static class Dialogs
    {
        public static void Register()
        {
            // The level item must be built first, because the LevelsDialog below takes its
            // LevelItem as the filler's prefab. The name argument is null, so only the returned
            // object refers to this template.
            var levelItem = EngineHost.Template(null, () =>
            {
                var go = Ui("LevelItem", null).gameObject;
                var item = Add<LevelItem>(go);
                Set(item, "indexText", Label("Index", go.transform));
                Set(item, "locker", Add<Image>(Ui("Locker", go.transform).gameObject));
                // The click goes to the LevelItem component on the same object.
                Button("Level", go.transform, item, "OnLevelItemClicked");
                return go;
            });
            EngineHost.Template("DialogSystem", () =>
            {
                // The root is a 16 × 9 Canvas, and each dialog below is an 8 × 6 child of it.
                var root = Ui("DialogSystem", null, 0, 0, 16, 9).gameObject;
                root.AddComponent<Canvas>();
                var list = new List<Dialog>();
                // Each dialog starts inactive and is appended to list in creation order. That list
                // becomes DialogSystem.dialogs at the end, so the array order follows the order of
                // the D calls below.
                T D<T>(string name) where T : Dialog
                {
                    var go = Ui(name, root.transform, 0, 0, 8, 6).gameObject;
                    go.SetActive(false);
                    var d = Add<T>(go);
                    list.Add(d);
                    return d;
                }
                // Adds a "Close" button that calls Hide by default, or the method passed in, on
                // the dialog.
                Transform Close(Dialog d, string method = "Hide")
                {
                    Button("Close", d.transform, d, method);
                    return d.transform;
                }

                var levels = D<LevelsDialog>("LevelsDialog");
                var scroll = Add<ScrollRect>(Ui("Scroll", levels.transform).gameObject);
                // Content is assigned to the ScrollRect before the same RectTransform is handed to
                // LevelsFiller, which fills it with level items.
                scroll.content = Ui("Content", scroll.transform);
                Set(levels, "scrollRect", scroll);
                Add<LevelsFiller>(levels.gameObject, "levelItemPfb", levelItem.GetComponent<LevelItem>(), "content", scroll.content);
                Close(levels);

                var skins = D<SkinsDialog>("SkinsDialog");
                Set(skins, "skinNameText", Label("SkinName", skins.transform));
                // Only horizontal scrolling is kept, since previews are laid out in a single row.
                var snap = Add<SnapScrollRect>(Ui("Skins", skins.transform, 0, 0, 2, 2).gameObject);
                snap.content = Ui("Content", snap.transform);
                snap.vertical = false;
                for (int i = 0; i < World.Skins.Count; i++)
                {
                    // Each preview is 2 wide and placed at x = 2i, so previews sit side by side;
                    // the fourth skin (i = 3) starts at x = 6.
                    var preview = Ui(World.Skins[i].name, snap.content, i * 2, 0, 2, 2).gameObject;
                    Add<SkinPreview>(preview).skinViewData = World.Skins[i];
                    Add<Image>(preview).color = World.SkinColors[i];
                    // The preview object itself becomes the button, rather than a new child from
                    // Compose.Button. Its click calls SetElement on the snap rect with the stored
                    // index i.
                    Add<Button>(preview).onClick.AddPersistentListener(snap, "SetElement", i);
                }
                Set(skins, "snapScrollRect", snap);
                var chestGroup = Ui("ChestGroup", skins.transform);
                Set(skins, "chestPriceText", Label("ChestPrice", chestGroup));
                Button("BuyChest", chestGroup, skins, "OnBuyChestClicked");
                Set(skins, "chestGroup", chestGroup.gameObject);
                var premium = Ui("Premium", skins.transform);
                Label("PremiumText", premium, "Premium");
                Set(skins, "premiumPanel", premium.gameObject);
                Set(skins, "selectButton", Button("Select", skins.transform, skins, "OnSelectClicked").gameObject);
                var buy = Button("Buy", skins.transform, skins, "OnBuySkinClicked");
                Set(skins, "buyButtonText", Label("Price", buy.transform));
                Set(skins, "buyButton", buy.gameObject);
                Close(skins);

                var chest = D<ChestDialog>("ChestDialog");
                var animation = Add<Animation>(chest.gameObject);
                // The clip is registered under its own name, so the Animation can play it by that
                // name. It is an empty clip lasting one second.
                animation.AddClip(new AnimationClip { name = "ChestDialog Open", length = 1f }, "ChestDialog Open");
                Set(chest, "animation", animation);
                Set(chest, "container", Ui("Container", chest.transform));
                Set(chest, "titleText", Label("ChestTitle", chest.transform));
                Button("Ok", chest.transform, chest, "OnResumeClicked");

                var settings = D<SettingsDialog>("SettingsDialog");
                Set(settings, "musicSlider", Slider("Music", settings.transform, settings, "MusicVolumeChanged"));
                Set(settings, "soundSlider", Slider("Sound", settings.transform, settings, "SoundVolumeChanged"));
                // The controls slider ranges up to 8; the music and sound sliders keep the default
                // maximum of 1.
                Set(settings, "controlsSlider", Slider("Controls", settings.transform, settings, "ControlsScaleChanged", 8));
                Set(settings, "bloodToggle", Toggle("Blood", settings.transform, settings, "BloodToggleChanged"));
                Set(settings, "distortionToggle", Toggle("Effects", settings.transform, settings, "DistiortionToggleChanged"));
                Set(settings, "skinTrailToggle", Toggle("Trail", settings.transform, settings, "SkinTrailToggleChanged"));
                // Both language buttons call the same handler and differ only in the stored string
                // argument.
                Button("English", settings.transform, settings, "LanguageChanged", "English");
                Button("Russian", settings.transform, settings, "LanguageChanged", "Russian");
                Button("Restore", settings.transform, settings, "RestorePurchasesClicked");
                Close(settings);

                var cloud = D<CloudDialog>("CloudDialog");
                // These CloudDialog members are assigned directly rather than through Set, and the
                // preview gets a 4 × 4 texture.
                cloud.saveTimeText = Label("LastSave", cloud.transform);
                cloud.saveButton = Button("Save", cloud.transform, cloud, "OnSaveClicked");
                cloud.loadButton = Button("Load", cloud.transform, cloud, "OnLoadClicked");
                cloud.signToggle = Toggle("SignIn", cloud.transform, cloud, "OnSignClicked");
                cloud.preview = new Texture2D(4, 4);
                Close(cloud);

                var multiplayer = D<MultiplayerDialog>("MultiplayerDialog");
                Button("HostPanel", multiplayer.transform, multiplayer, "OnHostPanelClicked");
                Button("ClientPanel", multiplayer.transform, multiplayer, "OnClientPanelClicked");
                Close(multiplayer);

                var host = D<HostDialog>("HostDialog");
                Set(host, "hostToggle", Toggle("Host", host.transform, host, "OnHostToggleChanged"));
                Set(host, "hostIpText", Label("HostIp", host.transform));
                Close(host);

                var client = D<ClientDialog>("ClientDialog");
                Set(client, "clientToggle", Toggle("Connect", client.transform, client, "OnConnectChanged"));
                var address = Ui("Address", client.transform).gameObject;
                Set(client, "ipInputField", Add<InputField>(address));
                Add<InputFieldController>(address);
                // With a null target, Wire returns before adding a listener, so this button is
                // stored on the dialog without any persistent click handler.
                Set(client, "findServersBtn", Button("FindServers", client.transform, null, null));
                Close(client);

                var generator = D<GeneratorDialog>("GeneratorDialog");
                // The three difficulty buttons share Begin and pass 1, 2 or 3 as its argument.
                Button("Easy", generator.transform, generator, "Begin", 1);
                Button("Normal", generator.transform, generator, "Begin", 2);
                Button("Hard", generator.transform, generator, "Begin", 3);
                Close(generator);

                // The pause, help, disconnect and exit dialogs get no Close button; they are left
                // only through their own buttons.
                var pause = D<PauseDialog>("PauseDialog");
                Button("Resume", pause.transform, pause, "OnResumeClicked");
                Button("Settings", pause.transform, pause, "OnSettingsClicked");
                Button("Home", pause.transform, pause, "OnHomeClicked");

                var help = D<HelpDialog>("HelpDialog");
                Button("Watch", help.transform, help, "OnPositiveClicked");
                Button("No", help.transform, help, "OnNegativeClicked");

                var disconnect = D<DisconnectDialog>("DisconnectDialog");
                Button("Yes", disconnect.transform, disconnect, "OnYesClicked");
                Button("Cancel", disconnect.transform, disconnect, "OnCancelClicked");

                var exit = D<ExitDialog>("ExitDialog");
                Button("Quit", exit.transform, exit, "OnExitClicked");
                Button("Cancel", exit.transform, exit, "OnExitCancel");

                var ads = D<AdsDialog>("AdsDialog");
                Set(ads, "videoPriceText", Label("VideoPrice", ads.transform));
                Button("Watch", ads.transform, ads, "ShowAdsClicked");
                // The ads dialog's close button calls HideClicked instead of the default Hide.
                Close(ads, "HideClicked");

                // DialogSystem is added last, after every dialog is in list, so the array it
                // receives is complete.
                Add<DialogSystem>(root).dialogs = list.ToArray();
                return root;
            });
        }
    }
}
