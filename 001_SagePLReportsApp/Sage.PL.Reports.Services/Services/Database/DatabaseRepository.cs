using System;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.DAL.PMF.Context;
using Sage.PL.Reports.Services.Interfaces.Database;

namespace Sage.PL.Reports.Services.Services.Database
{
    /// <summary>
    /// Keeps the databases, the selected one (its name is remembered in a file for the next
    /// start) and the database of the contexts.
    /// </summary>
    public class DatabaseRepository : NotifyPropertyChanged, IDatabaseRepository
    {
        private static readonly string DocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
        private static readonly string LastDatabaseFile =
            string.IsNullOrEmpty(DocumentsFolder) ? null : Path.Combine(DocumentsFolder, "LastDatabasePanel");

        private ObservableCollection<Model.Database> _databases = new ObservableCollection<Model.Database>();
        private Model.Database _selectedDatabase;
        private Model.Database _contextDatabase;

        public ObservableCollection<Model.Database> Databases
        {
            get => _databases;
            set
            {
                _databases = value;
                OnPropertyChanged();
            }
        }

        public Model.Database SelectedDatabase
        {
            get => _selectedDatabase;
            set
            {
                _selectedDatabase = value;
                OnPropertyChanged();
                if (value == null || LastDatabaseFile == null)
                {
                    return;
                }

                try
                {
                    File.WriteAllText(LastDatabaseFile, value.Name);
                }
                catch (Exception)
                {
                    // Not remembering the choice never stops the work.
                }
            }
        }

        public Model.Database GetLastDatabase()
        {
            var name = LastDatabaseFile != null && File.Exists(LastDatabaseFile) ? File.ReadAllText(LastDatabaseFile).Trim() : null;
            var database = Databases?.FirstOrDefault(d => d.Name == name);
            if (database != null)
            {
                SelectedDatabase = database;
            }

            return database;
        }

        public void SetDbContext(Model.Database database)
        {
            _contextDatabase = database;
            if (database != null && SelectedDatabase != database)
            {
                SelectedDatabase = database;
            }
        }

        public PMFContext GetDbContext()
        {
            if (_contextDatabase == null)
            {
                return null;
            }

            // A SQL Server context gets its own connection, so contexts on several threads never
            // share one; any other connection (e.g. in memory) is the database itself.
            return _contextDatabase.DbConnection is SqlConnection
                ? new PMFContext(new SqlConnection(_contextDatabase.ConnectionString), true)
                : new PMFContext(_contextDatabase.DbConnection, false);
        }
    }
}
