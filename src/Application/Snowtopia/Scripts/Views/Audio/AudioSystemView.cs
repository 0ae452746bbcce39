/*
 * Editor view asset for audio debugging, driven by Odin attributes: editing a toggle calls the
 * method named in its OnValueChanged, which starts or stops a debug snapshot, switches tree
 * ambiance on the audio service, or relabels the quick-debug foldout. In play mode with quick
 * debug on, OnUpdate tracks camera height in QD_1 and listens for the J and K shortcuts. Gizmos
 * label the nature influence map, and a private music controller plays chosen playlist tracks.
 */
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using FMOD;
using FMODUnity;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(menuName = "Snowtopia/Views/AudioSystem")]
public class AudioSystemView : BaseSystemView
{
    /// <summary>
    /// The foldout title is read from QuickDebugGroupTitle through the $ prefix, and toggling this
    /// calls DoEnableQuickDebug to change that title.
    /// </summary>
    [FoldoutGroup("$QuickDebugGroupTitle"), LabelText("Enable Quick Debug"), OnValueChanged("DoEnableQuickDebug")]
public bool QuickDebugEnabled;

    [FoldoutGroup("$QuickDebugGroupTitle"), LabelText("QD_1")]
    public float QD_1;
    [FoldoutGroup("$QuickDebugGroupTitle"), LabelText("QD_2")]
    public float QD_2;

    /// <summary>
    /// Each toggle pushes its new value to the audio queries service when edited; the J and K
    /// shortcuts set these same fields and call the same methods.
    /// </summary>
    [FoldoutGroup("Experimental"), LabelText("TreeZone"), OnValueChanged("DoEnableTrees")]
    public bool Trees;
    [FoldoutGroup("Experimental"), LabelText("TreeZoneWithBirds"), OnValueChanged("DoEnableTreesWithBirds")]
    public bool TreesWithBirds;


    public override string GetName()
    {
        return "Audio";
    }

    /// <summary>
    /// Runs only in play mode with QuickDebugEnabled set, so the keyboard shortcuts do nothing
    /// otherwise.
    /// </summary>
    public override void OnUpdate()
    {
        if( Application.isPlaying && QuickDebugEnabled )
        {
            UpdateQuickDebug();
            UpdateQuickKeybordShorcut();
        }
    }

    private void UpdateQuickDebug()
    {
        // Returns early without an interface service or an orbital camera, leaving QD_1 at its
        // last value.
        if( Interface.InterfaceService == null ) return;
        OrbitalCameraController _camController = Interface.InterfaceService.CameraController as OrbitalCameraController;
        if( _camController == null ) return;

        Vector3 _ground = World.Terrain.Project(_camController.Position);

        // Camera height above the terrain below it: a camera at y 50 over ground at y 12 gives
        // QD_1 = 38.
        float _height = (_camController.Position.y - _ground.y) ;
        QD_1 = _height;
    }

    private void UpdateQuickKeybordShorcut()
    {
        // Each shortcut turns the other tree ambiance off before turning its own on, so a shortcut
        // never leaves both enabled.
        if( Input.GetKeyDown(KeyCode.J) )
        {
            TreesWithBirds = false;
            DoEnableTreesWithBirds();
            Trees = true;
            DoEnableTrees();
        }
        else if( Input.GetKeyDown(KeyCode.K) )
        {
            Trees = false;
            DoEnableTrees();
            TreesWithBirds = true;
            DoEnableTreesWithBirds();
        }
    }

    [Title("Mute")]
    [OnValueChanged("DoMuteMusic")]
    [LabelText("Music")]
public bool MuteMusic;

    [OnValueChanged("DoMuteAmbient")]
    [LabelText("Ambient")]
    public bool MuteAmbient;

    [TitleAttribute("Debug")]
    [OnValueChanged("DoSoloDebugVca")]
    [LabelText("Solo Debug VCA")]
    public bool SoloDebugVCA;

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        
        if ( Game.InfluenceMaps == null || Game.InfluenceMaps.Nature == null ) return;

        BaseInfluenceMap _influenceMap = Game.InfluenceMaps.Nature;

        // Needs the ambiance controller, interface service and an orbital camera; any missing one
        // ends the method.
        if( AmbiantZone )
        {
            if( Game.AudioQueriesService.AmbianceController == null ) return;
            if( Interface.InterfaceService == null ) return;
            OrbitalCameraController _camController = Interface.InterfaceService.CameraController as OrbitalCameraController;
            if( _camController == null ) return;

            Vector3 _ground = World.Terrain.Project(_camController.Position);

            Vector3 _direction = _camController.Target - _camController.Position ;
            
            Gizmos.color = Color.yellow ;
            Gizmos.DrawSphere( _ground, 2f );

            // Cell under the projected ground point; its value is drawn in magenta at that point,
            // formatted N0 as a whole number.
            DORBEDEX.Structures.Point _index = _influenceMap.Grid.GetCellIndexBounded(_ground.ToHorizontal());
            float v = (float)_influenceMap.Grid.Get(_index.x, _index.y);

            _ground.DrawLabel(v.ToString("N0"), Color.magenta, fontSize: 20 );
                            
            for (int i = 0; i < _influenceMap.Grid.CountX; ++i)
            {
                for (int j = 0; j < _influenceMap.Grid.CountY; ++j)
                {
float v2 = (float)_influenceMap.Grid[i, j];
Vector2 _influenceMapMin = _influenceMap.Grid.Min;
Vector2 _influenceMapMax = _influenceMap.Grid.Max;
Vector2 _cellSize = _influenceMap.Grid.CellSize;

                    // Each label sits at its cell's minimum corner at y 0: with Min (-100, -100)
                    // and CellSize (4, 4), cell (3, 2) is labelled at (-88, 0, -92).
                    new Vector3(
                        _influenceMapMin.x + i * _cellSize.x,
                        0f,
                        _influenceMapMin.y + j * _cellSize.y).DrawLabel(v2.ToString("N0"), Color.blue, fontSize: 8 );
                }
            }

		
        }
    }

    private void DoDisplayAmbiantSphere()
    {
        
    }

    private void DoEnableTreesWithBirds()
    {
        Game.AudioQueriesService.EnableAmbianceTreesWithBirds(TreesWithBirds);
    }

    private void DoEnableTrees()
    {
        Game.AudioQueriesService.EnableAmbianceTrees(Trees);
    }

    private void DoEnableQuickDebug()
    {
        if( QuickDebugEnabled )
        {
            QuickDebugGroupTitle = "Quick Debug --> ENABLED";
        }
        else
        {
            QuickDebugGroupTitle = "Quick Debug";
        }

    }

[TitleGroup("MusicPlayer")]
[TitleGroup("MusicPlayer/MusicZone")]
[EnumPaging]
[HideLabel]
[InlineButton("Play", " PLAY ")]
[InlineButton("Stop", " STOP ")]
public MusicId MusicId;
private string QuickDebugGroupTitle = "Quick Debug";

[Title("AmbiantSphere")]
public bool AmbiantZone;
    [OnValueChanged("DoDisplayAmbiantSphere")]
    private AudioMusicController musicControlerDebug = new AudioMusicController();

    /// <summary>
    /// The enum's integer value indexes MusicPlayListDefinition.Data, so each MusicId must be a
    /// valid index there; that entry's TrackNum reaches the controller.
    /// </summary>
    public void Play(MusicId music)
    {
        musicControlerDebug.SetMusic(MusicPlayListDefinition.Data[(int)music].TrackNum);
    }
    /// <summary>
    /// Sends track number 0 to the same debug controller.
    /// </summary>
    public void Stop()
    {
        musicControlerDebug.SetMusic(0);
    }

    // Mute
    FMOD.Studio.EventInstance muteMusicSnapshot;
    FMOD.Studio.EventInstance muteAmbientSnapshot;
    FMOD.Studio.EventInstance soloDebugVcaSnapshot;
    private void DoMuteMusic()
    {
        EnableSnapshot( MuteMusic, ref muteMusicSnapshot );
    }

    private void DoMuteAmbient()
    {
        EnableSnapshot( MuteAmbient, ref muteAmbientSnapshot );
    }

    private void DoSoloDebugVca()
    {
        EnableSnapshot( SoloDebugVCA, ref soloDebugVcaSnapshot );
    }

    /// <summary>
    /// Starts the snapshot when enable is true and stops it with fade-out otherwise. An instance
    /// without a valid handle is left alone, so the toggle then only changes the bool field.
    /// </summary>
    private void EnableSnapshot( bool enable, ref FMOD.Studio.EventInstance snapshot )
    {
        if( enable )
        {
            if( snapshot.isValid() && snapshot.hasHandle() )
            {
                snapshot.start();

                Core.Debug["Audio"].Log.Write(" Start snapshot " + GetEventPath( snapshot ) );
            }
        }
        else
        {
            if( snapshot.isValid() && snapshot.hasHandle() )
            {
                snapshot.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                Core.Debug["Audio"].Log.Write(" Stop snapshot " + GetEventPath( snapshot ) );
            }
        }
        
    }

    /// <summary>
    /// Returns the event's path for logging, or an empty string when the description lookup does
    /// not return OK.
    /// </summary>
    private string GetEventPath(FMOD.Studio.EventInstance eventInstance)
    {
        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT result = eventInstance.getDescription(out eventDescription);
        string path = "";
        if (result == FMOD.RESULT.OK)
        {
            eventDescription.getPath(out path);
        }
        return path;
    }

    /// <summary>
    /// Releases the instance the field held before creating a new one from snapshotPath.
    /// </summary>
    private void NewSnapshotInstance( ref FMOD.Studio.EventInstance snapshot, string snapshotPath )
    {
        snapshot.release();
        snapshot = RuntimeManager.CreateInstance( snapshotPath );
    }

    private void EndSnapshotInstance( ref FMOD.Studio.EventInstance snapshot )
    {
        if( snapshot.isValid() )
        {
            snapshot.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            snapshot.release();
        }
    }

    private void DumpDebugInfo()
    {
        Core.Debug["Audio"].Log.Write("AudioSystemViewInstanceId : " + GetInstanceID());
        Core.Debug["Audio"].Log.Write("muteMusicSnapshot EventInstance is valid : " + muteMusicSnapshot.isValid() + " - has Handle : " + muteMusicSnapshot.hasHandle() );
        Core.Debug["Audio"].Log.Write("muteAmbientSnapshot EventInstance is valid : " + muteAmbientSnapshot.isValid() + " - has Handle : " + muteAmbientSnapshot.hasHandle() );
    }

    public override void OnBegin()
    {
        Core.Debug["Audio"].Log.Write("AudioSystemView>OnBegin()");
    }

    public override void OnEnd()
    {
        Core.Debug["Audio"].Log.Write("AudioSystemView>OnBegin()");
        // The mute snapshots are stopped immediately and released only in play mode;
        // musicControlerDebug.Stop runs in edit mode as well.
        if( Application.isPlaying )
        {
            EndSnapshotInstance( ref muteMusicSnapshot );
            EndSnapshotInstance( ref muteAmbientSnapshot );
        }
        musicControlerDebug.Stop();
    }

}
