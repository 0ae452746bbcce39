/*
 * Wraps one versioned save payload; As<T> upgrades it to the requested version type through
 * SaveDataBlockUtility and returns null when empty.
 */
using System;

public class SaveDataBlock
{
    public ISaveDataBlockVersion Content;

    public SaveDataBlock(ISaveDataBlockVersion saveData)
    {
        Content = saveData;
    }

    public T As<T>() where T : class, ISaveDataBlockVersion
    {
        if (Content == null)
        {
            return null;
        }
        
        return SaveDataBlockUtility.Convert<T>(Content);
    }
}
