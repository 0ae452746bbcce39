/*
 * Update drives the tutorial. While no chapter runs, it counts the delay down and starts the
 * chapter at m_chapterIndex. While one runs, it updates each running entry's script and then calls
 * ValidatePending. Scripts report through OnValidate handlers that queue their entry in
 * m_pendingValidations. ValidatePending moves those entries into m_validatedEntries and ends the
 * chapter once all its entries are validated. GetSaveState and RestoreState map the index and the
 * validated ids to and from TutoBoxSaveData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the tutorial chapters of the help data one after the other: a chapter starts after the chapter delay (in
/// unscaled game seconds), shows its instructions, runs the script of each of its entries until it validates,
/// then shows its conclusion. The progress is saved and restored.
/// </summary>
public class TutoBoxService
{
    private readonly HelpData m_data;
    /// <summary>
    /// These ids span all chapters, so entries already validated, for example from a save, are
    /// skipped when their chapter starts.
    /// </summary>
    private readonly HashSet<Guid> m_validatedEntries = new HashSet<Guid>();
    private readonly List<TutoBoxEntryData> m_runningEntries = new List<TutoBoxEntryData>();
    private readonly List<TutoBoxEntryData> m_pendingValidations = new List<TutoBoxEntryData>();
    /// <summary>
    /// Each handler is kept so it can be unsubscribed from the script's OnValidate when the entry
    /// validates.
    /// </summary>
    private readonly Dictionary<TutoBoxEntryData, Action> m_handlers = new Dictionary<TutoBoxEntryData, Action>();

    /// <summary>
    /// Equals the chapter count once the tutorial is over, which stops Update.
    /// </summary>
    private int m_chapterIndex;
    private float m_delay;

    public event Action OnStateChanged;

    /// <summary>
    /// The chapter under way, null while waiting for the next one or once the tutorial is over
    /// </summary>
    public TutoBoxChapterData CurrentChapter { get; private set; }

    public TutoBoxService(HelpData a_data)
    {
        m_data = a_data;
        m_delay = m_data.TutoChapterDelay;
    }

    public bool IsValidated(TutoBoxEntryData a_entry)
    {
        return m_validatedEntries.Contains(a_entry.Id);
    }

    public void RestoreState(TutoBoxSaveData a_state)
    {
        if (a_state == null)
        {
            return;
        }
        m_validatedEntries.Clear();
        m_validatedEntries.UnionWith(a_state.ValidatedEntries);
        // A chapter id that is not found makes FindIndex return -1, which Math.Max turns into the
        // first chapter.
        m_chapterIndex = a_state.IsCompleted ? m_data.TutoChapters.Length : Math.Max(0, Array.FindIndex(m_data.TutoChapters, c => c.Id == a_state.CurrentChapter));
    }

    public TutoBoxSaveData GetSaveState()
    {
        var state = new TutoBoxSaveData();
        state.IsCompleted = m_chapterIndex >= m_data.TutoChapters.Length;
        // The index is only read when not completed, which keeps the array access in range.
        state.CurrentChapter = state.IsCompleted ? Guid.Empty : m_data.TutoChapters[m_chapterIndex].Id;
        state.ValidatedEntries.AddRange(m_validatedEntries);
        return state;
    }

    public void Update()
    {
        if (CurrentChapter == null)
        {
            if (m_chapterIndex >= m_data.TutoChapters.Length)
            {
                return;
            }
            // When the unscaled game clock is absent, Unity's frame delta is used.
            m_delay -= Game.GameTimeUnscaled != null ? Game.GameTimeUnscaled.Elapsed : Time.deltaTime;
            if (m_delay <= 0f)
            {
                StartChapter();
            }
            return;
        }

        foreach (TutoBoxEntryData entry in m_runningEntries.ToArray())
        {
            entry.Script.Update();
        }
        ValidatePending();
    }

    private void StartChapter()
    {
        CurrentChapter = m_data.TutoChapters[m_chapterIndex];
        ShowScreen(CurrentChapter.Instructions);

        foreach (TutoBoxEntryData entry in CurrentChapter.Entries)
        {
            if (IsValidated(entry))
            {
                continue;
            }
            // An entry without a script is queued at once and validates in the ValidatePending
            // call at the end of StartChapter.
            if (entry.Script == null)
            {
                m_pendingValidations.Add(entry);
                continue;
            }
            Action handler = () => m_pendingValidations.Add(entry);
            m_handlers[entry] = handler;
            m_runningEntries.Add(entry);
            entry.Script.OnValidate += handler;
            // The handler is subscribed before Start, so a script that validates during Start is
            // still caught.
            entry.Script.Start();
        }
        OnStateChanged?.Invoke();
        ValidatePending();
    }

    private void ValidatePending()
    {
        // With three entries, two validated and nothing queued, this returns early. A chapter
        // whose entries were all validated already goes on and ends.
        if (m_pendingValidations.Count == 0 && !CurrentChapter.Entries.TrueForAll(IsValidated))
        {
            return;
        }
        foreach (TutoBoxEntryData entry in m_pendingValidations.ToArray())
        {
            // Remove returns false for script-less entries, which were never subscribed or
            // started.
            if (m_runningEntries.Remove(entry))
            {
                entry.Script.OnValidate -= m_handlers[entry];
                m_handlers.Remove(entry);
                entry.Script.End();
            }
            m_validatedEntries.Add(entry.Id);
        }
        m_pendingValidations.Clear();

        if (CurrentChapter.Entries.TrueForAll(IsValidated))
        {
            EndChapter();
        }
        OnStateChanged?.Invoke();
    }

    private void EndChapter()
    {
        if (CurrentChapter.Conclusion != null)
        {
            ShowScreen(new[] { CurrentChapter.Conclusion });
        }
        // Cleared only after ShowScreen, which passes CurrentChapter to the screen. Resetting the
        // delay starts the countdown to the next chapter.
        CurrentChapter = null;
        m_chapterIndex++;
        m_delay = m_data.TutoChapterDelay;
    }

    private void ShowScreen(TutoBoxChapterData.TutoBoxChapterInstructionData[] a_instructions)
    {
        // The true argument lets an inactive screen be found.
        var screen = UnityEngine.Object.FindObjectOfType<ScreenTuto>(true);
        if (screen == null || Interface.UIService == null || a_instructions.Length == 0)
        {
            return;
        }
        // If the screen, the UI service or any instructions are missing, nothing is shown, but
        // progress goes on.
        Interface.UIService.Show(screen).Inflate(CurrentChapter, a_instructions, m_chapterIndex, m_data.TutoChapters.Length);
    }
}
