/// <summary>
/// Enumerations used to pick music: MusicId names each track, loop and snippet by style, while the
/// other two choose a track per game stage and a zone variant.
/// </summary>
public enum MusicId
{
    EarlyOne1,
    EarlyOne2,
    EarlyOne3,
    ZenTrack,
    ZenLoop,
    ZenSnippet1,
    ZenSnippet2,
    JazzyTrack,
    JazzyLoop,
    JazzySnippet,
    FeelgoodTrack,
    FeelgoodLoop,
    FeelgoodSnippet,
    ClubbingTrack,
    ClubbingLoop,
    ClubbingSnippet1,
    ClubbingSnippet2,
    OneNoteRawMountainTrack,
    OneNoteRawMountainSnippet,
    OneNoteResortNatureTrack,
    OneNoteResortServiceTrack,
    OneNoteResortTechTrack,
    JumpyTrack,
    JumpyLoop,
    JumpySnippet1,
    JumpySnippet2,
}

public enum MusicTrack_Enum
{
    Silence = 0,
    Tutorial = 1,
    /// <summary>
    /// Values are explicit: Age1 is 3 and Age2 is 2, so numeric order differs from declaration
    /// order.
    /// </summary>
    Age1 = 3,
    Age2 = 2,
    Age3 = 4,
}

public enum Zone1MusicVariant
{
    Base,
    Nature,
    Technic,
    Service,
}
