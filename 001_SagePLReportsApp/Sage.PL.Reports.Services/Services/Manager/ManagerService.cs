/*
 * Implements IManagerService with a class body that has no members.
 */
using Sage.PL.Reports.Services.Interfaces.Manager;

namespace Sage.PL.Reports.Services.Services.Manager
{
    public class ManagerService : IManagerService
    {
    }
}
