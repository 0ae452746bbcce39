using System;
using System.Collections.Generic;

/// <summary>
/// Tutorial progress kept in a save: the chapter under way (empty once the tutorial is over) and the entries
/// the player has validated
/// </summary>
[Serializable]
public class TutoBoxSaveData
{
    public Guid CurrentChapter;
    public bool IsCompleted;
    public List<Guid> ValidatedEntries = new List<Guid>();
}
