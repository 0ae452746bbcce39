/*
 * Sample versioned block family: four nested versions tagged 1 to 4 and a static Convert for each
 * adjacent pair, the shape SaveDataBlockUtility looks for.
 */
using System;

public static class TestBlockData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public int MyValue;
    };

    [SaveVersion(2)]
    public class V2 : ISaveDataBlockVersion
    {
        public int MyValue;
        public int MyOtherValue;
    };

    [SaveVersion(3)]
    public class V3 : ISaveDataBlockVersion
    {
        public int MyValue;
        public int MyOtherValue;
    };

    [SaveVersion(4)]
    public class V4 : ISaveDataBlockVersion
    {
        public int MyValue;
        public int MyOtherValue;
    };

    /// <summary>
    /// Each converter builds a new instance of the next version; upgrading V1 to V4 runs all three
    /// in order.
    /// </summary>
    public static V2 Convert(V1 source)
    {
        V2 newData = new V2();
        return newData;
    }

    public static V3 Convert(V2 source)
    {
        V3 newData = new V3();
        return newData;
    }

    public static V4 Convert(V3 source)
    {
        V4 newData = new V4();
        return newData;
    }
}
