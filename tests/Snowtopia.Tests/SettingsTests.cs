/*
 * Tests for the general, graphics, audio and controls settings tabs. Each test presses the tabs'
 * widgets by path and then checks live engine values, the screen dump, or the file at
 * `game.ConfigPath`. Two tests read that file after the first host is disposed. They pass its text
 * to a new `GameHost(config)`, so the second host starts from the saved settings as on a next
 * launch.
 */
using System.IO;
using I2.Loc;
using Xunit;

namespace Snowtopia.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void LanguageChosenInTheGeneralTabIsAppliedSavedAndReadBackOnTheNextStart()
        {
            // Declared outside the first using block so the saved config text outlives the first
            // host.
            string config;
            using (GameHost game = new GameHost())
            {
                // The language is chosen and then saved in one pass, so the check below sees
                // settings applied and persisted together.
                game.Run("frames 5", "press Canvas/MainMenu/Settings", "press Canvas/Settings/General/Language", "type Français",
                    "press Canvas/Settings/General/Save");

                Assert.Equal("fr", LocalizationManager.CurrentLanguageCode);
                Assert.Contains("Canvas/Settings/Tabs/General/Text: \"Général\"", game.Host.Screen());
                // No Unsaved marker once the change is saved.
                Assert.DoesNotContain("Canvas/Settings/General/Unsaved", game.Host.Screen());
                config = File.ReadAllText(game.ConfigPath);
            }
            // The second host is built from the first host's config text and must come up already
            // in French.
            using (GameHost next = new GameHost(config))
            {
                next.Run("frames 5");

                Assert.Contains("Canvas/MainMenu/Play/Text: \"Jouer\"", next.Host.Screen());

                // The level's HUD in French, without a raw key
                next.Run("press Canvas/MainMenu/Play", "seconds 10");
                string hud = next.Host.Screen();
                Assert.Contains("NotificationWidget(Clone)/Content/Text: \"Nouveaux visiteurs : Débutants\"", hud);
                Assert.Contains("UI/HUD/TutoEntries/Content/Title: \"Bienvenue à Snowtopia\"", hud);
                // The pattern matches a quoted text of upper-case or digit parts joined by
                // underscores, for example "\"A_B\"", but not "\"Jouer\"", so the HUD must show no
                // untranslated key.
                Assert.DoesNotMatch("\"[A-Z0-9]+(_[A-Z0-9{}]+)+\"", hud);
            }
        }

        [Fact]
        public void GraphicsAppliedResizeTheScreenAndAreSaved()
        {
            using GameHost game = new GameHost();
            // Resolution, screen mode and VSync are changed, then Apply and Save are pressed in
            // that order, so the checks see both the live screen and the file.
            game.Run("frames 5", "press Canvas/MainMenu/Settings", "press Canvas/Settings/Tabs/Graphics",
                "press Canvas/Settings/Graphics/Resolution", "type 1280 x 720", "press Canvas/Settings/Graphics/ScreenMode", "type Windowed",
                "press Canvas/Settings/Graphics/VSync", "press Canvas/Settings/Graphics/Apply", "press Canvas/Settings/Graphics/Save");

            Assert.Equal(1280, UnityEngine.Screen.width);
            Assert.Equal(720, UnityEngine.Screen.height);
            Assert.False(UnityEngine.Screen.fullScreen);
            // After the single press on VSync the quality settings report a vSyncCount of 0.
            Assert.Equal(0, UnityEngine.QualitySettings.vSyncCount);
            Assert.Equal(GraphicSettingsData.ScreenModes.Windowed, Core.GameSettings.Graphics.CurrentSettings.ScreenMode);
            // The saved resolution is written with an "x" field holding 1280.
            Assert.Contains("\"x\": 1280", File.ReadAllText(game.ConfigPath));
        }

        [Fact]
        public void AudioVolumesAndMuteReachTheUserMixSnapshot()
        {
            using GameHost game = new GameHost();
            // Only the music volume and the effects mute are changed, and neither is saved.
            game.Run("frames 5", "press Canvas/MainMenu/Settings", "press Canvas/Settings/Tabs/Audio",
                "press Canvas/Settings/Audio/Music", "type 0.25", "press Canvas/Settings/Audio/EffectsMute");

            Game.AudioQueriesService.UserMixSnapshot.getParameterValue("UserMusicVolume", out float music);
            Game.AudioQueriesService.UserMixSnapshot.getParameterValue("UserSfxVolume", out float sfx);
            Assert.Equal(0.25f, music);
            // Muting the effects drives the sfx parameter to 0 even though no volume was typed.
            Assert.Equal(0f, sfx);
            // The unsaved marker shows while changes are pending.
            Assert.Contains("Canvas/Settings/Audio/Unsaved", game.Host.Screen());

            game.Run("press Canvas/Settings/Audio/Cancel");

            Game.AudioQueriesService.UserMixSnapshot.getParameterValue("UserMusicVolume", out music);
            // Cancel restores the value in effect before the edit, 0.8, and turns the mute toggle
            // off again.
            Assert.Equal(0.8f, music);
            Assert.Contains("Canvas/Settings/Audio/EffectsMute: toggle off", game.Host.Screen());
        }

        [Fact]
        public void BackDropsTheChangesNotSaved()
        {
            using GameHost game = new GameHost();
            // Edits on two tabs, the language and then the music volume, are followed by Back with
            // no Save.
            game.Run("frames 5", "press Canvas/MainMenu/Settings", "press Canvas/Settings/General/Language", "type Français",
                "press Canvas/Settings/Tabs/Audio", "press Canvas/Settings/Audio/Music", "type 0.2", "press Canvas/Settings/Back");

            Game.AudioQueriesService.UserMixSnapshot.getParameterValue("UserMusicVolume", out float music);
            // Both edits are dropped: the music volume is back at 0.8 and the menu is still in
            // English.
            Assert.Equal(0.8f, music);
            Assert.Contains("Canvas/MainMenu/Play/Text: \"Play\"", game.Host.Screen());

            // A resolution applied but not saved: reopened, the graphics tab shows the one in effect again
            game.Run("press Canvas/MainMenu/Settings", "press Canvas/Settings/Tabs/Graphics", "press Canvas/Settings/Graphics/Resolution",
                "type 1280 x 720", "press Canvas/Settings/Graphics/Apply", "press Canvas/Settings/Back", "press Canvas/MainMenu/Settings",
                "press Canvas/Settings/Tabs/Graphics");
            // The reopened graphics tab shows dropdown entry 5 with "1920 x 1080" rather than the
            // applied 1280 x 720, and no unsaved marker.
            Assert.Contains("Canvas/Settings/Graphics/Resolution: dropdown 5 \"1920 x 1080\"", game.Host.Screen());
            Assert.DoesNotContain("Canvas/Settings/Graphics/Unsaved", game.Host.Screen());
        }

        [Fact]
        public void KeyRebindIsSavedAndTheNextGameTogglesTheHudWithIt()
        {
            string config;
            using (GameHost game = new GameHost())
            {
                // Binding widget [0] is pressed, then H becomes its key, then Apply is pressed.
                game.Run("frames 5", "press Canvas/MainMenu/Settings", "press Canvas/Settings/Tabs/Controls",
                    "press Canvas/Settings/Controls/Bindings/BindingKeyKeyboard(Clone)[0]", "key H", "press Canvas/Settings/Controls/Apply");

                Assert.Contains("BindingKeyKeyboard(Clone)[0]/Key: \"H\"", game.Host.Screen());
                // Apply is disabled again once the rebinding has been applied.
                Assert.Contains("Canvas/Settings/Controls/Apply: button disabled", game.Host.Screen());
                config = File.ReadAllText(game.ConfigPath);
            }
            using (GameHost next = new GameHost(config))
            {
                // Binding [0] is the one "Default" sets to F1, so after the rebind F1 leaves the
                // toolbar shown.
                next.Run("frames 5", "press Canvas/MainMenu/Play", "seconds 3", "key F1");
                Assert.Contains("UI/HUD/Toolbar", next.Host.Screen());

                // H now hides everything under "UI/HUD/", and a second H brings the toolbar back.
                next.Run("key H");
                Assert.DoesNotContain("UI/HUD/", next.Host.Screen());
                next.Run("key H");
                Assert.Contains("UI/HUD/Toolbar", next.Host.Screen());
            }
        }

        [Fact]
        public void AKeyAlreadyUsedIsTakenFromTheOtherBindingOnlyWhenReplaced()
        {
            using GameHost game = new GameHost();
            string widgets = "Canvas/Settings/Controls/Bindings/BindingKeyKeyboard(Clone)";
            game.Run("frames 5", "press Canvas/MainMenu/Settings", "press Canvas/Settings/Tabs/Controls",
                "press " + widgets + "[1]", "key F1");

            // F1 already belongs to binding [0], so giving it to [1] opens a popup that names
            // "ToggleHUD".
            Assert.Contains("Canvas/BindKeyAlreadyUsedPopIn(Clone)/Binding: \"ToggleHUD\"", game.Host.Screen());
            // Keep leaves [1] on its old key, Space.
            game.Run("press Canvas/BindKeyAlreadyUsedPopIn(Clone)/Keep");
            Assert.Contains(widgets + "[1]/Key: \"Space\"", game.Host.Screen());

            game.Run("press " + widgets + "[1]", "key F1", "press Canvas/BindKeyAlreadyUsedPopIn(Clone)/Replace");

            string screen = game.Host.Screen();
            // Replace strips the key from binding [0], shown as "-", and gives F1 to [1].
            Assert.Contains(widgets + "[0]/Key: \"-\"", screen);
            Assert.Contains(widgets + "[1]/Key: \"F1\"", screen);
            Assert.DoesNotContain("BindKeyAlreadyUsedPopIn", screen);

            // Default puts F1 back on binding [0].
            game.Run("press Canvas/Settings/Controls/Default");
            Assert.Contains(widgets + "[0]/Key: \"F1\"", game.Host.Screen());
        }
    }
}
