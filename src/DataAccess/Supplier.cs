using System.Data;

namespace MIROLIX.SGR.DataAccess
{
    public class Supplier : CommonDataAccess
    {
        private static readonly string[] Columns = { "IdSupplier", "Name", "IdCompanySize", "IdNacionality", "IdPersonality", "IdCompany", "IdStatus" };

        /// <summary>
        /// The filters of FindPaginated and FindIdPaginated: an empty string or an idStatus of 0 is
        /// no filter.
        /// </summary>
        private const string Filters = """
            (coalesce(@idSupplier, '') = '' OR "IdSupplier" = @idSupplier)
            AND (coalesce(@idCompanySize, '') = '' OR "IdCompanySize"::text = @idCompanySize)
            AND (coalesce(@idNacionality, '') = '' OR "IdNacionality"::text = @idNacionality)
            AND (coalesce(@idPersonality, '') = '' OR "IdPersonality"::text = @idPersonality)
            AND (coalesce(@idCompany, '') = '' OR "IdCompany"::text = @idCompany)
            AND (@idStatus = 0 OR "IdStatus" = @idStatus)
            """;

        public DataTable SelectOne(string id)
        {
            return Select("""SELECT * FROM "Supplier" WHERE "IdSupplier" = @id""", ("id", id));
        }

        public DataTable SelectbyIdUser(string idUser)
        {
            return Select("""
                SELECT s.* FROM "Supplier" s JOIN "UserSupplier" u ON u."IdSupplier" = s."IdSupplier"
                WHERE u."IdUser" = @idUser ORDER BY s."IdSupplier"
                """, ("idUser", idUser));
        }

        /// <summary>
        /// Suppliers whose RUT or name contains term, as the id and text columns of a select box.
        /// </summary>
        public DataTable FindSelect2(string term)
        {
            return FindSelect2(term, null);
        }

        /// <summary>
        /// As FindSelect2(term), among the suppliers linked to idUser.
        /// </summary>
        public DataTable FindSelect2(string term, string idUser)
        {
            return Select("""
                SELECT s."IdSupplier" AS id, s."Name" AS text FROM "Supplier" s
                WHERE (@idUser::text IS NULL OR EXISTS (SELECT 1 FROM "UserSupplier" u WHERE u."IdSupplier" = s."IdSupplier" AND u."IdUser" = @idUser))
                AND (s."IdSupplier" ILIKE '%' || @term || '%' OR s."Name" ILIKE '%' || @term || '%')
                ORDER BY s."Name"
                """, ("idUser", idUser), ("term", term ?? ""));
        }

        public DataTable FindByIdUser(string idUser)
        {
            return FindSelect2("", idUser);
        }

        /// <summary>
        /// One page of the suppliers that the filters keep and whose RUT or name contains search;
        /// each row also carries in TotalCount the number of all the rows that match.
        /// </summary>
        public DataTable FindPaginated(int draw, int Start, int length, string orderdir, string orderColumn,
            string search, string idSupplier, string idCompanySize, string idNacionality, string idPersonality, string idCompany, int idStatus)
        {
            return Select("""SELECT *, count(*) OVER () AS "TotalCount" FROM "Supplier" WHERE """ + Filters
                + """ AND (coalesce(@search, '') = '' OR "IdSupplier" ILIKE '%' || @search || '%' OR "Name" ILIKE '%' || @search || '%')"""
                + OrderBy(Columns, orderColumn, orderdir) + " OFFSET @Start LIMIT @length",
                [.. FilterParameters(idSupplier, idCompanySize, idNacionality, idPersonality, idCompany, idStatus),
                ("search", search), ("Start", Start), ("length", length)]);
        }

        /// <summary>
        /// The IdSupplier of every supplier that the filters keep, unpaged.
        /// </summary>
        public DataTable FindIdPaginated(string idSupplier, string idCompanySize, string idNacionality, string idPersonality,
            string idCompany, int idStatus)
        {
            return Select("""SELECT "IdSupplier" FROM "Supplier" WHERE """ + Filters + """ ORDER BY "IdSupplier" """,
                FilterParameters(idSupplier, idCompanySize, idNacionality, idPersonality, idCompany, idStatus));
        }

        private static (string Name, object Value)[] FilterParameters(string idSupplier, string idCompanySize, string idNacionality,
            string idPersonality, string idCompany, int idStatus)
        {
            return [("idSupplier", idSupplier), ("idCompanySize", idCompanySize), ("idNacionality", idNacionality),
                ("idPersonality", idPersonality), ("idCompany", idCompany), ("idStatus", idStatus)];
        }
    }
}
