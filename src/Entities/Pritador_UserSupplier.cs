/*
 * One link between a user id and a supplier id.
 */
namespace MIROLIX.SGR.Entities
{
    public class Pritador_UserSupplier
    {
        public string IdUser { get; set; }
        public string IdSupplier { get; set; }
    }
}
