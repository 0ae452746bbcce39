// An entry of a visitor's history log (IHistoryLog.Entries).
public interface IHistoryEntry
{
}
