/*
 * One document cited by a ticket: its type code and number, and the ticket it belongs to.
 */
namespace MIROLIX.SGR.Entities
{
    public class PritadorDocumentTicket
    {
        public long IdDocumentTicket { get; set; }
        public long IdTicket { get; set; }
        /// <summary>
        /// A code of Business.Enum.DocumentType.
        /// </summary>
        public int IdDocumentType { get; set; }
        public string DocumentNumber { get; set; }
    }
}
