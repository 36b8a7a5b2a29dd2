using System;
using System.Collections.Generic;

namespace Sage.PL.Reports.Services.Interfaces.Api.ModuleLoaders
{
    /// <summary>
    /// Finds the external modules' types, which the application registers and creates.
    /// </summary>
    public interface IModuleLoader
    {
        /// <summary>
        /// The public, non-abstract, non-generic classes (delegates excepted) of every DLL in the
        /// folder; a file that is no .NET assembly throws.
        /// </summary>
        IEnumerable<Type> GetExternalModulesType(string path);
    }
}
