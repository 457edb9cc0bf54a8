/*
 * Wraps one page of query results and the total match count in a data contract for serialization.
 */
using System.Runtime.Serialization;

namespace Scada.Contract.EventCenter.Dto
{
    [DataContract]
    public sealed class PagedResult<T>
    {
        [DataMember(Order = 1)]
        public long Total { get; set; }

        [DataMember(Order = 2)]
        public int Page { get; set; }

        [DataMember(Order = 3)]
        public int PageSize { get; set; }

        [DataMember(Order = 4)]
        public List<T> Items { get; set; } = new();

        /// <summary>
        /// Rounds up, so Total 45 at PageSize 20 gives 3; a PageSize of zero or below gives 0 and
        /// avoids dividing by zero.
        /// </summary>
        public int TotalPages =>
            PageSize <= 0 ? 0 : (int)Math.Ceiling(Total / (double)PageSize);
    }
}
