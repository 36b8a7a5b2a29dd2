// Stand-in for the host ERP platform's data-access layer: DAL plugins, query conditions and result sets.
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Symfonia.Common.DAL
{
    /// <summary>A module's DAL plugin: the host walks its scripts when it installs, upgrades and uninstalls the module.</summary>
    public interface IDALPlugin
    {
        IList<KeyValuePair<string, string>> InstallScripts();
        IList<KeyValuePair<string, string>> UpgradeScripts();
        IList<KeyValuePair<string, string>> EndUninstallScripts();
    }

    public interface ICondition
    {
    }

    public enum SSOperationType
    {
        Equal,
        Like
    }

    public class CCondition : ICondition
    {
        public CCondition(DataColumn column, object value) : this(column, SSOperationType.Equal, value)
        {
        }

        public CCondition(DataColumn column, SSOperationType operation, object value) => (Column, Operation, Value) = (column, operation, value);

        public DataColumn Column { get; }
        public SSOperationType Operation { get; }
        public object Value { get; }
    }

    public class DREnumerable<T> : IEnumerable<T>
    {
        private readonly List<T> _items;

        internal DREnumerable(List<T> items) => _items = items;

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
