/*
 * Contract for UI elements that open and close, reporting their state and raising events.
 */
using System;

namespace UI
{
    public interface IDisplayable
    {
        event Action HasClosed;
        event Action HasOpened;

        bool IsOpened { get; }

        void Open();
        void Close();
    }
}
