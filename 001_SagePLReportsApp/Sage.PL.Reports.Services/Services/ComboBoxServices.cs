/*
 * Implements IComboBoxServices with a class body that has no members.
 */
using Sage.PL.Reports.Services.Interfaces;

namespace Sage.PL.Reports.Services.Services
{
    public class ComboBoxServices : IComboBoxServices
    {
    }
}
