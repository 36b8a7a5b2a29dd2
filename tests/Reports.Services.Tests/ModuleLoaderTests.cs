/*
 * Copies this test assembly into an empty temporary folder and lets the module loader scan it.
 * Among the nested sample types, only the plain non-generic public class is taken. The abstract
 * class, interface, static class, generic definition, delegate and struct are skipped.
 */
using System.IO;
using System.Linq;
using Sage.PL.Reports.Services.Services.Api.ModuleLoader;
using Xunit;

namespace Reports.Services.Tests
{
    public class ModuleLoaderTests
    {
        /// <summary>
        /// The only sample the loader must return.
        /// </summary>
        public class PlainModule
        {
        }

        public abstract class AbstractModule
        {
        }

        public interface IModule
        {
        }

        public static class StaticModule
        {
        }

        /// <summary>
        /// An open generic definition, whose FullName carries the arity suffix.
        /// </summary>
        public class GenericModule<T>
        {
        }

        /// <summary>
        /// A delegate is a class type too, and the loader must still skip it.
        /// </summary>
        public delegate void ModuleHandler();

        public struct ModuleValue
        {
        }

        [Fact]
        public void TakesOnlyPlainPublicClassesFromTheFolderDlls()
        {
            // A random folder name means the scan sees only the copied dll.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var location = typeof(ModuleLoaderTests).Assembly.Location;
            // The copy keeps the file name and brings along the nested sample types.
            File.Copy(location, Path.Combine(folder, Path.GetFileName(location)));

            var names = new ModuleLoader().GetExternalModulesType(folder).Select(type => type.FullName).ToList();

            Assert.Contains(typeof(PlainModule).FullName, names);
            Assert.DoesNotContain(typeof(AbstractModule).FullName, names);
            Assert.DoesNotContain(typeof(IModule).FullName, names);
            Assert.DoesNotContain(typeof(StaticModule).FullName, names);
            Assert.DoesNotContain(typeof(GenericModule<>).FullName, names);
            Assert.DoesNotContain(typeof(ModuleHandler).FullName, names);
            Assert.DoesNotContain(typeof(ModuleValue).FullName, names);
        }
    }
}
