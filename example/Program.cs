// Calls the library as an application would, on the suppliers of suppliers.sql.
using System;
using System.Collections.Generic;
using System.Data;
using MIROLIX.Flux.Result;
using MIROLIX.SGR.Business;
using MIROLIX.SGR.Business.Enum;
using MIROLIX.SGR.Entities;

Ticket ticket = new Ticket();
// Besides the ticket, the call takes its documents, a message and the attachments. The documents
// and attachments leave IdTicket unset here.
long idTicket = ticket.InsertOne(
    new PritadorTicket { IdUser = "demo", IdStatus = (int)Status.Pregunta, IdPriority = 2, SupplierRut = "76111222-3", IdCompany = 1 },
    new List<PritadorDocumentTicket> { new PritadorDocumentTicket { IdDocumentType = (int)DocumentType.Facturas, DocumentNumber = "F-1001" } },
    "Cuando se paga la factura F-1001?",
    new List<PritadorAttachment> { new PritadorAttachment { FileName = "factura.pdf", Content = new byte[] { 37, 80, 68, 70 } } });
Report("Ticket.InsertOne", idTicket, ticket.Result);
// Arguments are evaluated left to right, so ticket.Result is read after ChangesStatus has run and
// reports that call.
Report("Ticket.ChangesStatus", ticket.ChangesStatus(idTicket, "4", "demo"), ticket.Result);
Print(ticket.SelectOne(idTicket));
Print(new Tracking().SelectByTicket(idTicket));

// The Ticks suffix gives each run a new user, since linking a pair that is already linked makes
// InsertMulti fail, as the tests show.
string idUser = "demo-" + DateTime.Now.Ticks;
UserSupplier userSupplier = new UserSupplier();
Report("UserSupplier.InsertMulti", userSupplier.InsertMulti(idUser, "76111222-3,77333444-5"), userSupplier.Result);
Supplier supplier = new Supplier();
// Sets the IdStatus column of the Supplier row 77333444-5 to the Aprobado code, together with the
// user and a comment.
Report("Supplier.ChangesStatus", supplier.ChangesStatus("Supplier", "IdStatus", ((int)SupplierStatus.Aprobado).ToString(), "77333444-5",
    idUser, "Aprobado", 0), supplier.Result);
Print(supplier.SelectbyIdUser(idUser));

static void Report(string call, object value, FluxResult result)
{
    Console.WriteLine("{0}: {1}{2}", call, value, result.HasError ? " error: " + result.Message : "");
}

static void Print(DataTable dt)
{
    // The data-access selects give null instead of a table on a database error.
    if (dt == null)
    {
        Console.WriteLine("(no table)");
        return;
    }
    foreach (DataRow row in dt.Rows)
    {
        Console.WriteLine(string.Join(" | ", row.ItemArray));
    }
}
