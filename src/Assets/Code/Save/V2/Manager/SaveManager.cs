/*
 * Coordinates saving and loading of a game session. Saving builds a metadata block and a save-data
 * block from the running game services and hands both to SaveFileIo. Loading reads the save-data
 * block, upgrades it to SaveData.V1, selects the level by the handle's metadata, starts the
 * LoadingScreen scene additively and sets FlagLoadPending; OnLoadFinished must be called
 * afterwards to clear the flag and fire onLoadFinished, with CurrentLoadingData kept between the
 * two calls.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using DORBEDEX.Unity;

public class SaveManager
{
    public const int CONST_VERSION_CODE = 2;

    /// <summary>
    /// Pairs the handle being loaded with its decoded save payload; passed to both load callbacks.
    /// </summary>
    public class LoadingData
    {
        public SaveFileHandle SaveFile;
        public SaveData.V1   SaveData;
    }

    // Event callback for save
    public Action<SaveFileHandle> onSaveStart;
    public Action<SaveFileHandle> onSaveFinished;

    // Event callback for load
    public Action<LoadingData> onLoadStart;
    public Action<LoadingData> onLoadFinished;
    public bool FlagLoadPending = false;
    public LoadingData CurrentLoadingData;

    public SaveManager()
    {
        onSaveStart += (saveFile) =>
        {
            UnityEngine.Debug.Log("Start to save " + saveFile.Path);
        };

        onSaveFinished += (saveFile) =>
        {
            UnityEngine.Debug.Log("Save finished on " + saveFile.Path);
        };

        onLoadStart += (loadingData) =>
        {
            UnityEngine.Debug.Log("Start to load " + loadingData.SaveFile.Path);
        };

        onLoadFinished += (loadingData) =>
        {
            UnityEngine.Debug.Log("Load finish from " + loadingData.SaveFile.Path);
        };
    }

    public void SaveToFile(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // The metadata name is the file name without extension, e.g. Saved/123.save gives 123.
        Save(path, GetMetaData(Path.GetFileNameWithoutExtension(path)), GetSaveData());
    }

    public void Autosave()
    {
    }
    
    public void Save(string a_path, SaveDataBlock a_metaData, SaveDataBlock a_data)
    {
        SaveFileIo.WriteFile(a_path, a_metaData, a_data);
    }

    /// <summary>
    /// Loads a game from a save file
    /// </summary>
    /// <param name="saveFileHandle"> The handle of the save file </param>
    public bool Load(SaveFileHandle saveFileHandle)
    {
        try
        {
            CurrentLoadingData = new LoadingData();
            CurrentLoadingData.SaveFile = saveFileHandle;

            SaveDataBlock dataBlock = SaveFileIo.ReadSaveData(saveFileHandle.Path);
            // As converts older save-data versions up to V1; null means the block had no content
            // or could not be obtained as V1.
            CurrentLoadingData.SaveData = dataBlock.As<SaveData.V1>();
            if (CurrentLoadingData.SaveData == null)
            {
                throw new IOException("Can't get save data at path: " + saveFileHandle.Path);
            }

            // onLoadStart fires once the payload decodes and before the level lookup, so it runs
            // even when loading then fails.
            if (onLoadStart != null)
            {
                onLoadStart(CurrentLoadingData);
            }

            // The level is chosen by the Peak id from the handle's metadata, so the handle must
            // carry metadata read from the same file.
            LevelData l_leveldata = Core.Levels.FirstOrDefault(l => l.id == CurrentLoadingData.SaveFile.MetaData.Peak);
            if (l_leveldata == null)
                throw new System.Collections.Generic.KeyNotFoundException("Can't get level with id: " + CurrentLoadingData.SaveFile.MetaData.Peak);

            Core.CurrentLevel = l_leveldata;
            // The loading screen is loaded additively and learns the target scene through
            // SceneLoaderComponent's static field.
            SceneLoaderComponent.SceneToLoad = Core.CurrentLevel.sceneName;
            SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Additive);

            FlagLoadPending = true;
            return true;
        }
        catch
        {
        }

        // Any exception above, including a missing file or level, ends here and the method returns
        // false; FlagLoadPending is left as it was and CurrentLoadingData may hold partial state.
        return false;
    }

    /// <summary>
    /// Ends a load started by Load: clears the pending flag, then invokes onLoadFinished with the
    /// data Load stored.
    /// </summary>
    public void OnLoadFinished()
    {
        FlagLoadPending = false;
        if(onLoadFinished != null)
        {
            onLoadFinished(CurrentLoadingData);
        }
    }

    public SaveDataBlock GetMetaData(string a_name = "")
    {
        // Construct a metadata
        var nowDate = DateTime.Now;

        var lMetaData = new MetaData.V1
        {
            Id = Game.GameplaySession.SessionGuid,
            DateTime = nowDate,
            GameTime = Game.GameTimeMapping.GetDate(Game.GameTimeHours.Time)
        };
        // When no level is selected, picks the one whose scene name matches the active scene and
        // stores it as current.
        if (Core.CurrentLevel == null)
        {
            Core.CurrentLevel = Core.Levels.FirstOrDefault(l => l.sceneName == SceneManager.GetActiveScene().name);
        }
        lMetaData.Peak = Core.CurrentLevel.id;
        lMetaData.VisitorCount = Game.AgentSimulation.Agents.Count;
        lMetaData.Name = a_name;

        SaveDataBlock dataBlock = new SaveDataBlock(lMetaData);
        return dataBlock;
    }

    public SaveDataBlock GetSaveData()
    {
        var saveData = new SaveData.V1();
        saveData.NavigationGraph = Game.NavigationSystem.GetSaveData();
        
        var buildingList = new System.Collections.Generic.List<SaveDataBlock>();
        // Ghost buildings and buildings returning null save data are left out.
        foreach (BuildingController controller in Game.BuildingService.Buildings)
        {
            // We don't save plot building
            if (controller.State == BuildingState.Ghost)
            {
                continue;
            }
            
            BuildingSaveData.V1 saveDataBlock = controller.GetSaveData();
            if (saveDataBlock == null)
            {
                continue;
            }
            
            // Each building block is stamped with its descriptor ID before being wrapped.
            saveDataBlock.BuildingDescriptor = controller.Descriptor.ID;
            buildingList.Add(new SaveDataBlock(saveDataBlock));
        }
        saveData.Buildings = buildingList.ToArray();
        
        // Agent simulation
        saveData.SimulationState = Game.AgentSimulation.GetSaveData();
        
        // Game service
        var gameService = new GameServiceData.V1();
        gameService.WorkerServiceData = Game.WorkOwnerService.GetSaveState();
        saveData.GameServiceData = new SaveDataBlock(gameService);
        
        // Gameplay save state
        var gameplaySaveState = new GameplaySaveState.V1();
        // Gameplay state gathers controller data, camera position and target, simulation and game
        // clocks, and tutorial state into one V1 block.
        gameplaySaveState.Controller = Game.DemoGameplayControler.GetSaveData();
        gameplaySaveState.CameraPosition = Interface.CameraController.Position;
        gameplaySaveState.CameraTarget = Interface.CameraController.Target;
        gameplaySaveState.SimulationTimeSeconds = Game.SimulationTimeSeconds.Time;
        gameplaySaveState.GameTimeHours = Game.GameTimeHours.Time;
        gameplaySaveState.TutoState = Interface.TutoSystem.GetSaveState();
        saveData.GameplaySaveState = new SaveDataBlock(gameplaySaveState);
        
        // GameplaySession save data
        saveData.GameplaySession = SaveUtility.AsDataBlock(Game.GameplaySession.Save());
        
        // Create save block
        return new SaveDataBlock(saveData);
    }
}
