/*
 * Holds a user's ID and name for data contract serialization, serialized in member order with ID
 * first.
 */
using System.Runtime.Serialization;

namespace Scada.Data.Entities
{
    /// <summary>
    /// User of the system.
    /// </summary>
    [DataContract]
    public class User
    {
        [DataMember(Order = 1)]
        public int UserID { get; set; }

        [DataMember(Order = 2)]
        public string? Name { get; set; }
    }
}
