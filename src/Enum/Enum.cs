/*
 * Integer codes for Status, DocumentType, DocumentTypeAE, FacturasStatus and SupplierStatus.
 * Ticket stores Status values as ints in tracking rows and uses their names in messages.
 */
namespace MIROLIX.SGR.Business.Enum
{
    public enum Status

    {
        Desconocido = 0,
        Nuevo = 1,
        Pregunta = 2,
        Respondido = 3,
        Cerrado = 4,
        Anulado = 5,
        Finalizado = 6,
        /// <summary>
        /// Eliminado has a case in Ticket.ChangesStatus; Modificado does not and is written only by
        /// the ticket edit.
        /// </summary>
        Eliminado = -1,
        Modificado = -2        
    }

    public enum DocumentType

    {        
        Facturas = 1,
        OC = 2,
        Recepciones = 3        
    }

    public enum DocumentTypeAE

    {
        Afecta = 1,
        Exenta = 2
    }

    public enum FacturasStatus

    {
        Pagado = 1,
        No_Pagado = 2 
    }

    public enum SupplierStatus
    {
        Nuevo = 1,
        Pendiente = 2,
        Aprobado = 3,
        Rechazado = 4,
        Deshabilitado = 5
    }



}
