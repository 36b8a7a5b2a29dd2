/*
 * Checks that installing the module's global operations registers its element kinds and operations
 * in the host's static registries, and that permission checks read those registries. The second
 * test grants one operation to a plain user and puts another user in the module admin role. It
 * then checks both users against the same operation names.
 */
using System;
using System.Linq;
using Sage.PL.Manufacturing.Module;
using Symfonia.Common.Defs;
using Symfonia.Common.StructTree.Struct;
using Symfonia.Common.Users;
using Xunit;

// The host stand-in keeps its state in static memory: tests of this assembly run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Module.Tests
{
    public class PermissionTests
    {
        [Fact]
        public void InstallGlobalOperations_LeavesNineElementKindsWith84Operations()
        {
            var result = ForteModule.InstallGlobalOperations();

            // The install result's text is passed as the assert message, so a failed install
            // reports its own reason.
            Assert.True(result.Success, result.ToString());
            var kinds = FElementKind.ElementKinds.Where(k => k.ModuleCode == Defs.ModuleCode).ToList();
            Assert.Equal(9, kinds.Count);
            // Operations are matched to the module's kinds by GuidId, and the null-conditional
            // drops any operation that has no element kind.
            var operations = FEKOperations.Operations.Where(o => kinds.Any(k => k.Id.GuidId == o.ElementKindId?.GuidId)).ToList();
            // Distinct shortcuts are counted, so an operation registered twice still counts once.
            Assert.Equal(84, operations.Select(o => o.Shortcut).Distinct().Count());
            var post = operations.Single(o => o.Shortcut == "PZFOrderPost");
            Assert.Equal("Statusy: zamknięcie zlecenia", post.Name);
            Assert.Equal("PZFZlecenia", kinds.Single(k => k.Id.GuidId == post.ElementKindId.GuidId).Code);
            Assert.Contains(operations, o => o.Shortcut == "PZF" + Defs.MenuPlanningReports);
        }

        [Fact]
        public void CheckPermission_AdminPasses_UserOnlyForGrantedOperation()
        {
            // Installing again here means this test does not depend on the other test having run
            // first.
            ForteModule.InstallGlobalOperations();
            var adminRole = new CIdentifier(new Guid(Defs.ModuleAdminRoleGuid));
            FRoles.AddRole("Administrator", "Administrator", adminRole.GuidId, true, true);
            var admin = new CIdentifier(Guid.NewGuid());
            var worker = new CIdentifier(Guid.NewGuid());
            FRoles.AddUserToRole(adminRole, admin);
            // The operation shortcut is "PZF" followed by the enum name, the same form the
            // permission check is given without the prefix.
            FEKOperations.GetOperation("PZF" + PermissionOperation.OrderPost, out IOperation post);
            FOPermissions.Grant(worker, post.Id);

            // The admin passes for OrderVoid even though it was never granted, because the role
            // alone admits it.
            Assert.True(HelperPermissions.CheckPermission(admin, PermissionOperation.OrderVoid.ToString()));
            Assert.True(HelperPermissions.CheckPermission(worker, PermissionOperation.OrderPost.ToString()));
            Assert.False(HelperPermissions.CheckPermission(worker, PermissionOperation.OrderVoid.ToString()));
            // A name that matches no registered operation is refused, not treated as an error.
            Assert.False(HelperPermissions.CheckPermission(worker, "NoSuchOperation"));
        }
    }
}
