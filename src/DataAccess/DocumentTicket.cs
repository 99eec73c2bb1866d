/*
 * Keeps the documents a ticket refers to, each a type code and a number, with one SQL statement
 * per method over the inherited helpers. Reads come back as tables, or null on a database error;
 * writes give true only when a row changed.
 */
using System.Data;
using MIROLIX.SGR.Entities;

namespace MIROLIX.SGR.DataAccess
{
    public class DocumentTicket : CommonDataAccess
    {
        public DataTable SelectAll()
        {
            return Select("""SELECT * FROM "DocumentTicket" ORDER BY "IdDocumentTicket" """);
        }

        public DataTable SelectOne(long idDocumentTicket)
        {
            return Select("""SELECT * FROM "DocumentTicket" WHERE "IdDocumentTicket" = @id""", ("id", idDocumentTicket));
        }

        public DataTable SelectByTicket(long idTicket)
        {
            return Select("""SELECT * FROM "DocumentTicket" WHERE "IdTicket" = @id ORDER BY "IdDocumentTicket" """, ("id", idTicket));
        }

        /// <summary>
        /// IdDocumentTicket is not sent and the new id is not returned, so a caller that needs it
        /// reads it back, e.g. with SelectByTicket.
        /// </summary>
        public bool InsertOne(PritadorDocumentTicket entity)
        {
            return Execute("""
                INSERT INTO "DocumentTicket" ("IdTicket", "IdDocumentType", "DocumentNumber") VALUES (@IdTicket, @IdDocumentType, @DocumentNumber)
                """, ("IdTicket", entity.IdTicket), ("IdDocumentType", entity.IdDocumentType), ("DocumentNumber", entity.DocumentNumber)) > 0;
        }

        /// <summary>
        /// Every column is overwritten from the entity, so fields left at their defaults (IdTicket
        /// 0, DocumentNumber null) replace the stored values.
        /// </summary>
        public bool UpdateOne(PritadorDocumentTicket entity)
        {
            return Execute("""
                UPDATE "DocumentTicket" SET "IdTicket" = @IdTicket, "IdDocumentType" = @IdDocumentType, "DocumentNumber" = @DocumentNumber
                WHERE "IdDocumentTicket" = @IdDocumentTicket
                """, ("IdTicket", entity.IdTicket), ("IdDocumentType", entity.IdDocumentType), ("DocumentNumber", entity.DocumentNumber),
                ("IdDocumentTicket", entity.IdDocumentTicket)) > 0;
        }

        public bool DeleteOne(long idDocumentTicket)
        {
            // False when no row has the id or on error.
            return Execute("""DELETE FROM "DocumentTicket" WHERE "IdDocumentTicket" = @id""", ("id", idDocumentTicket)) > 0;
        }

        /// <summary>
        /// True when no error came, even if the ticket had no documents.
        /// </summary>
        public bool DeleteByIdTicket(long idTicket)
        {
            Execute("""DELETE FROM "DocumentTicket" WHERE "IdTicket" = @id""", ("id", idTicket));
            return !Result.HasError;
        }
    }
}
