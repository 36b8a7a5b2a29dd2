using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Sage.PL.Reports.Services.Interfaces.Api.ModuleLoaders;

namespace Sage.PL.Reports.Services.Services.Api.ModuleLoader
{
    /// <summary>
    /// Takes from each DLL of the folder the types that the locator can register and create:
    /// public classes that are neither abstract (nor static), generic definitions nor delegates.
    /// </summary>
    public class ModuleLoader : IModuleLoader
    {
        public IEnumerable<Type> GetExternalModulesType(string path)
        {
            return Directory.GetFiles(path, "*.dll")
                .Select(Assembly.LoadFrom)
                .SelectMany(assembly => assembly.GetExportedTypes())
                .Where(type => type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(type))
                .ToList();
        }
    }
}
