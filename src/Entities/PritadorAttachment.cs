/*
 * One attachment row: the file bytes, its name, the owning ticket and the creation time.
 */
using System;

namespace MIROLIX.SGR.Entities
{
    public class PritadorAttachment
    {
        public long IdAttachment { get; set; }
        public long IdTicket { get; set; }
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
