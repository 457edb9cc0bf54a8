using System.Xml.Serialization;

namespace Scada.Data.Tables
{
    /// <summary>
    /// A table of items, loaded from XML whose root element is named after the table and holds one
    /// child element per item.
    /// </summary>
    public class BaseTable<T> : IBaseTable
    {
        public BaseTable(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public List<T> Items { get; private set; } = new();

        /// <summary>
        /// Replaces the items with those read from the XML bytes.
        /// </summary>
        public void LoadFromBytes(byte[] bytes)
        {
            var serializer = new XmlSerializer(typeof(List<T>), new XmlRootAttribute(Name));
            using var stream = new MemoryStream(bytes);
            Items = (List<T>)serializer.Deserialize(stream)!;
        }
    }
}
