// A version of a save block's data (a nested V1, V2... class tagged with SaveVersion); SaveDataBlockUtility converts between versions
public interface ISaveDataBlockVersion
{
}
