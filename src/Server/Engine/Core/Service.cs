/*
 * Request and response contracts for looking up one user by numeric ID, serialized as data
 * contracts.
 */
using Scada.Data.Entities;
using System.Runtime.Serialization;

namespace Scada.Server.Engine.Core
{
    [DataContract]
    public class GetUserRequest
    {
        [DataMember(Order = 1)]
        public int UserID { get; set; }
    }
    [DataContract]
    public class GetUserResponse
    {
        [DataMember(Order = 1)]
        public User User { get; set; }
    }   
}
