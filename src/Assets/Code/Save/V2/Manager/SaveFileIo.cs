/*
 * Reads and writes save files as readable JSON through the Odin serializer, and lists or deletes
 * them in the persistent data folder. Each file holds two SaveDataBlock entries written in order,
 * metadata first and save data second, so a reader takes the first value for the metadata and
 * skips it to reach the save data. SaveFileHandle pairs a file path with its decoded V1 metadata
 * for listing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sirenix.Serialization;
using UnityEngine;

public class SaveFileHandle
{
    public MetaData.V1         MetaData;
    public string              Path;
}

public static class SaveFileIo
{
    public static string FolderPath
    {
        get
        {
            // Saves live in a Saved subfolder of Unity's per-user persistent data path.
            return Path.Combine(Application.persistentDataPath, "Saved");
        }
    }

    public static string SaveExtension
    {
        get
        {
            return ".save";
        }
    }

    public static void WriteFile(string path, SaveDataBlock metaData, SaveDataBlock saveData)
    {
        SerializationContext serializationContext = new SerializationContext();

        // FileMode.Create truncates an existing file at the path.
        using (var stream = File.Open(path, FileMode.Create))
        {
            JsonDataWriter writer = new JsonDataWriter(stream, serializationContext, true);
            writer.EnableTypeOptimization = false;
            writer.FormatAsReadable = true;
            
            var dataSerializer = Serializer.Get<SaveDataBlock>();
            // Entry order matters: ReadMetaData reads the first value and ReadSaveData skips it to
            // take the second.
            dataSerializer.WriteValue("MetaData", metaData, writer);
            dataSerializer.WriteValue("SaveData", saveData, writer);

            writer.FlushToStream();
            stream.Flush();
        }

        ReadMetaData(path);
    }

    public static SaveDataBlock ReadMetaData(string path)
    {
        using (var stream = File.Open(path, FileMode.Open))
        {
            DeserializationContext deserializationContext = new DeserializationContext();
            JsonDataReader reader = new JsonDataReader(stream, deserializationContext);
            var dataSerializer = Serializer.Get<SaveDataBlock>();
            var readBlock = dataSerializer.ReadValue(reader);
            return readBlock;
        }
    }

    /// <summary>
    /// Read the meta data and then the save data of the same file
    /// </summary>
    /// <param name="path"> The path of the file to read </param>
    /// <returns> The save data payload </returns>
    public static SaveDataBlock ReadSaveData(string path)
    {
        using (var stream = File.Open(path, FileMode.Open))
        {
            DeserializationContext deserializationContext = new DeserializationContext();
            JsonDataReader reader = new JsonDataReader(stream, deserializationContext);
            
            var dataSerializer = Serializer.Get<SaveDataBlock>();
            // Reads and discards the metadata entry so the next ReadValue returns the save data.
            dataSerializer.ReadValue(reader);
            var readBlock = dataSerializer.ReadValue(reader);
            return readBlock;
        }
    }

    public static string CreateSavePath(DateTime dateTime)
    {
        // The file name is the DateTime tick count plus the extension, so two saves created within
        // the same tick share a path.
        string path = Path.Combine(FolderPath, (dateTime.Ticks + SaveExtension));
        
        // Ensure that the directory exist
        if (!Directory.Exists(FolderPath))
        {
            Directory.CreateDirectory(FolderPath);
        }

        return path;
    }

    public static IEnumerable<SaveFileHandle> GetAllSaveFiles()
    {
        // Scan save folder
        DirectoryInfo directory = new DirectoryInfo(FolderPath);
        // A missing folder yields an empty sequence rather than an error.
        if (!directory.Exists)
        {
            yield break;
        }

        var files = directory.GetFiles("*" + SaveExtension);
        foreach (var file in files)
        {
            string path = Path.Combine(FolderPath, file.Name);
            // Files whose metadata cannot be obtained as MetaData.V1 are skipped; the sequence is
            // lazy, so files are read only as the caller enumerates.
            var saveFile = ReadMetaData(path).As<MetaData.V1>();
            if (saveFile == null)
            {
                continue;
            }
            
            yield return new SaveFileHandle
            {
                Path = path,
                MetaData = saveFile
            };
        }
    }
    
    public static void DeleteSaveAndAutoSaveFromFile(SaveFileHandle a_saveFile)
    {
        // Materializes the list first, which reads every save file's metadata, before any
        // deletion.
        List<SaveFileHandle> saveFiles = new List<SaveFileHandle>(GetAllSaveFiles());
        List<SaveFileHandle> saveFilesToDelete = new List<SaveFileHandle>();
        saveFilesToDelete.Add(a_saveFile);
        for (int i = 0; i < saveFiles.Count; i++)
        {
            // Besides the given file, every autosave sharing its session Id is deleted.
            if (saveFiles[i].MetaData.IsAutoSaved && saveFiles[i].MetaData.Id == a_saveFile.MetaData.Id)
                saveFilesToDelete.Add(saveFiles[i]);
        }
        for (int j = 0; j < saveFilesToDelete.Count; j++) 
        {
            Debug.Log(saveFilesToDelete[j].Path ?? "");
            File.Delete(saveFilesToDelete[j].Path);            
        }
    }
}
