// Stand-in for the label printer: it keeps every label it was sent.
using System.Collections.Generic;

namespace LabelPrinter
{
    public static class Device
    {
        private static readonly List<string> _sent = new List<string>();

        public static void Send(string label)
        {
            lock (_sent)
            {
                _sent.Add(label);
            }
        }

        public static IReadOnlyList<string> Sent
        {
            get
            {
                lock (_sent)
                {
                    return _sent.ToArray();
                }
            }
        }
    }
}
