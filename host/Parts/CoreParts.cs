/*
 * Builds the main camera, GameManager, AudioSourceManager and MusicManager as root objects, then
 * fills the given ui object with the zone HUD, the overlays, the dialog and confirmation windows,
 * and the settings window with its button. Each piece is an object found or made by child path
 * through Make.Child, and its components are added with Add or At, with inspector values set in
 * their callbacks. Build runs ZoneInfo, Overlays, Dialogs and Settings last, in that order, and
 * all four write under the same ui object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parts of the game scene: camera, sound and music, GameManager, the overlays (transition, notification, dialog, confirmation, message, defeat, health warning), settings and the zone info HUD.
/// </summary>
public static class CoreParts
{
    public static void Build(GameObject ui)
    {
        // Camera.main looks for the MainCamera tag. A z of -10 puts the camera in front of objects
        // at z 0, so they fall within its view.
        GameObject camera = Make.Root("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        // The starting field of view of 60 matches defaultFieldOfView and the Default zoom entry
        // below.
        camera.Add<Camera>(c => c.fieldOfView = 60);
        camera.Add<CameraController>(c =>
        {
            c.xSmooth = 3;
            c.ySmooth = 3;
            c.deadZoneWidth = 1;
            c.deadZoneHeight = 1;
            c.MaxDistance = new Vector2(6, 4);
            c.playerFocusOffset = 2;
            c.playerFocusBoost = 1.5f;
            c.defaultFieldOfView = 60;
            // A narrower view looks closer: CloseUp is 40 and FarAway is 90, on either side of
            // Default at 60.
            c.zoomLevelFieldOfViews = new[]
            {
                Zoom(ZoomLevel.CloseUp, 40),
                Zoom(ZoomLevel.Default, 60),
                Zoom(ZoomLevel.FarAway, 90)
            };
            c.zoomSmooth = 0.1f;
            c.zoomDeadZone = 0.1f;
        });

        Make.Root("GameManager").Add<GameManager>(g =>
        {
            g.loadStartZone = true;
            g.startZone = GameScene.StartZone;
            g.transitionWaitTime = 0.2f;
            g.transitionSounds = Ui.Sounds("TransitionSound", 2);
        });

        GameObject sound = Make.Root("AudioSourceManager");
        // With playOnAwake off, the manager's own source stays silent until something plays it.
        sound.Add<AudioSource>(s => s.playOnAwake = false);
        sound.Add<AudioSourceManager>(m =>
        {
            m.abilityEffectVolume = 0.2f;
            // The prefab carries its own AudioSource with playOnAwake off, added before the
            // AutoDestroyAudioSource component on the same root.
            m.autoDestroyAudioSource = Make.Prefab<AutoDestroyAudioSource>("AutoDestroyAudioSource", p =>
            {
                p.Add<AudioSource>(s => s.playOnAwake = false);
                p.Add<AutoDestroyAudioSource>();
            });
        });

        Make.Root("MusicManager").Add<MusicManager>(m =>
        {
            m.crossfadeDuration = 0.5f;
            // There is one entry for each MusicZone value, in enum order, and each is a 120-second
            // clip named after its zone with Music appended. A new MusicZone value gets a clip
            // with no change here.
            m.zoneAudioClips = Array.ConvertAll((MusicZone[])Enum.GetValues(typeof(MusicZone)),
                zone => new MusicZoneAudioClip { zone = zone, audioClip = Make.Clip(zone + "Music", 120) });
        });

        ZoneInfo(ui);
        Overlays(ui);
        Dialogs(ui);
        Settings(ui);
    }

    static ZoomLevelFieldOfView Zoom(ZoomLevel level, float fieldOfView)
    {
        return new ZoomLevelFieldOfView { zoomLevel = level, fieldOfView = fieldOfView };
    }

    /// <summary>
    /// The HUD of the zone: DungeonInfo, ArenaInfo and QuestTracker, shown by zone (their components come with the
    /// dungeon, arena and town parts).
    /// </summary>
    static void ZoneInfo(GameObject ui)
    {
        // The three children exist before ZoneInfo is added, so they are already on its object
        // from the moment it is added.
        GameObject zoneInfo = ui.Child("ZoneInfo");
        zoneInfo.Child("DungeonInfo");
        zoneInfo.Child("ArenaInfo");
        zoneInfo.Child("QuestTracker");
        zoneInfo.Add<ZoneInfo>();
    }

    static void Overlays(GameObject ui)
    {
        GameObject health = ui.Child("HealthWarning");
        health.Add<Animator>();
        health.Add<HealthWarning>();

        GameObject notification = ui.Child("Notification");
        GameObject textPanel = notification.Child("TextPanel");
        textPanel.Add<Text>();
        // Four more Text layers go under TextPanel/TextMask. Child makes TextMask on the first
        // pass and reuses it for the other three.
        foreach (string layer in new[] { "TextBackLeft", "TextFrontLeft", "TextBackRight", "TextFrontRight" })
            textPanel.At<Text>("TextMask/" + layer);
        notification.Add<Animator>();
        notification.Add<Notification>(n =>
        {
            n.messageShowSound = Make.Clip("NotificationShow");
            n.messageHideSound = Make.Clip("NotificationHide");
            n.countdownSound = Make.Clip("Countdown");
            n.countdownCompleteSound = Make.Clip("CountdownComplete");
            n.duration = 1.5f;
        });

        GameObject defeat = ui.Child("DefeatOverlay");
        defeat.ShadowText("BorderShadow/CenterStrip/Text");
        defeat.Add<Animator>();
        defeat.Add<DefeatOverlay>(d =>
        {
            d.defeatSound1 = Make.Clip("Defeat1");
            d.defeatSound2 = Make.Clip("Defeat2");
            d.openDelay = 1;
            d.timeScale = 0.25f;
        });

        GameObject message = ui.Child("Message");
        message.ShadowText("Window/Text");
        message.Add<Animator>();
        message.Add<Message>(m =>
        {
            m.openSound = Make.Clip("MessageOpen");
            m.closeSound = Make.Clip("MessageClose");
        });

        GameObject transition = ui.Child("TransitionOverlay");
        // ShadowText makes the Message child. Child then finds that same object instead of making
        // a second one and deactivates it, so the overlay starts with its message hidden.
        transition.ShadowText("Message");
        transition.Child("Message").Inactive();
        transition.Add<Animator>();
        transition.Add<TransitionOverlay>();
    }

    static void Dialogs(GameObject ui)
    {
        GameObject dialog = ui.Child("Dialog");
        // Child makes both Window and Panel. The later ShadowText and Image paths all start under
        // this panel.
        GameObject panel = dialog.Child("Window/Panel");
        panel.Add<Image>();
        panel.Add<Button>();
        panel.ShadowText("TextPanel/NameText");
        panel.ShadowText("TextPanel/DialogText");
        panel.ShadowText("IconPanel/IconText");
        panel.Image("PortraitPanel/PortraitImage");
        dialog.Add<Animator>();
        dialog.Add<Dialog>(d =>
        {
            d.characterDelay = 0.02f;
            d.openSound = Make.Clip("DialogOpen");
            d.closeSound = Make.Clip("DialogClose");
            d.messageSounds = Ui.Sounds("DialogType", 3);
            // The Wispy and Boss profiles each get a 1x1 sprite of the same name from Make.Sprite.
            d.dialogProfiles = new[]
            {
                new DialogProfile { type = DialogProfileType.Wispy, name = "Wispy", portraitImage = Make.Sprite("Wispy") },
                new DialogProfile { type = DialogProfileType.Boss, name = "Boss", portraitImage = Make.Sprite("Boss") }
            };
        });

        GameObject confirmation = ui.Child("Confirmation");
        confirmation.ShadowText("Window/Panel/TextPanel/CustomText");
        confirmation.Button("Window/Panel/ButtonPanel/CancelButton");
        confirmation.Button("Window/Panel/ButtonPanel/ConfirmButton");
        confirmation.Add<Animator>();
        confirmation.Add<Confirmation>();
    }

    /// <summary>
    /// The pause window and the button that opens it.
    /// </summary>
    static void Settings(GameObject ui)
    {
        GameObject settings = ui.Child("Settings");
        // ButtonPanel is made under the object WindowFrame returns, and the vsync toggle (on at
        // start) and three buttons go under it.
        GameObject buttons = settings.WindowFrame().Child("ButtonPanel");
        buttons.At<Toggle>("VsyncToggle", t => t.isOn = true);
        buttons.Button("ReturnToTownButton");
        buttons.Button("MainMenuButton");
        buttons.Button("ExitGameButton");
        settings.Add<Animator>();
        settings.Add<Settings>(s =>
        {
            s.openSounds = Ui.Sounds("SettingsOpen");
            s.closeSounds = Ui.Sounds("SettingsClose");
        });

        // SettingsButton goes on the same object as the button at ui/SettingsButton, outside the
        // Settings window it opens.
        ui.Button("SettingsButton").gameObject.Add<SettingsButton>();
    }
}
