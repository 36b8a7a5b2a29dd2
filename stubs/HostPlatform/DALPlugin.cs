// Stand-in for the host ERP platform's SQL Server DAL plugin base: it walks the module's scripts but runs none (no SQL Server here).
// Settings from the host's .config: connectionStrings "Firm" (the firm's database) and "SA" (the administrator login), appSettings
// "SAPassword". The static FirmConnectionString / SAConnectionString / SAPassword override them when set; a missing setting gives "".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Resources;
using Symfonia.Common.DAL;

namespace Symfonia.Modules.DALPlugin.MSSQL
{
    public abstract class ForteAdminMSSQLServerDALPlugin : IDALPlugin
    {
        private readonly List<KeyValuePair<string, string>> _walkedScripts = new List<KeyValuePair<string, string>>();

        public static string FirmConnectionString { get; set; }

        public static string SAConnectionString { get; set; }

        public static string SAPassword { get; set; }

        protected abstract ResourceManager SchemasResourceManager { get; }

        protected abstract ResourceManager TablesResourceManager { get; }

        protected abstract ResourceManager ViewsResourceManager { get; }

        protected abstract ResourceManager DataResourceManager { get; }

        protected abstract ResourceManager StoredProceduresResourceManager { get; }

        protected abstract ResourceManager ForeignKeysResourceManager { get; }

        protected abstract ResourceManager UpgradeResourceManager { get; }

        protected abstract ResourceManager EndUninstallResourceManager { get; }

        protected SqlConnection Connection => new SqlConnection(FirmConnectionString ?? ConfigurationManager.ConnectionStrings["Firm"]?.ConnectionString ?? string.Empty);

        protected SqlConnection SAConnection => new SqlConnection(SAConnectionString ?? ConfigurationManager.ConnectionStrings["SA"]?.ConnectionString ?? string.Empty);

        protected string SAPwd => SAPassword ?? ConfigurationManager.AppSettings["SAPassword"] ?? string.Empty;

        public IReadOnlyList<KeyValuePair<string, string>> WalkedScripts => _walkedScripts;

        /// <summary>Schemas, tables, foreign keys, views, stored procedures, then data.</summary>
        public IList<KeyValuePair<string, string>> InstallScripts() => Walk(SchemasResourceManager, TablesResourceManager,
            ForeignKeysResourceManager, ViewsResourceManager, StoredProceduresResourceManager, DataResourceManager);

        public IList<KeyValuePair<string, string>> UpgradeScripts() => Walk(UpgradeResourceManager);

        public IList<KeyValuePair<string, string>> EndUninstallScripts() => Walk(EndUninstallResourceManager);

        private IList<KeyValuePair<string, string>> Walk(params ResourceManager[] managers)
        {
            var scripts = managers.SelectMany(m => m.GetResourceSet(CultureInfo.InvariantCulture, true, true).Cast<DictionaryEntry>()
                .Select(e => new KeyValuePair<string, string>((string)e.Key, e.Value?.ToString()))
                .OrderBy(s => s.Key, StringComparer.Ordinal)).ToList();
            _walkedScripts.AddRange(scripts);
            return scripts;
        }
    }
}
