/*
 * Checks that the firm databases are read from the settings, and that CheckLicence refuses in two
 * cases. The first is when the host finds no licence. The second is when the online licencing flag
 * is on. In both cases the database is left uninitialized, and in the first no session database is
 * set.
 */
using System.Linq;
using System.Threading.Tasks;
using Sage.PL.Reports.App.Utils.Licence;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Services.Services.Database;
using Symfonia.Common.Licencing;
using Xunit;

namespace Reports.App.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void GetDatabaseList_ReturnsTheFirmDatabasesOfTheSettings()
        {
            var databases = RegistrationDatabase.GetDatabaseList(new DatabaseRepository()).ToList();

            // Names come back in the order the settings list them, and the second entry carries
            // its own connection string.
            Assert.Equal(new[] { "Firma A", "Firma B" }, databases.Select(d => d.Name));
            Assert.Equal("Data Source=localhost;Initial Catalog=FirmaB;Integrated Security=True", databases[1].ConnectionString);
        }

        [Fact]
        public async Task CheckLicence_HostFindsNoLicence_RefusesAndOpensNoSession()
        {
            // A fresh session is opened first, so the null session database checked below belongs
            // to this test.
            RegistrationDatabase.NewSessionPMF();
            var database = new Database("Firma A", "Data Source=localhost;Initial Catalog=FirmaA");

            var licenced = await AppGlobals.CheckLicence(database, null, RegistrationDatabase.BootstrapperPmf);

            Assert.False(licenced);
            Assert.False(database.Initialized);
            Assert.Null(AppGlobals.ApplicationSession.Database);
        }

        [Fact]
        public async Task CheckLicence_OnlineFunctionalityNotInUse_Refuses()
        {
            // The online flag is static, so the finally block turns it off again before any later
            // test reads it.
            FTemporaryOnlineLicencing.Settings.Online = true;
            try
            {
                var database = new Database("Firma A", "Data Source=localhost;Initial Catalog=FirmaA");

                Assert.False(await AppGlobals.CheckLicence(database, null, RegistrationDatabase.BootstrapperPmf));
                Assert.False(database.Initialized);
            }
            finally
            {
                FTemporaryOnlineLicencing.Settings.Online = false;
            }
        }
    }
}
