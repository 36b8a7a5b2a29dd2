// Stand-in for the host's trading application as an OLE automation server: start, log on, ping, quit, kill.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingApp
{
    /// <summary>
    /// One running instance of the trading application. The running instances are kept in
    /// memory, keyed by their process id, as the operating system would list them.
    /// </summary>
    public class Application
    {
        private static readonly Dictionary<int, Application> _running = new Dictionary<int, Application>();
        private static int _lastProcessId = 1000;

        private Application(int processId)
        {
            ProcessId = processId;
        }

        public static IReadOnlyCollection<int> RunningProcessIds
        {
            get
            {
                lock (_running)
                {
                    return _running.Keys.ToList();
                }
            }
        }

        public int ProcessId { get; }

        public bool Visible { get; set; }

        public string Database { get; private set; }

        public int UserId { get; private set; }

        public bool IsRunning
        {
            get
            {
                lock (_running)
                {
                    return _running.ContainsKey(ProcessId);
                }
            }
        }

        /// <summary>
        /// Starts a new instance of the application (as creating the automation object does).
        /// </summary>
        public static Application Start()
        {
            lock (_running)
            {
                var application = new Application(++_lastProcessId);
                _running.Add(application.ProcessId, application);
                return application;
            }
        }

        /// <summary>
        /// Logs the instance on to a firm database as an ERP user.
        /// </summary>
        public void Logon(string database, int userId)
        {
            if (!IsRunning)
            {
                throw new InvalidOperationException($"Process {ProcessId} is not running.");
            }

            Database = database;
            UserId = userId;
        }

        /// <summary>
        /// Answers while the instance runs; a dead automation server would throw instead.
        /// </summary>
        public bool Ping()
        {
            if (!IsRunning)
            {
                throw new InvalidOperationException($"Process {ProcessId} is not running.");
            }

            return Database != null;
        }

        /// <summary>
        /// Logs off and ends the instance.
        /// </summary>
        public void Quit()
        {
            if (!Kill(ProcessId))
            {
                throw new InvalidOperationException($"Process {ProcessId} is not running.");
            }

            Database = null;
        }

        /// <summary>
        /// Ends a process by its id, as the operating system does; false when none runs.
        /// </summary>
        public static bool Kill(int processId)
        {
            lock (_running)
            {
                return _running.Remove(processId);
            }
        }
    }
}
