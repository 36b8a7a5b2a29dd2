using System.IO;
using System.Xml.Serialization;

namespace Sage.PL.Reports.Common
{
    /// <summary>
    /// Writes a value to a file as XML.
    /// </summary>
    public class XMLSerializer
    {
        public void Serialize<T>(T data, string path)
        {
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, data);
            }
        }
    }
}
