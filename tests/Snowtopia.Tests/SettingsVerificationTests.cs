/*
 * Writes a set of invalid settings into a config taken from a first run, then starts a second host
 * on it. The test checks that general, graphics, audio and controls settings come back corrected,
 * and that the corrected value replaces the bad one in the file.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Snowtopia.Tests
{
    public class SettingsVerificationTests
    {
        // GameSettings runs each settings struct's Verification on what it loads, applies and saves the result.
        [Fact]
        public void OutOfRangeSettingsOnDiskComeBackClampedAtTheNextStart()
        {
            // A first host supplies a full, valid config, so only the fields edited below are out
            // of range.
            JObject config;
            using (GameHost game = new GameHost())
            {
                game.Run("frames 5");
                config = JObject.Parse(File.ReadAllText(game.ConfigPath));
            }
            config["GeneralSettingsData"]["CurrentLanguage"]["Code"] = "xx";
            config["GeneralSettingsData"]["AutoSaveFrequency"] = 500;
            config["GraphicSettingsData"]["Resolution"] = JObject.Parse("{ \"x\": 123, \"y\": 45 }");
            config["GraphicSettingsData"]["ScreenMode"] = 7;
            config["GraphicSettingsData"]["QualityLevel"] = 99;
            config["AudioSettingsData"]["Music"]["Volume"] = 3;
            config["AudioSettingsData"]["Sfx"]["Volume"] = -1;
            // A binding whose input fields are null.
            config["ControlsSettingsData"]["bindings"] = JArray.Parse("[ { \"inputType\": null, \"inputSource\": null } ]");

            using GameHost next = new GameHost(config.ToString());
            next.Run("frames 5");

            GeneralSettingsData general = Core.GameSettings.General.CurrentSettings;
            GraphicSettingsData graphics = Core.GameSettings.Graphics.CurrentSettings;
            AudioSettingsData audio = Core.GameSettings.Audio.CurrentSettings;
            // The unknown language code "xx" becomes "en", and a frequency of 500 is brought down
            // to 120.
            Assert.Equal(("en", 120f), (general.CurrentLanguage.Code, general.AutoSaveFrequency));
            // A resolution of 123 x 45 is replaced by the last entry of `HandledResolutions`.
            Assert.Equal(GameSettingsUtil.HandledResolutions.Last(), graphics.Resolution);
            // Screen mode 7 becomes FullScreen and quality level 99 becomes 5.
            Assert.Equal((GraphicSettingsData.ScreenModes.FullScreen, 5), (graphics.ScreenMode, graphics.QualityLevel));
            // Volumes are held to the range 0 to 1: 3 becomes 1 and -1 becomes 0.
            Assert.Equal((1f, 0f), (audio.Music.Volume, audio.Sfx.Volume));
            // The binding with null fields is dropped, which leaves the list empty.
            Assert.Empty(Core.GameSettings.Controls.CurrentSettings.bindings);
            // The file on disk holds the clamped music volume of 1, so the correction was saved
            // back.
            Assert.Equal(1f, (float)JObject.Parse(File.ReadAllText(next.ConfigPath))["AudioSettingsData"]["Music"]["Volume"]);
        }
    }
}
