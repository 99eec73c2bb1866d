/*
 * Keeps the links between user ids and supplier ids, one row per pair, with one SQL statement per
 * method over the inherited helpers. Lookups come back as tables ordered by the other half of the
 * pair. A database error gives null or false, with the reason in Result.
 */
using System.Data;
using MIROLIX.SGR.Entities;

namespace MIROLIX.SGR.DataAccess
{
    public class UserSupplier : CommonDataAccess
    {
        public DataTable SelectAll()
        {
            return Select("""SELECT * FROM "UserSupplier" ORDER BY "IdUser", "IdSupplier" """);
        }

        public DataTable SelectOne(string idUser, string idSupplier)
        {
            return Select("""SELECT * FROM "UserSupplier" WHERE "IdUser" = @idUser AND "IdSupplier" = @idSupplier""",
                ("idUser", idUser), ("idSupplier", idSupplier));
        }

        public DataTable SelectByUser(string idUser)
        {
            return Select("""SELECT * FROM "UserSupplier" WHERE "IdUser" = @idUser ORDER BY "IdSupplier" """, ("idUser", idUser));
        }

        public DataTable SelectBySupplier(string idSupplier)
        {
            return Select("""SELECT * FROM "UserSupplier" WHERE "IdSupplier" = @idSupplier ORDER BY "IdUser" """, ("idSupplier", idSupplier));
        }

        /// <summary>
        /// Returns the stored link, null on error; a link that exists already is an error.
        /// </summary>
        public Pritador_UserSupplier InsertOne(Pritador_UserSupplier entity)
        {
            // Select is used with RETURNING * so the stored row comes back as a table. A
            // successful insert yields one row, which the next lines copy into a new entity.
            DataTable dt = Select("""INSERT INTO "UserSupplier" ("IdUser", "IdSupplier") VALUES (@idUser, @idSupplier) RETURNING *""",
                ("idUser", entity.IdUser), ("idSupplier", entity.IdSupplier));
            if (dt == null)
            {
                return null;
            }
            return new Pritador_UserSupplier { IdUser = (string)dt.Rows[0]["IdUser"], IdSupplier = (string)dt.Rows[0]["IdSupplier"] };
        }

        public bool DeleteOne(string idUser, string idSupplier)
        {
            // False when the pair is not linked, so a second delete of the same link gives false,
            // as the tests check.
            return Execute("""DELETE FROM "UserSupplier" WHERE "IdUser" = @idUser AND "IdSupplier" = @idSupplier""",
                ("idUser", idUser), ("idSupplier", idSupplier)) > 0;
        }
    }
}
