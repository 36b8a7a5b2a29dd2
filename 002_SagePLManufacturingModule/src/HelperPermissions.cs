/*
 * Answers whether a user may perform a module operation. Module admin role members always pass.
 * Anyone else passes only if the ModuleCode-prefixed operation exists and access verification
 * reports edit rights; an unknown operation yields false.
 */
using Symfonia.Common.Defs;
using Symfonia.Common.Users;
using System;

namespace Sage.PL.Manufacturing.Module
{
    public static class HelperPermissions
    {
        public static bool CheckPermission(IIdentifier userId, string code)
        {
            FRoles.UserInRole(new CIdentifier(new Guid(Defs.ModuleAdminRoleGuid)), userId, out bool isAdmin);
            if (isAdmin)
                return true;
            IOperation operation;
            FEKOperations.GetOperation(Defs.ModuleCode + code, out operation);
            var isEdit = false;
            if (operation != null)
                FOPermissions.VerifyAccess(userId, out isEdit, new[] { operation.Id });
            return isEdit;
        }
    }
}
