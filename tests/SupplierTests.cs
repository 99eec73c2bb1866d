/*
 * Runs the supplier lookups, the paged grid, a status change and the user links against a live
 * database. Supplier and UserSupplier resolve to the MIROLIX.SGR.Business classes, because that
 * namespace encloses this one and is searched before the using directives. xUnit builds a fresh
 * instance for each test, so every test gets three new suppliers under a random prefix and a new
 * user id.
 */
using System;
using System.Data;
using System.Linq;
using MIROLIX.SGR.DataAccess;
using Npgsql;
using Xunit;

namespace MIROLIX.SGR.Business.Tests
{
    public class SupplierTests
    {
        private readonly string prefix = "S" + Guid.NewGuid().ToString("N").Substring(0, 12);
        private readonly string idUser = "U" + Guid.NewGuid().ToString("N").Substring(0, 12);

        /// <summary>
        /// Suppliers come from outside the library, so the test writes its own rows: prefix-1 to
        /// prefix-3, with status 1, 3 and 3.
        /// </summary>
        public SupplierTests()
        {
            using NpgsqlConnection connection = new NpgsqlConnection(CommonDataAccess.ConnectionString);
            connection.Open();
            using NpgsqlCommand command = new NpgsqlCommand("""
                INSERT INTO "Supplier" VALUES (@p || '-1', 'Alfa ' || @p, 1, 1, 1, 5, 1), (@p || '-2', 'Beta ' || @p, 2, 1, 1, 5, 3),
                (@p || '-3', 'Gama ' || @p, 2, 2, 1, 5, 3)
                """, connection);
            command.Parameters.AddWithValue("p", prefix);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Collects one column's values in row order, so a whole result can be compared with an
        /// expected array.
        /// </summary>
        private static object[] Column(DataTable dt, string column)
        {
            return dt.Rows.Cast<DataRow>().Select(r => r[column]).ToArray();
        }

        [Fact]
        public void SuppliersAreLookedUpByIdTermAndUser()
        {
            Supplier supplier = new Supplier();
            // Links the user to -1 and -2 only, which the user-scoped lookups below rely on.
            Assert.True(new UserSupplier().InsertMulti(idUser, prefix + "-1," + prefix + "-2"));
            Assert.Equal("Beta " + prefix, supplier.SelectOne(prefix + "-2").Rows[0]["Name"]);
            // ILIKE ignores case, so "beta" finds "Beta"; FindSelect2(prefix) then matches all
            // three rows, sorted by name.
            Assert.Equal(new object[] { prefix + "-2" }, Column(supplier.FindSelect2("beta " + prefix), "id"));
            Assert.Equal(new object[] { "Alfa " + prefix, "Beta " + prefix, "Gama " + prefix }, Column(supplier.FindSelect2(prefix), "text"));
            Assert.Equal(new object[] { prefix + "-1" }, Column(supplier.FindSelect2(prefix + "-1", idUser), "id"));
            Assert.Empty(supplier.FindSelect2(prefix + "-3", idUser).Rows);
            Assert.Equal(new object[] { prefix + "-1", prefix + "-2" }, Column(supplier.FindByIdUser(idUser), "id"));
            Assert.Equal(new object[] { prefix + "-1", prefix + "-2" }, Column(supplier.SelectbyIdUser(idUser), "IdSupplier"));
        }

        [Fact]
        public void TheGridFiltersOrdersPagesAndCounts()
        {
            Supplier supplier = new Supplier();
            // The search and company 5 keep all three rows. Sorted by Name descending they are
            // Gama -3, Beta -2, Alfa -1, and length 2 keeps the first two, while TotalCount still
            // counts 3, as a bigint.
            DataTable page = supplier.FindPaginated(1, 0, 2, "desc", "Name", prefix, "", "", "", "", "5", 0);
            Assert.Equal(new object[] { prefix + "-3", prefix + "-2" }, Column(page, "IdSupplier"));
            Assert.Equal(3L, page.Rows[0]["TotalCount"]);
            // An unknown order column falls back to IdSupplier. Size 2 with status 3 keeps -2 and
            // -3, so the total is 2, and Start 1 skips -2.
            page = supplier.FindPaginated(1, 1, 5, "asc", "no such column", prefix, "", "2", "", "", "", 3);
            Assert.Equal(new object[] { prefix + "-3" }, Column(page, "IdSupplier"));
            Assert.Equal(2L, page.Rows[0]["TotalCount"]);
            // Only -3 has nacionality 2, and its status is 3, not 1, so nothing matches.
            Assert.Empty(supplier.FindPaginated(1, 0, 5, "asc", "IdSupplier", prefix, "", "", "2", "", "", 1).Rows);

            Assert.Equal(new object[] { prefix + "-2" }, Column(supplier.FindIdPaginated(prefix + "-2", "", "", "", "", 3), "IdSupplier"));
            // Contains rather than Equal, since this unpaged query has no search term and other
            // suppliers with the same values may match.
            Assert.Contains(prefix + "-3", Column(supplier.FindIdPaginated("", "2", "2", "1", "5", 3), "IdSupplier"));
        }

        [Fact]
        public void ChangingAStatusSetsTheFieldAndAnUnknownFieldChangesNothing()
        {
            Supplier supplier = new Supplier();
            Assert.True(supplier.ChangesStatus("Supplier", "IdStatus", "4", prefix + "-1", idUser, "rechazado", 2), supplier.Result.Message);
            Assert.Equal(4, supplier.SelectOne(prefix + "-1").Rows[0]["IdStatus"]);

            // An unknown column must fail and set HasError, leaving the earlier value 4 in place.
            Assert.False(supplier.ChangesStatus("Supplier", "NoSuchField", "5", prefix + "-1", idUser, "", 2));
            Assert.True(supplier.Result.HasError);
            Assert.Equal(4, supplier.SelectOne(prefix + "-1").Rows[0]["IdStatus"]);
        }

        [Fact]
        public void UsersAndSuppliersAreLinkedReadAndUnlinked()
        {
            UserSupplier links = new UserSupplier();
            // The empty entry between the two commas must make neither a link nor an error.
            Assert.True(links.InsertMulti(idUser, prefix + "-1,," + prefix + "-2"));
            Assert.Equal(new object[] { prefix + "-1", prefix + "-2" }, Column(links.SelectByUser(idUser), "IdSupplier"));
            Assert.Equal(prefix + "-3", links.InsertOne(new Entities.Pritador_UserSupplier { IdUser = idUser, IdSupplier = prefix + "-3" }).IdSupplier);
            Assert.Equal(new object[] { idUser }, Column(links.SelectBySupplier(prefix + "-3"), "IdUser"));
            Assert.Single(links.SelectOne(idUser, prefix + "-3").Rows);
            Assert.Equal(3, Column(links.SelectAll(), "IdUser").Count(u => (string)u == idUser));
            Assert.True(links.DeleteOne(idUser, prefix + "-3"));
            Assert.False(links.DeleteOne(idUser, prefix + "-3"));
            Assert.Empty(links.SelectOne(idUser, prefix + "-3").Rows);
        }

        [Fact]
        public void LinkingAgainAnExistingLinkKeepsNoneOfTheCallsLinks()
        {
            UserSupplier links = new UserSupplier();
            Assert.True(links.InsertMulti(idUser, prefix + "-2"));
            // Linking -2 again must fail the whole call, so the -1 link from the same call is not
            // kept either.
            Assert.False(links.InsertMulti(idUser, prefix + "-1," + prefix + "-2"));
            Assert.True(links.Result.HasError);
            Assert.Equal(new object[] { prefix + "-2" }, Column(links.SelectByUser(idUser), "IdSupplier"));
        }
    }
}
