using Sage.PL.Reports.Common;

namespace Sage.PL.Reports.Services.Interfaces.Api.Navigator
{
    /// <summary>
    /// What a screen or an external module adds to the shell: the extra button on the top bar
    /// (null for none).
    /// </summary>
    public interface IPmfViewRegistry
    {
        ButtonDescription ExtraButtonOnTopBar { get; set; }
    }
}
