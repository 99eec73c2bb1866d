/*
 * Stores and reads the history entries of tickets, one SQL statement per method over the inherited
 * helpers. Reads give a table, or null on a database error, and writes give true only when a row
 * changed.
 */
using System.Data;
using MIROLIX.SGR.Entities;

namespace MIROLIX.SGR.DataAccess
{
    public class Tracking : CommonDataAccess
    {
        public DataTable SelectAll()
        {
            return Select("""SELECT * FROM "Tracking" ORDER BY "IdTracking" """);
        }

        public DataTable SelectOne(long idTracking)
        {
            return Select("""SELECT * FROM "Tracking" WHERE "IdTracking" = @id""", ("id", idTracking));
        }

        /// <summary>
        /// The ticket's history, oldest first.
        /// </summary>
        public DataTable SelectByTicket(long idTicket)
        {
            // IdTracking breaks ties between entries with the same CreatedAt, so their order stays
            // fixed from call to call.
            return Select("""SELECT * FROM "Tracking" WHERE "IdTicket" = @id ORDER BY "CreatedAt", "IdTracking" """, ("id", idTicket));
        }

        public bool InsertOne(PritadorTracking entity)
        {
            // CreatedAt is written as the entity holds it; nothing stamps the time here, so the
            // caller sets it.
            return Execute("""
                INSERT INTO "Tracking" ("IdTicket", "IdStatus", "IdUser", "Message", "CreatedAt") VALUES (@IdTicket, @IdStatus, @IdUser, @Message, @CreatedAt)
                """, ("IdTicket", entity.IdTicket), ("IdStatus", entity.IdStatus), ("IdUser", entity.IdUser), ("Message", entity.Message),
                ("CreatedAt", entity.CreatedAt)) > 0;
        }

        public bool UpdateOne(PritadorTracking entity)
        {
            // Every column is overwritten, IdTicket and CreatedAt included, so the entity must be
            // fully filled before the call.
            return Execute("""
                UPDATE "Tracking" SET "IdTicket" = @IdTicket, "IdStatus" = @IdStatus, "IdUser" = @IdUser, "Message" = @Message,
                "CreatedAt" = @CreatedAt WHERE "IdTracking" = @IdTracking
                """, ("IdTicket", entity.IdTicket), ("IdStatus", entity.IdStatus), ("IdUser", entity.IdUser), ("Message", entity.Message),
                ("CreatedAt", entity.CreatedAt), ("IdTracking", entity.IdTracking)) > 0;
        }

        public bool DeleteOne(long idTracking)
        {
            return Execute("""DELETE FROM "Tracking" WHERE "IdTracking" = @id""", ("id", idTracking)) > 0;
        }
    }
}
