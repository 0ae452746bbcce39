using System;

// Maps each MusicId to the track number of the FMOD music event (0 is silence)
public static class MusicPlayListDefinition
{
    public struct Entry
    {
        public MusicId Id;
        public int TrackNum;
    }

    public static readonly Entry[] Data = CreateData();

    private static Entry[] CreateData()
    {
        MusicId[] _ids = (MusicId[])Enum.GetValues(typeof(MusicId));
        Entry[] _data = new Entry[_ids.Length];
        for (int i = 0; i < _ids.Length; ++i)
        {
            _data[(int)_ids[i]] = new Entry { Id = _ids[i], TrackNum = (int)_ids[i] + 1 };
        }
        return _data;
    }
}
