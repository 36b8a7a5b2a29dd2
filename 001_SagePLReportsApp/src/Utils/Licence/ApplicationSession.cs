using System;
using Sage.PL.Reports.Model;

namespace Sage.PL.Reports.App.Utils.Licence
{
    /// <summary>
    /// The panel's session on one firm database, opened after the licence check passes. Only the
    /// session that opened it (its id and owner tag) may close it.
    /// </summary>
    public class ApplicationSession
    {
        private Guid _sessionId;
        private string _ownerTag;

        /// <summary>
        /// The database the session is open on; null when none is.
        /// </summary>
        public Database Database { get; private set; }

        public void Initialize(Database database, Guid sessionId, string ownerTag)
        {
            Database = database;
            _sessionId = sessionId;
            _ownerTag = ownerTag;
            database.Initialized = true;
        }

        /// <summary>
        /// Closes the session when <paramref name="sessionId"/> and <paramref name="ownerTag"/> are its own.
        /// </summary>
        public void Deinitialize(Guid sessionId, string ownerTag)
        {
            if (Database == null || sessionId != _sessionId || ownerTag != _ownerTag)
            {
                return;
            }

            Database.Initialized = false;
            Database = null;
        }
    }

    /// <summary>
    /// Opens the panel's session on a database whose licence check has passed.
    /// </summary>
    public class BootstrapperPmf
    {
        public void Start(Database database)
        {
            AppGlobals.ApplicationSession.Initialize(database, AppGlobals.SessionId, AppGlobals.OwnerTag);
        }
    }
}
