/*
 * Reads and writes tickets and the Status and Priority lookup tables, each method one SQL
 * statement over the helpers of CommonDataAccess. SelectPaginated builds a filtered grid page
 * whose ORDER BY comes from OrderBy and the Columns list, with every other input bound as a
 * parameter. InsertOne lets the database assign the id and creation time and hands the id back.
 * Updates and deletes give true only when a row changed.
 */
using System;
using System.Data;
using MIROLIX.SGR.Entities;

namespace MIROLIX.SGR.DataAccess
{
    public class Ticket : CommonDataAccess
    {
        /// <summary>
        /// The columns a grid may sort by. OrderBy takes orderColumn from this list ignoring case,
        /// else IdTicket, and always adds IdTicket as tie-breaker, so "createdat", "desc" gives
        /// ORDER BY "CreatedAt" DESC, "IdTicket".
        /// </summary>
        private static readonly string[] Columns = { "IdTicket", "IdUser", "IdStatus", "IdPriority", "SupplierRut", "IdCompany", "CreatedAt" };

        public DataTable SelectAll()
        {
            return Select("""SELECT * FROM "Ticket" ORDER BY "IdTicket" """);
        }

        public DataTable SelectOne(long idTicket)
        {
            return Select("""SELECT * FROM "Ticket" WHERE "IdTicket" = @id""", ("id", idTicket));
        }

        /// <summary>
        /// idTickets is a comma-separated list of ids, such as "3,7,12".
        /// </summary>
        public DataTable SelectTicketSeleted(string idTickets)
        {
            // string_to_array splits the list and the bigint[] cast converts each piece. An entry
            // that is not a number, such as the empty one in "3,,7", fails the query, so the table
            // is null and Result holds the error.
            return Select("""
                SELECT * FROM "Ticket" WHERE "IdTicket" = ANY (string_to_array(@ids, ',')::bigint[]) ORDER BY "IdTicket"
                """, ("ids", idTickets));
        }

        /// <summary>
        /// An empty string or a null date is no filter; each row also carries in TotalCount the
        /// number of all the rows that match. draw belongs to the caller's paging request.
        /// </summary>
        public DataTable SelectPaginated(int draw, int Start, int length, string orderdir, string orderColumn,
            string search, string Contain, string IdTicket, string IdUser, string IdStatus, string IdDocumentType, string IdPriority,
            string SupplierRut, DateTime? fechaDesde, DateTime? fechaHasta, string idCompany)
        {
            // Filters compare as text, so IdStatus "3" matches status 3 but "03" does not. search
            // looks in SupplierRut and the ticket's tracking messages, and Contain in its document
            // numbers, both ignoring case; both dates are inclusive. The window count runs before
            // OFFSET and LIMIT, so TotalCount counts every match, and a page past the end has no
            // rows to carry it. Start 20 with length 10 gives matches 21 to 30.
            return Select("""
                SELECT t.*, count(*) OVER () AS "TotalCount" FROM "Ticket" t
                WHERE (coalesce(@IdTicket, '') = '' OR t."IdTicket"::text = @IdTicket)
                AND (coalesce(@IdUser, '') = '' OR t."IdUser" = @IdUser)
                AND (coalesce(@IdStatus, '') = '' OR t."IdStatus"::text = @IdStatus)
                AND (coalesce(@IdPriority, '') = '' OR t."IdPriority"::text = @IdPriority)
                AND (coalesce(@SupplierRut, '') = '' OR t."SupplierRut" = @SupplierRut)
                AND (coalesce(@IdCompany, '') = '' OR t."IdCompany"::text = @IdCompany)
                AND (coalesce(@IdDocumentType, '') = '' OR EXISTS (SELECT 1 FROM "DocumentTicket" d
                    WHERE d."IdTicket" = t."IdTicket" AND d."IdDocumentType"::text = @IdDocumentType))
                AND (coalesce(@Contain, '') = '' OR EXISTS (SELECT 1 FROM "DocumentTicket" d
                    WHERE d."IdTicket" = t."IdTicket" AND d."DocumentNumber" ILIKE '%' || @Contain || '%'))
                AND (coalesce(@search, '') = '' OR t."SupplierRut" ILIKE '%' || @search || '%' OR EXISTS (SELECT 1 FROM "Tracking" k
                    WHERE k."IdTicket" = t."IdTicket" AND k."Message" ILIKE '%' || @search || '%'))
                AND (@fechaDesde::timestamp IS NULL OR t."CreatedAt" >= @fechaDesde)
                AND (@fechaHasta::timestamp IS NULL OR t."CreatedAt" <= @fechaHasta)
                """ + OrderBy(Columns, orderColumn, orderdir) + " OFFSET @Start LIMIT @length",
                ("IdTicket", IdTicket), ("IdUser", IdUser), ("IdStatus", IdStatus), ("IdPriority", IdPriority),
                ("SupplierRut", SupplierRut), ("IdCompany", idCompany), ("IdDocumentType", IdDocumentType), ("Contain", Contain),
                ("search", search), ("fechaDesde", fechaDesde), ("fechaHasta", fechaHasta), ("Start", Start), ("length", length));
        }

        /// <summary>
        /// Returns the new ticket's id, 0 on error.
        /// </summary>
        public long InsertOne(PritadorTicket entity)
        {
            // Scalar gives null on error and Convert.ToInt64(null) is 0, which is where the 0
            // comes from. entity.IdTicket and entity.CreatedAt are ignored.
            return Convert.ToInt64(Scalar("""
                INSERT INTO "Ticket" ("IdUser", "IdStatus", "IdPriority", "SupplierRut", "IdCompany", "CreatedAt")
                VALUES (@IdUser, @IdStatus, @IdPriority, @SupplierRut, @IdCompany, localtimestamp) RETURNING "IdTicket"
                """, ("IdUser", entity.IdUser), ("IdStatus", entity.IdStatus), ("IdPriority", entity.IdPriority),
                ("SupplierRut", entity.SupplierRut), ("IdCompany", entity.IdCompany)));
        }

        public bool UpdateOne(PritadorTicket entity)
        {
            // CreatedAt stays as stored; every other column is overwritten from the entity.
            return Execute("""
                UPDATE "Ticket" SET "IdUser" = @IdUser, "IdStatus" = @IdStatus, "IdPriority" = @IdPriority,
                "SupplierRut" = @SupplierRut, "IdCompany" = @IdCompany WHERE "IdTicket" = @IdTicket
                """, ("IdUser", entity.IdUser), ("IdStatus", entity.IdStatus), ("IdPriority", entity.IdPriority),
                ("SupplierRut", entity.SupplierRut), ("IdCompany", entity.IdCompany), ("IdTicket", entity.IdTicket)) > 0;
        }

        /// <summary>
        /// The ticket's documents, attachments and history go with it (ON DELETE CASCADE).
        /// </summary>
        public bool DeleteOne(long idTicket)
        {
            return Execute("""DELETE FROM "Ticket" WHERE "IdTicket" = @id""", ("id", idTicket)) > 0;
        }

        public bool ChangesStatus(long idTicket, int idStatus)
        {
            // Changes only the status column; no Tracking row is written here.
            return Execute("""UPDATE "Ticket" SET "IdStatus" = @status WHERE "IdTicket" = @id""", ("status", idStatus), ("id", idTicket)) > 0;
        }

        public DataTable SelectStatus()
        {
            return Select("""SELECT * FROM "Status" ORDER BY "IdStatus" """);
        }

        public DataTable SelectPriority()
        {
            return Select("""SELECT * FROM "Priority" ORDER BY "IdPriority" """);
        }
    }
}
