// Stand-in for the DORBEDEX framework's logs (studio code, absent): named logs written to standard output.
using System;
using System.Collections.Generic;

namespace DORBEDEX.Unity
{
    public interface ILog
    {
        string Name { get; }
        void Write(string message);
        void Error(string message);
        void Assert(bool condition, string message = null);
    }

    public interface ILogWithProvider : ILog
    {
        ILog this[string name] { get; }
    }

    public class ConsoleLog : ILog
    {
        public string Name { get; }

        public ConsoleLog(string name)
        {
            Name = name;
        }

        public void Write(string message)
        {
            Console.Out.WriteLine("[" + Name + "] " + message);
        }

        public void Error(string message)
        {
            Write("Error: " + message);
        }

        public void Assert(bool condition, string message = null)
        {
            if (!condition)
            {
                Write("Assertion failed" + (message != null ? ": " + message : ""));
            }
        }
    }

    // One log for the default context, and one a name from the provider's contexts.
    public class LogMixed : ILogWithProvider
    {
        private readonly ILog m_log;
        private readonly IDebugContextProvider m_provider;

        public LogMixed(ILog log, IDebugContextProvider provider)
        {
            m_log = log;
            m_provider = provider;
        }

        public string Name => m_log.Name;
        public ILog this[string name] => m_provider.Get(name).Log;

        public void Write(string message) => m_log.Write(message);
        public void Error(string message) => m_log.Error(message);
        public void Assert(bool condition, string message = null) => m_log.Assert(condition, message);
    }
}
