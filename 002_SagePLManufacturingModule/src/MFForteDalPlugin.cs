/*
 * Supplies the inherited MSSQL DAL plugin base with one resource manager per SQL script category:
 * schemas, tables, views, data, stored procedures, foreign keys, upgrades and end-of-uninstall. It
 * also exposes the inherited connection and builds a separate SA connection.
 */
using Sage.PL.Manufacturing.Module.Resources.Data;
using Sage.PL.Manufacturing.Module.Resources.Schemas;
using Sage.PL.Manufacturing.Module.Resources.StoredProcedures;
using Sage.PL.Manufacturing.Module.Resources.Tables;
using Sage.PL.Manufacturing.Module.Resources.Views;
using Symfonia.Modules.DALPlugin.MSSQL;
using System.Data.SqlClient;
using System.Resources;
using Sage.PL.Manufacturing.Module.Resources.Keys;
    using Sage.PL.Manufacturing.Module.Resources.Uninstall;
using Sage.PL.Manufacturing.Module.Resources.Upgrade;

namespace Sage.PL.Manufacturing.Module
{
    /// <summary>
    /// Sealed, so these resource-manager choices can only be changed here.
    /// </summary>
    public sealed class MFForteDalPlugin : ForteAdminMSSQLServerDALPlugin
    {
        protected override ResourceManager SchemasResourceManager => Resources.Schemas.Schemas.ResourceManager;

        protected override ResourceManager TablesResourceManager => Resources.Tables.Tables.ResourceManager;

        protected override ResourceManager ViewsResourceManager => Resources.Views.Views.ResourceManager;

        protected override ResourceManager DataResourceManager => Resources.Data.MFData.ResourceManager;

        protected override ResourceManager StoredProceduresResourceManager => Resources.StoredProcedures.StoredProcedures.ResourceManager;

        protected override ResourceManager ForeignKeysResourceManager => Resources.Keys.ForeignKeys.ResourceManager;

        public SqlConnection GetConnection => Connection;

        /// <summary>
        /// Each read builds a new, unopened SqlConnection from the SA connection string with its
        /// password replaced by SAPwd, so the caller owns and must dispose every instance it gets.
        /// </summary>
        public SqlConnection GetSAConnection => new SqlConnection(new SqlConnectionStringBuilder(SAConnection.ConnectionString){Password = SAPwd.ToString()}.ConnectionString);

        protected override ResourceManager UpgradeResourceManager => Resources.Upgrade.Upgrade.ResourceManager;

        /// <summary>
        /// Resource manager for the scripts that end an uninstall.
        /// </summary>
        protected override ResourceManager EndUninstallResourceManager => Resources.Uninstall.EndUninstallResource.ResourceManager;
    }
}
