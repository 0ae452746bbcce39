// Save data of a visitor: when it came and the save data of its brain and controllers.
public static class VisitorSaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public float TimeStartedHours;
        public SaveDataBlock Brain;
        public SaveDataBlock Needs;
        public SaveDataBlock Gameplay;
        public SaveDataBlock Health;
    }
}
