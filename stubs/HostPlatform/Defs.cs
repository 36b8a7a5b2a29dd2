// Stand-in for the host ERP platform's results, identifiers, operations, roles and event plumbing.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Symfonia.Common.Defs.Base;

namespace Symfonia.Common.Defs.Base
{
    public interface IIdentified
    {
        IIdentifier Id { get; }
    }
}

namespace Symfonia.Common.Defs
{
    public interface IResult
    {
        string Name { get; }
        bool Success { get; }
        bool Error { get; }
        IReadOnlyList<string> Messages { get; }
    }

    /// <summary>Accumulates error messages; Check adds another result's errors to this one. No UI: Verify only answers.</summary>
    public class CResult : IResult
    {
        private readonly List<string> _messages = new List<string>();

        public CResult(string name) => Name = name;

        public CResult(IResult result) : this(result?.Name) => Check(result);

        public string Name { get; }
        public IReadOnlyList<string> Messages => _messages;
        public bool Success => _messages.Count == 0;
        public bool Error => !Success;

        public static CResult New(string name) => new CResult(name);

        internal static CResult Of([CallerMemberName] string name = null) => new CResult(name);

        public static bool Verify(IResult result) => result == null || result.Success;

        public CResult Check(IResult result)
        {
            if (result != null)
                _messages.AddRange(result.Messages);
            return this;
        }

        public CResult CheckAndVerify(IResult result) => Check(result);

        public CResult AddAndVerify(IResult result) => Check(result);

        public CResult Add(Exception e) => Add(e.Message);

        internal CResult Add(string message)
        {
            _messages.Add(message);
            return this;
        }

        public override string ToString() => Name + ": " + (Success ? "OK" : string.Join("; ", _messages));
    }

    public static class SCTUtility
    {
        public static bool Verify(IResult result) => CResult.Verify(result);
    }

    public delegate void NotifyEventHandler();

    public delegate IResult ResultEventHandler(object sender, EventArgs args);

    public class BoolLock
    {
        public BoolLock(bool state) => State = state;

        public bool State { get; set; }
    }

    public interface IIdentifier
    {
        Guid GuidId { get; set; }
    }

    public class CIdentifier : IIdentifier
    {
        public CIdentifier(Guid guidId) : this(0, guidId)
        {
        }

        public CIdentifier(int id, Guid guidId) => (Id, GuidId) = (id, guidId);

        public int Id { get; }
        public Guid GuidId { get; set; }
    }

    public interface IOperation : IIdentified
    {
        string Shortcut { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        IIdentifier ElementKindId { get; }
    }

    /// <summary>An operation; the host gives it a Guid when it stores it, unless it has one.</summary>
    public class COperation : IOperation
    {
        public COperation(string shortcut, string name, string description) : this(Guid.Empty, shortcut, name) => Description = description;

        public COperation(Guid id, string shortcut, string name) => (Id, Shortcut, Name) = (new CIdentifier(id), shortcut, name);

        public IIdentifier Id { get; }
        public string Shortcut { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IIdentifier ElementKindId { get; internal set; }
    }

    public interface IRole : IIdentified
    {
        string Name { get; }
        string Description { get; }
    }

    public class CRole : IRole
    {
        public CRole(IIdentifier id, string name, string description, bool system, bool active) =>
            (Id, Name, Description, IsSystem, IsActive) = (id, name, description, system, active);

        public IIdentifier Id { get; }
        public string Name { get; }
        public string Description { get; }
        public bool IsSystem { get; }
        public bool IsActive { get; }
    }

    internal static class HostEvents
    {
        internal static Delegate[] Handlers(Delegate handlers) => handlers?.GetInvocationList() ?? new Delegate[0];

        internal static IResult Raise<T>(string name, T handlers, Func<T, IResult> call) where T : Delegate
        {
            var result = new CResult(name);
            foreach (T handler in Handlers(handlers))
            {
                try
                {
                    result.Check(call(handler));
                }
                catch (Exception e)
                {
                    result.Add(e);
                }
            }
            return result;
        }
    }
}
