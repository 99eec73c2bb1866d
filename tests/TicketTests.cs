/*
 * Integration tests that drive the Ticket business class and its companion DocumentTicket,
 * Attachment and Tracking classes against the data store, then read back what each call wrote.
 * Tickets are built by the private helpers and stamped with a per-instance supplier code, so grid
 * queries can be narrowed to one test's own rows. Most checks compare whole columns through
 * Column, so row order and the boxed type of each value both matter. Failure cases check that a
 * broken document or attachment leaves no partial writes. The last test checks which constructor
 * flag lets a Ticket join an ambient transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using MIROLIX.SGR.Business;
using MIROLIX.SGR.Entities;
using Xunit;

namespace MIROLIX.SGR.Business.Tests
{
    public class TicketTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own 13-character code:
        /// "T" plus 12 hex digits. Passing it as the supplier filter in SelectPaginated keeps
        /// tickets from other tests and earlier runs out of the counts.
        /// </summary>
        private readonly string rut = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);

        /// <summary>
        /// Company 7 is the value the grid test later filters on. Priority 1 is the value the edit
        /// test changes to 3.
        /// </summary>
        private PritadorTicket NewTicket(int idStatus = 2)
        {
            return new PritadorTicket { IdUser = "tester", IdStatus = idStatus, IdPriority = 1, SupplierRut = rut, IdCompany = 7 };
        }

        /// <summary>
        /// Every document gets type 2. In the grid test, the filter value "2" returns only the
        /// tickets that carry such documents, so the ticket opened with none drops out.
        /// </summary>
        private static List<PritadorDocumentTicket> Documents(params string[] numbers)
        {
            return numbers.Select(n => new PritadorDocumentTicket { IdDocumentType = 2, DocumentNumber = n }).ToList();
        }

        /// <summary>
        /// The two-byte content is the value that AttachmentsAreReadAndDeleted expects to read back
        /// unchanged.
        /// </summary>
        private static List<PritadorAttachment> Attachments(params string[] fileNames)
        {
            return fileNames.Select(f => new PritadorAttachment { FileName = f, Content = new byte[] { 1, 2 } }).ToList();
        }

        /// <summary>
        /// Cells come back as boxed objects in row order. An expected array must therefore match
        /// both order and exact type, which is why TotalCount is compared with 3L rather than 3.
        /// </summary>
        private static List<object> Column(DataTable dt, string column)
        {
            return dt.Rows.Cast<DataRow>().Select(r => r[column]).ToList();
        }

        /// <summary>
        /// Opens a ticket with two documents and one attachment. It fails the test at once, showing
        /// Result.Message, if the business layer reports an error. Later tests rely on the two
        /// history rows this writes.
        /// </summary>
        private long Open(Ticket ticket, string text = "pregunta")
        {
            long id = ticket.InsertOne(NewTicket(), Documents("OC-1", "OC-2"), text, Attachments("a.pdf"));
            Assert.False(ticket.Result.HasError, ticket.Result.Message);
            return id;
        }

        [Fact]
        public void CatalogsHoldEveryStatusCodeButZeroAndThePriorities()
        {
            Ticket ticket = new Ticket();
            // Besides the values, the order is fixed: -2 and -1 come first, then 1 to 6, and 0 is
            // absent.
            Assert.Equal(new object[] { -2, -1, 1, 2, 3, 4, 5, 6 }, Column(ticket.SelectStatus(), "IdStatus"));
            Assert.NotEmpty(ticket.SelectPriority().Rows);
        }

        [Fact]
        public void OpeningATicketWritesItsDocumentsAttachmentsAndTwoHistoryRows()
        {
            Ticket ticket = new Ticket();
            long id = Open(ticket, "cuando pagan?");
            Assert.Equal(rut, ticket.SelectOne(id).Rows[0]["SupplierRut"]);
            Assert.Equal(new object[] { "OC-1", "OC-2" }, Column(new DocumentTicket().SelectByTicket(id), "DocumentNumber"));
            Assert.Equal(new object[] { "a.pdf" }, Column(new Attachment().SelectByIdTicket(id), "FileName"));
            DataTable history = new Tracking().SelectByTicket(id);
            // Opening writes status 1 with the fixed creation text, then status 2 with the
            // caller's text, even though the entity itself was built with status 2.
            Assert.Equal(new object[] { 1, 2 }, Column(history, "IdStatus"));
            Assert.Equal(new object[] { "Se crea nuevo ticket", "cuando pagan?" }, Column(history, "Message"));

            // The overload that takes only the entity still returns a positive id.
            Assert.True(ticket.InsertOne(NewTicket()) > 0);
        }

        [Fact]
        public void OpeningATicketWithABrokenAttachmentKeepsNothing()
        {
            Ticket ticket = new Ticket();
            List<PritadorAttachment> attachments = Attachments("a.pdf", null);
            // The null file name makes the whole insert fail: it returns 0 and sets
            // Result.HasError instead of throwing.
            Assert.Equal(0, ticket.InsertOne(NewTicket(), Documents("OC-1"), "x", attachments));
            Assert.True(ticket.Result.HasError);
            // InsertOne has already stamped the new ticket id on the first attachment before
            // failing. Reading it here shows that the ticket, its documents and its history under
            // that id were all rolled back.
            long id = attachments[0].IdTicket;
            Assert.Empty(ticket.SelectOne(id).Rows);
            Assert.Empty(new DocumentTicket().SelectByTicket(id).Rows);
            Assert.Empty(new Tracking().SelectByTicket(id).Rows);
        }

        [Fact]
        public void TicketsAreReadAllOneOrSeveral()
        {
            Ticket ticket = new Ticket();
            long first = ticket.InsertOne(NewTicket());
            long second = ticket.InsertOne(NewTicket());
            Assert.Contains((object)second, Column(ticket.SelectAll(), "IdTicket"));
            Assert.Equal(rut, ticket.SelectOne(first).Rows[0]["SupplierRut"]);
            // Ids are passed as one comma-separated string. The rows come back in ascending id
            // order.
            Assert.Equal(new object[] { first, second }, Column(ticket.SelectTicketSeleted(first + "," + second), "IdTicket"));
        }

        [Fact]
        public void TheGridFiltersOrdersPagesAndCounts()
        {
            Ticket ticket = new Ticket();
            long first = Open(ticket, "factura vencida");
            long second = ticket.InsertOne(NewTicket(), Documents("F-99"), "otra", Attachments());
            long third = ticket.InsertOne(NewTicket(), Documents(), "nada", Attachments());

            // Page 1 starts at offset 0 with 2 rows, sorted descending by IdTicket, so the two
            // newest of the three tickets come back. TotalCount holds the full match count of 3,
            // not the page size.
            DataTable page = ticket.SelectPaginated(1, 0, 2, "desc", "IdTicket", "", "", "", "", "", "", "", rut, null, null, "");
            Assert.Equal(new object[] { third, second }, Column(page, "IdTicket"));
            Assert.Equal(3L, page.Rows[0]["TotalCount"]);
            // An unknown sort column does not fail the call. From offset 2 the only remaining row
            // is still the first ticket.
            page = ticket.SelectPaginated(1, 2, 2, "desc", "no such column", "", "", "", "", "", "", "", rut, null, null, "");
            Assert.Equal(new object[] { first }, Column(page, "IdTicket"));

            // "VENCIDA" finds the first ticket's opening text "factura vencida", so the text
            // filter matches part of the text without regard to case.
            Assert.Equal(new object[] { first }, Column(ticket.SelectPaginated(1, 0, 10, "asc", "IdTicket", "VENCIDA", "", "", "", "", "", "", rut, null, null, ""), "IdTicket"));
            // "f-9" matches the document number "F-99" in the same partial, case-blind way.
            Assert.Equal(new object[] { second }, Column(ticket.SelectPaginated(1, 0, 10, "asc", "IdTicket", "", "f-9", "", "", "", "", "", rut, null, null, ""), "IdTicket"));
            Assert.Equal(new object[] { first, second }, Column(ticket.SelectPaginated(1, 0, 10, "asc", "IdTicket", "", "", "", "", "", "2", "", rut, null, null, ""), "IdTicket"));
            // A start date of tomorrow excludes every ticket made today.
            Assert.Empty(ticket.SelectPaginated(1, 0, 10, "asc", "IdTicket", "", "", "", "", "", "", "", rut, DateTime.Now.AddDays(1), null, "").Rows);
            // A one-day window on each side of now, together with company "7", keeps all three
            // tickets.
            Assert.Equal(3, ticket.SelectPaginated(1, 0, 10, "asc", "IdTicket", "", "", "", "", "", "", "", rut, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), "7").Rows.Count);
        }

        [Fact]
        public void EditingATicketReplacesDocumentsAndAttachmentsAndAddsTwoHistoryRows()
        {
            Ticket ticket = new Ticket();
            PritadorTicket entity = NewTicket();
            entity.IdTicket = Open(ticket);
            entity.IdStatus = 3;
            // The full overload replaces the documents and attachments, not adds to them, and
            // returns true on success.
            Assert.True(ticket.UpdateOne(entity, Documents("OC-9"), "respuesta", Attachments("b.pdf", "c.pdf")), ticket.Result.Message);

            Assert.Equal(3, ticket.SelectOne(entity.IdTicket).Rows[0]["IdStatus"]);
            Assert.Equal(new object[] { "OC-9" }, Column(new DocumentTicket().SelectByTicket(entity.IdTicket), "DocumentNumber"));
            Assert.Equal(new object[] { "b.pdf", "c.pdf" }, Column(new Attachment().SelectByIdTicket(entity.IdTicket), "FileName"));
            DataTable history = new Tracking().SelectByTicket(entity.IdTicket);
            // Oldest first: the opening's second row was dated a minute ahead.
            Assert.Equal(new object[] { 1, -2, 3, 2 }, Column(history, "IdStatus"));
            // Skipping the first row leaves the two rows the edit wrote: status -2 with the fixed
            // edit text, then status 3 with the caller's text.
            Assert.Equal(new object[] { "Se modifica ticket", "respuesta" }, Column(history, "Message").Skip(1).Take(2));

            entity.IdPriority = 3;
            // The entity-only overload saves field changes such as the priority without touching
            // documents or history.
            Assert.True(ticket.UpdateOne(entity));
            Assert.Equal(3, ticket.SelectOne(entity.IdTicket).Rows[0]["IdPriority"]);
        }

        [Fact]
        public void EditingWithABrokenDocumentKeepsTheOldDocuments()
        {
            Ticket ticket = new Ticket();
            PritadorTicket entity = NewTicket();
            entity.IdTicket = Open(ticket);
            // The null document number fails the edit. The old documents survive, so their
            // deletion and the new inserts are undone together.
            Assert.False(ticket.UpdateOne(entity, Documents("OC-9", null), "x", Attachments()));
            Assert.True(ticket.Result.HasError);
            Assert.Equal(new object[] { "OC-1", "OC-2" }, Column(new DocumentTicket().SelectByTicket(entity.IdTicket), "DocumentNumber"));
        }

        [Fact]
        public void ChangingTheStatusSavesItAndLogsItsName()
        {
            Ticket ticket = new Ticket();
            long id = Open(ticket);
            // The status arrives as text. It is saved as the number 4, and its catalog name is
            // written into the history message under the given user.
            Assert.True(ticket.ChangesStatus(id, "4", "closer"));
            Assert.Equal(4, ticket.SelectOne(id).Rows[0]["IdStatus"]);
            // Index 2 is the first row after the two written when the ticket was opened.
            DataRow last = new Tracking().SelectByTicket(id).Rows[2];
            Assert.Equal("Cambio de Estado a Cerrado", last["Message"]);
            Assert.Equal("closer", last["IdUser"]);

            // Non-numeric status text returns false with an error. Neither the ticket nor its
            // history changes, so the count stays at 3.
            Assert.False(ticket.ChangesStatus(id, "cerrado", "closer"));
            Assert.True(ticket.Result.HasError);
            Assert.Equal(4, ticket.SelectOne(id).Rows[0]["IdStatus"]);
            Assert.Equal(3, new Tracking().SelectByTicket(id).Rows.Count);
        }

        [Fact]
        public void DeletingATicketDeletesItsDocumentsAttachmentsAndHistory()
        {
            Ticket ticket = new Ticket();
            long id = Open(ticket);
            // Deleting the ticket also removes its documents, attachments and history rows.
            Assert.True(ticket.DeleteOne(id));
            Assert.Empty(ticket.SelectOne(id).Rows);
            Assert.Empty(new DocumentTicket().SelectByTicket(id).Rows);
            Assert.Empty(new Attachment().SelectByIdTicket(id).Rows);
            Assert.Empty(new Tracking().SelectByTicket(id).Rows);
        }

        [Fact]
        public void HistoryRowsAreWrittenReadUpdatedAndDeleted()
        {
            Ticket ticket = new Ticket();
            long id = ticket.InsertOne(NewTicket());
            PritadorTracking row = new PritadorTracking { IdTicket = id, IdStatus = 3, IdUser = "u", Message = "hola", CreatedAt = DateTime.Now };
            // Ticket.InsertTracking and Tracking.InsertOne both write a history row. Since the
            // entity-only InsertOne wrote none, exactly these two rows exist, and the single row
            // left after the delete confirms it.
            Assert.True(ticket.InsertTracking(row));
            Tracking tracking = new Tracking();
            row.CreatedAt = DateTime.Now.AddMinutes(5);
            Assert.True(tracking.InsertOne(row));
            DataTable history = tracking.SelectByTicket(id);
            // The row five minutes older sorts first, so this picks the one written through
            // InsertTracking.
            row.IdTracking = (long)history.Rows[0]["IdTracking"];
            row.Message = "editado";
            Assert.True(tracking.UpdateOne(row));
            Assert.Equal("editado", tracking.SelectOne(row.IdTracking).Rows[0]["Message"]);
            Assert.Contains((object)row.IdTracking, Column(tracking.SelectAll(), "IdTracking"));
            Assert.True(tracking.DeleteOne(row.IdTracking));
            Assert.Single(tracking.SelectByTicket(id).Rows);
        }

        [Fact]
        public void DocumentsAreWrittenReadUpdatedAndDeleted()
        {
            long id = new Ticket().InsertOne(NewTicket());
            DocumentTicket documents = new DocumentTicket();
            PritadorDocumentTicket document = new PritadorDocumentTicket { IdTicket = id, IdDocumentType = 1, DocumentNumber = "F-1" };
            Assert.True(documents.InsertOne(document));
            // The entity-only ticket insert writes no documents, so row 0 is the document just
            // added.
            document.IdDocumentTicket = (long)documents.SelectByTicket(id).Rows[0]["IdDocumentTicket"];
            document.DocumentNumber = "F-2";
            Assert.True(documents.UpdateOne(document));
            Assert.Equal("F-2", documents.SelectOne(document.IdDocumentTicket).Rows[0]["DocumentNumber"]);
            Assert.Contains((object)document.IdDocumentTicket, Column(documents.SelectAll(), "IdDocumentTicket"));
            Assert.True(documents.DeleteOne(document.IdDocumentTicket));
            Assert.Empty(documents.SelectByTicket(id).Rows);
        }

        [Fact]
        public void AttachmentsAreReadAndDeleted()
        {
            long id = Open(new Ticket());
            Attachment attachments = new Attachment();
            long idAttachment = (long)attachments.SelectByIdTicket(id).Rows[0]["IdAttachment"];
            Assert.Equal(new byte[] { 1, 2 }, attachments.SelectOne(idAttachment).Rows[0]["Content"]);
            Assert.True(attachments.DeleteOne(idAttachment));
            Assert.Empty(attachments.SelectByIdTicket(id).Rows);
        }

        [Fact]
        public void OnlyAnObjectBuiltWithTrueJoinsTheCallersScope()
        {
            long joined, apart;
            // The scope is disposed without Complete, so anything enlisted in it is rolled back.
            using (new TransactionScope())
            {
                joined = new Ticket(true).InsertOne(NewTicket());
                apart = new Ticket(false).InsertOne(NewTicket());
            }
            // The ticket built with true joined the scope and disappears. The one built with false
            // committed on its own and remains.
            Assert.Empty(new Ticket().SelectOne(joined).Rows);
            Assert.Single(new Ticket().SelectOne(apart).Rows);
        }
    }
}
