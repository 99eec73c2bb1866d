/*
 * Reads, adds and removes the files attached to tickets, one SQL statement per method through the
 * inherited Select and Execute helpers. A database error gives a null table or false and is
 * described in Result.
 */
using System.Data;
using MIROLIX.SGR.Entities;

namespace MIROLIX.SGR.DataAccess
{
    public class Attachment : CommonDataAccess
    {
        public DataTable SelectOne(long idAttachment)
        {
            return Select("""SELECT * FROM "Attachment" WHERE "IdAttachment" = @id""", ("id", idAttachment));
        }

        public DataTable SelectByIdTicket(long idTicket)
        {
            return Select("""SELECT * FROM "Attachment" WHERE "IdTicket" = @id ORDER BY "IdAttachment" """, ("id", idTicket));
        }

        /// <summary>
        /// CreatedAt is stored as the entity carries it rather than stamped by the database, and
        /// Content goes in as bytea.
        /// </summary>
        public bool InsertOne(PritadorAttachment entity)
        {
            return Execute("""
                INSERT INTO "Attachment" ("IdTicket", "FileName", "Content", "CreatedAt") VALUES (@IdTicket, @FileName, @Content, @CreatedAt)
                """, ("IdTicket", entity.IdTicket), ("FileName", entity.FileName), ("Content", entity.Content), ("CreatedAt", entity.CreatedAt)) > 0;
        }

        /// <summary>
        /// False both when no attachment has the id and on error; Result tells them apart.
        /// </summary>
        public bool DeleteOne(long idAttachment)
        {
            return Execute("""DELETE FROM "Attachment" WHERE "IdAttachment" = @id""", ("id", idAttachment)) > 0;
        }

        /// <summary>
        /// True when no error came, even if the ticket had no attachments.
        /// </summary>
        public bool DeleteByTicket(long idTicket)
        {
            Execute("""DELETE FROM "Attachment" WHERE "IdTicket" = @id""", ("id", idTicket));
            return !Result.HasError;
        }
    }
}
