// Stand-in for the SCD system's container data access: it sets one field of an entity's row in
// the table that the container code names and logs the change in "ContainerLog".
using System;
using MIROLIX.Flux.Result;
using Npgsql;

namespace MIROLIX.SCD.DataAccess
{
    public class Container
    {
        public FluxResult Result { get; private set; } = new FluxResult();

        public bool ChangeStatusFields(string containerCodeName, string fieldName, string toValue, string idEntity,
            string idUserUpdate, string comments, int idDestinations)
        {
            try
            {
                using var connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("SGR_CONNECTION_STRING")
                    ?? "Host=localhost;Username=sgr;Password=sgr;Database=sgr");
                connection.Open();
                using var type = new NpgsqlCommand("""
                    SELECT data_type FROM information_schema.columns
                    WHERE table_schema = current_schema() AND table_name = @table AND column_name = @field
                    """, connection);
                type.Parameters.AddWithValue("table", containerCodeName);
                type.Parameters.AddWithValue("field", fieldName);
                string dataType = type.ExecuteScalar() as string
                    ?? throw new ArgumentException("Unknown container or field: " + containerCodeName + "." + fieldName);

                // The names were checked against the catalog above, so they are safe to quote in.
                using var update = new NpgsqlCommand(string.Format("""
                    UPDATE "{0}" SET "{1}" = CAST(@value AS {2}) WHERE "Id{0}"::text = @id;
                    INSERT INTO "ContainerLog" ("ContainerCodeName", "FieldName", "ToValue", "IdEntity", "IdUserUpdate", "Comments", "IdDestinations")
                    VALUES (@table, @field, @value, @id, @user, @comments, @destinations)
                    """, containerCodeName, fieldName, dataType), connection);
                update.Parameters.AddWithValue("table", containerCodeName);
                update.Parameters.AddWithValue("field", fieldName);
                update.Parameters.AddWithValue("value", (object)toValue ?? DBNull.Value);
                update.Parameters.AddWithValue("id", idEntity);
                update.Parameters.AddWithValue("user", (object)idUserUpdate ?? DBNull.Value);
                update.Parameters.AddWithValue("comments", (object)comments ?? DBNull.Value);
                update.Parameters.AddWithValue("destinations", idDestinations);
                update.ExecuteNonQuery();
                Result = new FluxResult();
                return true;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(GetType().FullName, ex);
                return false;
            }
        }
    }
}
