/*
 * Applies each unlockable and keeps a record of it in order of unlocking.
 */
using System.Collections.Generic;

public class UnlockableService
{
    private List<IUnlockable> m_unlocked;

    public IEnumerable<IUnlockable> Unlocked => m_unlocked;

    public UnlockableService()
    {
        m_unlocked = new List<IUnlockable>();
    }

    /// <summary>
    /// Apply runs first, so an unlockable whose Apply throws is not recorded.
    /// </summary>
    public void Unlock(IUnlockable a_unlockable)
    {
        a_unlockable.Apply();
        m_unlocked.Add(a_unlockable);
    }
}
