public static class SaveUtility
{
    /// <summary>
    /// Packages save data in a SaveDataBlock
    /// </summary>
    /// <typeparam name="T">The version type of SaveData</typeparam>
    /// <param name="data">The data to package</param>
    /// <returns>SaveDataBlock containing provided SaveData</returns>
    [System.Obsolete("Use SaveDataBlock constructor directly instead")]
    public static SaveDataBlock AsDataBlock<T>(this T data) where T: ISaveDataBlockVersion
    {
        return new SaveDataBlock(data);
    }
}
