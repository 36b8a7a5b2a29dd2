// Stand-in for the host ERP platform's users, roles, operations, element kinds and permissions (kept in memory).
using System;
using System.Collections.Generic;
using System.Linq;
using Symfonia.Common.DAL;
using Symfonia.Common.Defs;
using Symfonia.Common.Defs.Base;
using Symfonia.Common.Essets;
using Symfonia.Common.StructTree.Struct;
using Symfonia.Common.Users;

namespace Symfonia.Common.Essets
{
    public static class FEssets
    {
        public static readonly string AllDataSetName = "ALL";
    }
}

namespace Symfonia.Common.StructTree.Struct
{
    public interface IElementKind : IIdentified
    {
        string Code { get; }
        string Name { get; }
        string ModuleCode { get; }
    }

    public class CElementKind : IElementKind
    {
        public CElementKind(string code, string name, string moduleCode) => (Code, Name, ModuleCode) = (code, name, moduleCode);

        public IIdentifier Id { get; } = new CIdentifier(Guid.Empty);
        public string Code { get; }
        public string Name { get; }
        public string ModuleCode { get; }
    }

    /// <summary>Element kinds by Guid; the host's own "permissions to modules" kind is there from the start.</summary>
    public static class FElementKind
    {
        private static readonly Dictionary<Guid, IElementKind> _kinds = new Dictionary<Guid, IElementKind>();

        static FElementKind()
        {
            var modules = new CElementKind("MODULES", "Permissions to modules", string.Empty);
            modules.Id.GuidId = FPermissions.PERMISSIONS_TO_MODULES_ELEMENTKIND_GUID;
            SaveElementKind(modules);
        }

        public static IReadOnlyCollection<IElementKind> ElementKinds => _kinds.Values;

        public static IResult SaveElementKind(IElementKind kind)
        {
            if (kind.Id.GuidId == Guid.Empty)
                kind.Id.GuidId = Guid.NewGuid();
            _kinds[kind.Id.GuidId] = kind;
            return CResult.Of();
        }

        public static IResult GetElementKindByGuid(Guid guid, out IElementKind kind)
        {
            kind = Find(guid);
            return CResult.Of();
        }

        public static IResult RemoveElementKind(IIdentifier id)
        {
            var result = CResult.Of();
            if (!_kinds.Remove(id.GuidId))
                return result.Add($"Element kind {id.GuidId} does not exist.");
            FEKOperations.RemoveOfKind(id.GuidId);
            FPermissions.RemoveOfKind(id.GuidId);
            return result;
        }

        internal static IElementKind Find(Guid guid) => _kinds.TryGetValue(guid, out var kind) ? kind : null;
    }
}

namespace Symfonia.Common.Users
{
    /// <summary>Operations, each in one element kind; one per Guid and per shortcut.</summary>
    public static class FEKOperations
    {
        private static readonly List<COperation> _operations = new List<COperation>();

        public static IReadOnlyList<IOperation> Operations => _operations;

        public static IResult GetOperation(IIdentifier id, out IOperation operation)
        {
            operation = Find(id.GuidId);
            return CResult.Of();
        }

        public static IResult GetOperation(string shortcut, out IOperation operation)
        {
            operation = _operations.FirstOrDefault(o => o.Shortcut == shortcut);
            return CResult.Of();
        }

        public static IResult NewOperation(out IOperation operation)
        {
            operation = new COperation(Guid.NewGuid(), string.Empty, string.Empty);
            return CResult.Of();
        }

        public static IResult AddOperation(List<IOperation> operations, IIdentifier elementKindId)
        {
            var result = CResult.Of();
            if (FElementKind.Find(elementKindId.GuidId) == null)
                return result.Add($"Element kind {elementKindId.GuidId} does not exist.");
            operations.ForEach(o => Store(o, elementKindId.GuidId));
            return result;
        }

        public static IResult SaveOperation(IOperation operation)
        {
            var result = CResult.Of();
            var stored = Find(operation.Id.GuidId);
            if (stored == null)
                return result.Add($"Operation {operation.Id.GuidId} does not exist.");
            Store(operation, stored.ElementKindId.GuidId);
            return result;
        }

        public static IResult DeleteOperation(List<IIdentifier> ids, IIdentifier elementKindId)
        {
            var result = CResult.Of();
            foreach (var id in ids)
            {
                var stored = Find(id.GuidId);
                if (stored?.ElementKindId.GuidId != elementKindId.GuidId)
                {
                    result.Add($"Operation {id.GuidId} does not exist in element kind {elementKindId.GuidId}.");
                    continue;
                }
                _operations.Remove(stored);
                FPermissions.Forget(stored.Shortcut);
            }
            return result;
        }

        public static IResult GetOperationsByShortcuts(List<string> shortcuts, out DREnumerable<COperation> operations)
        {
            operations = new DREnumerable<COperation>(_operations.Where(o => shortcuts.Contains(o.Shortcut)).ToList());
            return CResult.Of();
        }

        /// <summary>Adds the operation to the element kind, or updates the stored one with its Guid or shortcut.</summary>
        internal static void Store(IOperation operation, Guid elementKindId)
        {
            var stored = Find(operation.Id.GuidId) ?? _operations.FirstOrDefault(o => o.Shortcut == operation.Shortcut);
            if (stored == null)
                _operations.Add(stored = new COperation(operation.Id.GuidId == Guid.Empty ? Guid.NewGuid() : operation.Id.GuidId, null, null));
            stored.Shortcut = operation.Shortcut;
            stored.Name = operation.Name;
            stored.Description = operation.Description;
            stored.ElementKindId = new CIdentifier(elementKindId);
        }

        internal static void RemoveOfKind(Guid elementKindId) => _operations.RemoveAll(o => o.ElementKindId.GuidId == elementKindId);

        internal static COperation Find(Guid id) => id == Guid.Empty ? null : _operations.FirstOrDefault(o => o.Id.GuidId == id);
    }

    public sealed class CSecuredElementKind
    {
        internal CSecuredElementKind(Guid elementKindGuid, string dataSetName, string filter) =>
            (ElementKindGuid, DataSetName, Filter) = (elementKindGuid, dataSetName, filter);

        public IIdentifier Id { get; } = new CIdentifier(Guid.NewGuid());
        public Guid ElementKindGuid { get; }
        public string DataSetName { get; }
        public string Filter { get; }
        public List<string> Operations { get; } = new List<string>();
    }

    public static class FPermissions
    {
        public static readonly Guid PERMISSIONS_TO_MODULES_ELEMENTKIND_GUID = new Guid("b0669bef-c6e6-42fb-8f95-53c4adee80b2");

        private static readonly List<CSecuredElementKind> _secured = new List<CSecuredElementKind>();

        public static IReadOnlyList<CSecuredElementKind> SecuredElementKinds => _secured;

        public static IResult SecureElementKind(IElementKind kind, string dataSetName, string filter, out IIdentifier securedId,
            out IIdentifier elementKindId, IEnumerable<IOperation> operations)
        {
            var result = CResult.Of();
            securedId = elementKindId = null;
            if (FElementKind.Find(kind.Id.GuidId) == null)
                return result.Add($"Element kind {kind.Code} has not been saved.");
            var secured = Find(kind.Id.GuidId, dataSetName);
            if (secured == null)
                _secured.Add(secured = new CSecuredElementKind(kind.Id.GuidId, dataSetName, filter));
            foreach (var operation in operations)
            {
                FEKOperations.Store(operation, kind.Id.GuidId);
                if (!secured.Operations.Contains(operation.Shortcut))
                    secured.Operations.Add(operation.Shortcut);
            }
            securedId = secured.Id;
            elementKindId = new CIdentifier(kind.Id.GuidId);
            return result;
        }

        public static IResult UnsecureElementKind(IElementKind kind, string dataSetName, IEnumerable<IOperation> operations)
        {
            var result = CResult.Of();
            var secured = Find(kind.Id.GuidId, dataSetName);
            if (secured == null)
                return result.Add($"Element kind {kind.Code} is not secured in {dataSetName}.");
            secured.Operations.RemoveAll(s => operations.Any(o => o.Shortcut == s));
            if (secured.Operations.Count == 0)
                _secured.Remove(secured);
            return result;
        }

        internal static void Forget(string shortcut)
        {
            _secured.ForEach(s => s.Operations.Remove(shortcut));
            _secured.RemoveAll(s => s.Operations.Count == 0);
        }

        internal static void RemoveOfKind(Guid elementKindGuid) => _secured.RemoveAll(s => s.ElementKindGuid == elementKindGuid);

        private static CSecuredElementKind Find(Guid elementKindGuid, string dataSetName) =>
            _secured.FirstOrDefault(s => s.ElementKindGuid == elementKindGuid && s.DataSetName == dataSetName);
    }

    public static class FOPermissions
    {
        private static readonly Dictionary<Guid, HashSet<Guid>> _grants = new Dictionary<Guid, HashSet<Guid>>();

        /// <summary>Secures the operations in the group's element kind, which it creates if it is missing.</summary>
        public static IResult Install(Guid groupId, string moduleCode, string groupName, List<IOperation> operations)
        {
            var result = CResult.Of();
            var kind = FElementKind.Find(groupId);
            if (kind == null)
            {
                kind = new CElementKind(moduleCode + groupName, groupName, moduleCode);
                kind.Id.GuidId = groupId;
                result.Check(FElementKind.SaveElementKind(kind));
            }
            return result.Check(FPermissions.SecureElementKind(kind, FEssets.AllDataSetName, string.Empty, out _, out _, operations));
        }

        public static IResult Grant(IIdentifier userId, IIdentifier operationId)
        {
            var result = CResult.Of();
            if (FEKOperations.Find(operationId.GuidId) == null)
                return result.Add($"Operation {operationId.GuidId} does not exist.");
            if (!_grants.TryGetValue(userId.GuidId, out var granted))
                _grants[userId.GuidId] = granted = new HashSet<Guid>();
            granted.Add(operationId.GuidId);
            return result;
        }

        /// <summary>Access is true when every given operation still exists and was granted to the user.</summary>
        public static IResult VerifyAccess(IIdentifier userId, out bool access, params IIdentifier[] operationIds)
        {
            access = operationIds.Length > 0 && _grants.TryGetValue(userId.GuidId, out var granted)
                && operationIds.All(id => granted.Contains(id.GuidId) && FEKOperations.Find(id.GuidId) != null);
            return CResult.Of();
        }
    }

    public static class FRoles
    {
        private static readonly Dictionary<Guid, CRole> _roles = new Dictionary<Guid, CRole>();
        private static readonly Dictionary<Guid, HashSet<Guid>> _members = new Dictionary<Guid, HashSet<Guid>>();

        public static IReadOnlyCollection<IRole> Roles => _roles.Values;

        public static IResult AddRole(string name, string description, Guid guid, bool system, bool active)
        {
            _roles[guid] = new CRole(new CIdentifier(guid), name, description, system, active);
            return CResult.Of();
        }

        public static IResult GetRolesIdsByGuids(List<Guid> guids, out ICollection<IIdentifier> ids)
        {
            ids = guids.Where(_roles.ContainsKey).Select(g => _roles[g].Id).ToList();
            return CResult.Of();
        }

        public static IResult RemoveRoles(ICollection<IIdentifier> ids)
        {
            var result = CResult.Of();
            foreach (var id in ids)
            {
                if (!_roles.Remove(id.GuidId))
                    result.Add($"Role {id.GuidId} does not exist.");
                _members.Remove(id.GuidId);
            }
            return result;
        }

        public static IResult AddUserToRole(IIdentifier roleId, IIdentifier userId)
        {
            var result = CResult.Of();
            if (!_roles.ContainsKey(roleId.GuidId))
                return result.Add($"Role {roleId.GuidId} does not exist.");
            if (!_members.TryGetValue(roleId.GuidId, out var members))
                _members[roleId.GuidId] = members = new HashSet<Guid>();
            members.Add(userId.GuidId);
            return result;
        }

        public static IResult UserInRole(IIdentifier roleId, IIdentifier userId, out bool inRole)
        {
            inRole = _members.TryGetValue(roleId.GuidId, out var members) && members.Contains(userId.GuidId);
            return CResult.Of();
        }
    }

    public static class FLoginService
    {
        private static readonly HashSet<Guid> _loggedUsers = new HashSet<Guid>();

        public static event ResultEventHandler UserLoggedOn;

        public static IReadOnlyList<Delegate> UserLoggedOnHandlers => HostEvents.Handlers(UserLoggedOn);

        public static IReadOnlyCollection<Guid> LoggedUsers => _loggedUsers;

        public static bool IsAnyUserLoggedIn() => _loggedUsers.Count > 0;

        /// <summary>Host driver: logs the user on and raises UserLoggedOn; a failed handler refuses the log-on.</summary>
        public static IResult LogOnUser(IIdentifier userId)
        {
            var added = _loggedUsers.Add(userId.GuidId);
            var result = HostEvents.Raise("FLoginService.LogOnUser", UserLoggedOn, h => h(null, EventArgs.Empty));
            if (result.Error && added)
                _loggedUsers.Remove(userId.GuidId);
            return result;
        }

        public static IResult LogOffUser(IIdentifier userId)
        {
            var result = new CResult("FLoginService.LogOffUser");
            return _loggedUsers.Remove(userId.GuidId) ? result : result.Add($"User {userId.GuidId} is not logged on.");
        }
    }
}
