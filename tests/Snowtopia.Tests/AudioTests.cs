/*
 * Each test boots a GameHost, drives it with scripted input commands such as frames, press, hold
 * and mouse-world, then compares the audio lines the host's Screen prints, mostly through Audio,
 * which picks the line of one event path. NewGame presses Play on the main menu, and SpawnVisitor
 * puts a visitor from the first profile controller at the first navigation node with a ski centre
 * service. The running game is reached through static members of Game, Camera.main and PlayerHost.
 * The assertions mix screen text with live objects, such as the listener's transform.
 */
using System.Linq;
using Xunit;

namespace Snowtopia.Tests
{
    // The audio jobs on the FMOD stand-in, read back from the `audio` lines of Player's screen
    public class AudioTests
    {
        // The audio line of the event instance with this path (the last one created), or null
        static string Audio(GameHost game, string path)
        {
            // The colon after the path stops a longer path that begins with the same text from
            // matching. A null result means no line names the path, and several tests use that to
            // check that an instance is gone.
            return game.Host.Screen().Split('\n').Where(l => l.StartsWith("audio " + path + ":")).LastOrDefault();
        }

        static void SpawnVisitor()
        {
            // First throws when no node offers a SkiCenterNodeService, so call this only after
            // NewGame; the visitor comes from profile controller 0 and enters at that node.
            NavigationNode skiCentre = Game.NavigationSystem.Nodes.First(n => n.FindServices<SkiCenterNodeService>().Any());
            Game.DemoGameplayControler.ProfilControllers[0].Spawn(skiCentre);
        }

        /// <summary>
        /// Holds the whole press command for the second item of the Lifts panel's line, so it goes
        /// to Run as it is.
        /// </summary>
        const string ChairLiftItem = "press UI/Panels/LiftsPanel/Lines/Line widget/LiftBuildingToolbarItem(Clone)[1]";

        static void NewGame(GameHost game)
        {
            // Ten frames bring up the menu, and by then the menu music already plays; three
            // seconds after Play let the game start.
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3");
        }

        [Fact]
        public void TheAudioServiceStartsOnceAndUpdatesTheListenerEachFrame()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10");
            // Captured before the game starts, so the next check can tell that starting a game
            // kept this same service object.
            AudioQueriesService service = Game.AudioQueriesService;
            NewGame(game);

            Assert.Same(service, Game.AudioQueriesService);
            // Exactly one Init snapshot line after menu and new game shows that the service
            // started once.
            Assert.Single(game.Host.Screen().Split('\n'), l => l.StartsWith("audio snapshot:/Init:"));
            // With no saved config, the user mix starts at music 0.8 with full sfx and master
            // volume.
            Assert.Equal("audio snapshot:/UserMix: playing, UserMusicVolume 0.8, UserSfxVolume 1, UserMasterVolume 1", Audio(game, "snapshot:/UserMix"));
            // The listener is found under the main camera, so moving the camera should carry it
            // along.
            UnityEngine.Transform listener = UnityEngine.Camera.main.GetComponentInChildren<FMODUnity.StudioListener>().transform;
            UnityEngine.Vector3 before = listener.position;
            // Holding W for one second must carry the listener more than 100 units towards +z,
            // which shows that its position is refreshed while the camera moves.
            game.Run("hold W", "seconds 1", "release W");
            Assert.True(listener.position.z > before.z + 100f);
        }

        [Fact]
        public void MenuMusicPlaysInTheMenuAndStopsWhenTheGameStarts()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10");
            // After the first menu frames, the menu music plays track 1 from progress 0.
            Assert.Equal("audio event:/Music/Music: playing, Track 1, Progress 0", Audio(game, "event:/Music/Music"));

            NewGame(game);
            // Starting a game stops the menu music instance and sets its Progress to -1, while its
            // line stays on screen.
            Assert.Equal("audio event:/Music/Music: stopped, Track 1, Progress -1", Audio(game, "event:/Music/Music"));
            // The ended tally counts the play-game one-shot once.
            Assert.Contains("audio ended: event:/JGL_PlayGame x1", game.Host.Screen());
        }

        [Fact]
        public void InGameMusicPlaysTheTutorialTrackUntilTheFirstVisitorThenTheAgeTrack()
        {
            using GameHost game = new GameHost();
            NewGame(game);
            // Before any visitor arrives, the in-game music plays track 1.
            Assert.Equal("audio event:/Music/InGameMusic: playing, Track 1", Audio(game, "event:/Music/InGameMusic"));

            SpawnVisitor();
            // Two frames let the visitor's arrival reach the music.
            game.Run("frames 2");
            // The track of the research age: MusicTrack_Enum.Age1 = 3, Age3 = 4
            Assert.Equal("audio event:/Music/InGameMusic: playing, Track 3", Audio(game, "event:/Music/InGameMusic"));
            // The menu music event is started a second time for the first visitor, with
            // FirstVisitor 1 and Progress still -1.
            Assert.Equal("audio event:/Music/Music: playing, started 2, Track 1, Progress -1, FirstVisitor 1", Audio(game, "event:/Music/Music"));
            // Unlocking age 3 and running one frame moves the in-game track to 4.
            Game.GameplaySession.UnlockAge(3);
            game.Run("frames 1");
            Assert.Equal("audio event:/Music/InGameMusic: playing, Track 4", Audio(game, "event:/Music/InGameMusic"));
        }

        [Fact]
        public void AmbienceFollowsTheNatureUnderTheCameraAndItsMoves()
        {
            using GameHost game = new GameHost();
            NewGame(game);
            // Right after a new game the camera is at rest, so CameraSpeed is 0 and no birds or
            // trees are heard.
            Assert.Equal("audio event:/Ambience/Nature: playing, Birds 0, Trees 0, CameraHeight 0.6, CameraSpeed 0, WindQuiet 1", Audio(game, "event:/Ambience/Nature"));

            // Over the forest north-east of the ski centre
            game.Run("hold W", "frames 38", "release W", "hold D", "frames 18");
            // The pattern needs a non-zero digit followed by at least one more digit, so the speed
            // must reach at least 10 while D is held.
            Assert.Matches("CameraSpeed [1-9][0-9]+", Audio(game, "event:/Ambience/Nature"));
            game.Run("release D", "seconds 2");
            // The trailing comma keeps values such as 1.5 or 10 from matching, so Trees must be
            // exactly 1 once the camera has rested two seconds over the forest.
            Assert.Contains("Trees 1,", Audio(game, "event:/Ambience/Nature"));
        }
    
        [Fact]
        public void ToolbarButtonsClick()
        {
            using GameHost game = new GameHost();
            NewGame(game);
            // The first press of the Lifts button plays the TypeB click.
            game.Run("press UI/HUD/Toolbar/Lifts");
            Assert.Equal("audio event:/GUI_Button_Click_TypeB: playing", Audio(game, "event:/GUI_Button_Click_TypeB"));
            // A second press of the same button plays the _Alt variant instead.
            game.Run("press UI/HUD/Toolbar/Lifts");
            Assert.Equal("audio event:/GUI_Button_Click_TypeB_Alt: playing", Audio(game, "event:/GUI_Button_Click_TypeB_Alt"));
        }

        [Fact]
        public void SkiersNearTheCameraPlayTheirLocomotionSound()
        {
            using GameHost game = new GameHost();
            NewGame(game);
            SpawnVisitor();
            game.Run("frames 2");
            // At the default zoom the visitor is beyond the listener's reach, so no skier instance
            // has a line.
            Assert.Null(Audio(game, "event:/IGS_Skier"));

            // Zoomed in on the ski centre, the visitor walks within reach of the listener
            UnityEngine.PlayerHost.SetMouseScroll(new UnityEngine.Vector2(0f, 8f));
            game.Run("frames 2");
            // The anchors make the whole line match: a position of numbers, the skier neither
            // falling nor getting up, state 2 and no focus.
            Assert.Matches("^audio event:/IGS_Skier: playing, at [-0-9. ]+, SkierFalling 0, SkierGettingUp 0, SkierState 2, Focus 0$", Audio(game, "event:/IGS_Skier"));
            UnityEngine.PlayerHost.SetMouseScroll(new UnityEngine.Vector2(0f, -20f));
            // Zooming far out stops the instance, but its line stays and reads stopped rather than
            // disappearing.
            game.Run("frames 2");
            Assert.StartsWith("audio event:/IGS_Skier: stopped", Audio(game, "event:/IGS_Skier"));
        }
    
        [Fact]
        public void SavedVolumesAndMutesReachTheUserMixWhenTheAudioServiceStarts()
        {
            // Muted channels reach the mix as 0 whatever their volume: master 1.0 muted gives 0,
            // sfx 0.7 muted gives 0, and music 0.4 unmuted stays 0.4.
            string config = "{ \"AudioSettingsData\": { \"Master\": { \"Volume\": 1.0, \"IsMuted\": true }, "
                + "\"Music\": { \"Volume\": 0.4, \"IsMuted\": false }, \"Sfx\": { \"Volume\": 0.7, \"IsMuted\": true } } }";
            using GameHost game = new GameHost(config);
            // Only ten menu frames run, so these values come from the service's start and not from
            // starting a game.
            game.Run("frames 10");
            Assert.Equal("audio snapshot:/UserMix: playing, UserMusicVolume 0.4, UserSfxVolume 0, UserMasterVolume 0", Audio(game, "snapshot:/UserMix"));
        }
    
        [Fact]
        public void TheMusicIsFilteredWhileABuildingIsPlacedAndItsConstructionSounds()
        {
            using GameHost game = new GameHost();
            NewGame(game);
            // Choosing the third maintenance item starts the placement tool, and while it runs the
            // music filter snapshot plays.
            game.Run("press UI/HUD/Toolbar/Maintenance", "press UI/Panels/MaintenancePanel/Lines/Line widget/BuildingToolbarMaintenanceItem(Clone)[2]", "frames 2");
            Assert.Equal("audio snapshot:/InGame/IGM_FilterMusic: playing", Audio(game, "snapshot:/InGame/IGM_FilterMusic"));

            // The research lab: placed, turned, validated
            game.Run("mouse-world -27 -356", "click");
            // The first click gives the step sound; the second, below, gives the valid sound.
            Assert.Equal("audio event:/IGS_Generic_Building_Create_Step: playing", Audio(game, "event:/IGS_Generic_Building_Create_Step"));
            game.Run("click", "frames 2");
            Assert.Equal("audio event:/IGS_Generic_Building_Create_Valid: playing", Audio(game, "event:/IGS_Generic_Building_Create_Valid"));
            // Validation ends placement, so the filter snapshot stops and the construction sound
            // plays at the site, whose x begins with -2 as the mouse was at -27.
            Assert.Equal("audio snapshot:/InGame/IGM_FilterMusic: stopped", Audio(game, "snapshot:/InGame/IGM_FilterMusic"));
            Assert.StartsWith("audio event:/IGS_Construction: playing, at -2", Audio(game, "event:/IGS_Construction"));

            // Holding F11 for two frames finishes the building, and the construction instance's
            // line then disappears instead of reading stopped.
            game.Run("hold F11", "frames 2", "release F11");
            Assert.Null(Audio(game, "event:/IGS_Construction"));
        }

        [Fact]
        public void ALiftSoundsItsConstructionItsStationsAndTowersOnceOpenTakesTheFocusWhenSelectedAndStopsWhenDestroyed()
        {
            using GameHost game = new GameHost();
            NewGame(game);
            // A chair lift from (10, -343) to (10, -40); its construction sound sits at the first
            // station, at height 6 and z -340.
            game.Run("press UI/HUD/Toolbar/Lifts", ChairLiftItem, "mouse-world 10 -343", "click", "mouse-world 10 -40", "click", "frames 2");
            Assert.Equal("audio event:/IGS_Construction: playing, at 10 6 -340", Audio(game, "event:/IGS_Construction"));

            // A slope back down, both finished with the cheat key, the lift staffed from the statistics screen
            SlopeTests.DrawSlope(game, "3 -32", "-20 -150", "-15 -344");
            game.Run("hold F11", "frames 2", "release F11", "press UI/HUD/Menu/Stats", "press UI/Screens/Stats/Tabs/Lifts",
                "press UI/Screens/Stats/Windows/Lifts/Lines/LiftLine(Clone)/Workers/Slots/WorkSlot(Clone)[0]", "press UI/Screens/Stats/Close");
            // Once the lift is finished, the construction instance has no line left, and the tally
            // counts it once.
            Assert.Null(Audio(game, "event:/IGS_Construction"));
            Assert.Contains("event:/IGS_Construction x1", game.Host.Screen());
            // The entry station of the open, staffed lift plays unfocused, with speed 0.17 and
            // Damaged -1.
            Assert.Equal("audio event:/IGS_Ski_lift_Station_Entry: playing, at 10 6 -340, Stop 0, Started 0, Focus 0, FocusInstant 0, Speed 0.17, Damaged -1",
                Audio(game, "event:/IGS_Ski_lift_Station_Entry"));
            Assert.StartsWith("audio event:/IGS_Ski_lift_Station_Exit: playing", Audio(game, "event:/IGS_Ski_lift_Station_Exit"));
            Assert.StartsWith("audio event:/IGS_Ski_lift_Mechanic: playing", Audio(game, "event:/IGS_Ski_lift_Mechanic"));
            // The engine starts with Focus 2, unlike the stations; the trailing comma keeps values
            // such as 20 or 2.5 from matching.
            Assert.Contains("Focus 2,", Audio(game, "event:/IGS_Ski_lift_Engine"));
            // Chairs passing the tower nearest the camera
            game.Run("seconds 5");
            // The pattern is unanchored, so any tally beginning with 1 to 9, such as x1 or x12,
            // passes: at least one tower sound is counted.
            Assert.Matches("event:/IGS_Ski_lift_Tower x[1-9]", game.Host.Screen());

            // Clicking midway along the lift's line selects the lift.
            game.Run("mouse-world 10 -200", "click", "frames 2");
            Assert.Contains("event:/IGS_Ski_lift_Select x1", game.Host.Screen());
            // Selection moves the stations to Focus -1 and the engine to Focus 1, with the instant
            // values set the same.
            Assert.Contains("Focus -1, FocusInstant -1", Audio(game, "event:/IGS_Ski_lift_Station_Entry"));
            Assert.Contains("Focus 1, FocusInstant 1", Audio(game, "event:/IGS_Ski_lift_Engine"));

            // Destroyed from its panel: its sounds stop and the destroy sounds play
            game.Run("press UI/HUD/Selection/Panel/Contents/Lift/Destroy", "frames 2");
            // After destruction the entry station instance has no line left.
            Assert.Null(Audio(game, "event:/IGS_Ski_lift_Station_Entry"));
            Assert.Contains("event:/IGS_Ski_lift_Destroy x1", game.Host.Screen());
            Assert.Equal("audio event:/IGS_Generic_Building_Destroy: playing", Audio(game, "event:/IGS_Generic_Building_Destroy"));
        }
    }
}
