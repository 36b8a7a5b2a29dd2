using Sage.PL.Manufacturing.Module;
using Symfonia.Common.Defs;
using Symfonia.Common.Licencing;

namespace Sage.PL.Reports.Core.Services
{
    /// <summary>
    /// The panel's API licence: whether the host's licencing holds a live licence registered
    /// for the module, which external modules (plugins) need.
    /// </summary>
    public static class Licence
    {
        public static bool IsAPIRegistered
        {
            get
            {
                var result = FLicencing.GetRegisteredLicenceByPrefix(Defs.ModuleCode + Defs.ModulePrefix, out var licence);
                return CResult.Verify(result) && licence != null && !licence.Expired;
            }
        }
    }
}
