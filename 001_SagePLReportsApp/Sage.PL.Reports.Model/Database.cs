using System.Collections.ObjectModel;
using System.Data.Common;
using System.Data.SqlClient;
using Sage.PL.Reports.Common;

namespace Sage.PL.Reports.Model
{
    /// <summary>
    /// One firm database the panel can work on. Its name and connection string come from the
    /// panel's settings.
    /// </summary>
    public class Database : NotifyPropertyChanged
    {
        private ObservableCollection<User.User> _users = new ObservableCollection<User.User>();
        private DbConnection _dbConnection;

        public Database(string name, string connectionString)
        {
            Name = name;
            ConnectionString = connectionString;
        }

        /// <summary>
        /// For a connection made elsewhere (e.g. an in-memory database).
        /// </summary>
        public Database(string name, DbConnection dbConnection)
        {
            Name = name;
            _dbConnection = dbConnection;
            ConnectionString = dbConnection.ConnectionString;
        }

        public string Name { get; }

        public string ConnectionString { get; }

        /// <summary>
        /// The SQL Server connection of the connection string, made on first use.
        /// </summary>
        public DbConnection DbConnection => _dbConnection ??= new SqlConnection(ConnectionString);

        /// <summary>
        /// Set once the database passed the licence check and its session is up.
        /// </summary>
        public bool Initialized { get; set; }

        public ObservableCollection<User.User> Users
        {
            get => _users;
            set
            {
                _users = value;
                OnPropertyChanged();
            }
        }
    }
}
