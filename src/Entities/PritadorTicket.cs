/*
 * A ticket row. Ticket.InsertOne ignores IdTicket and CreatedAt and takes the new id and the
 * database clock instead.
 */
using System;

namespace MIROLIX.SGR.Entities
{
    public class PritadorTicket
    {
        public long IdTicket { get; set; }
        public string IdUser { get; set; }
        public int IdStatus { get; set; }
        public int IdPriority { get; set; }
        public string SupplierRut { get; set; }
        public int IdCompany { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
