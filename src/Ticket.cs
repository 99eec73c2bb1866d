/*
 * Business layer for tickets over DataAccess.Ticket. When a ticket is created, edited or changes
 * status, it also drives DataAccess.DocumentTicket, DataAccess.Attachment and DataAccess.Tracking.
 * Reads and the single delete forward straight to the data object, while writes run inside a
 * TransactionScope from the inherited TransactionScopeOption. After every data call, the data
 * object's Result is copied into the inherited Result and checked, and the first error returns 0
 * or false before Complete, so the scope is not committed. Caught exceptions become a FluxResult
 * tagged with className. Callers read Result to tell a failure from an empty or false outcome.
 */
using System;
using System.Data;
using MIROLIX.SGR.DataAccess;
using MIROLIX.SGR.Entities;
using System.Transactions;
using System.Collections.Generic;
using MIROLIX.Core.Business;
using MIROLIX.Flux.Result;

namespace MIROLIX.SGR.Business
{
    public class Ticket : CommonBusiness
    {
        #region Members

        protected string className;

        private DataAccess.Ticket datTicket = new DataAccess.Ticket();

        public Ticket(bool transactionScopeEnabled = false)
            : base(transactionScopeEnabled)
        {
            className = string.Format("{0}.{1}", this.GetType().Namespace, this.GetType().Name);
            datTicket = new DataAccess.Ticket();
        }

        #endregion

        #region Methods

        public DataTable SelectAll()
        {
            try
            {
                DataTable dt = datTicket.SelectAll();
                Result = datTicket.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        public DataTable SelectOne(long idTicket)
        {
            try
            {
                DataTable dt = datTicket.SelectOne(idTicket);
                Result = datTicket.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }
        /// <summary>
        /// idTickets is a single string handed to the data layer unchanged; how it holds several
        /// ids is decided there.
        /// </summary>
        public DataTable SelectTicketSeleted(string idTickets)
        {
            try
            {
                DataTable dt = datTicket.SelectTicketSeleted(idTickets);
                Result = datTicket.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        public DataTable SelectPaginated(int draw, int Start, int length, string orderdir, string orderColumn, 
            string search, string Contain, string IdTicket, string IdUser, string IdStatus, string IdDocumentType, string IdPriority,
            string SupplierRut, DateTime? fechaDesde, DateTime? fechaHasta, string idCompany)

        {
            try
            {
                // All sixteen arguments are forwarded in order; fechaDesde and fechaHasta are
                // nullable and may be passed through as null.
                DataTable dt = datTicket.SelectPaginated(draw, Start, length, orderdir, orderColumn, search, Contain, IdTicket, IdUser,
                    IdStatus, IdDocumentType, IdPriority, SupplierRut, fechaDesde, fechaHasta, idCompany);
                Result = datTicket.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }      

        public bool DeleteOne(long idTicket)
        {
            try
            {                
                // Deletes through the data layer without a transaction scope and returns the data
                // layer's flag unchanged.
                bool ret = datTicket.DeleteOne(idTicket);
                Result = datTicket.Result;
                return ret;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return false;
            }
        }

        public long InsertOne(PritadorTicket entity)
        {
            // ret stays 0 on every failure path, so 0 means no ticket was created; on success it
            // is the value returned by the data layer's insert.
            long ret = 0;
            try
            {
                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    ret = datTicket.InsertOne(entity);
                    Result = datTicket.Result;
                    if (Result.HasError)
                    {
                        return 0;
                    }

                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return 0;
            }
            return ret;
        }

        /// <summary>
        /// Creates a ticket together with its documents, its attachments and two tracking rows, all
        /// in one scope. Every data call's Result is checked right after the call, and the first
        /// error returns 0. A null entiDoc or listAtt throws inside the try and also yields 0,
        /// while empty lists simply skip their loops.
        /// </summary>
        public long InsertOne(PritadorTicket entity, List<Entities.PritadorDocumentTicket> entiDoc, string text, List<Entities.PritadorAttachment> listAtt)
        {
            long ret = 0;
            try
            {
                // Separate data objects are created per call for documents, attachments and
                // tracking; only the ticket insert uses the instance field.
                DataAccess.Tracking datTra = new DataAccess.Tracking();
                DataAccess.DocumentTicket datDoc = new DataAccess.DocumentTicket();
                DataAccess.Attachment datAttach = new DataAccess.Attachment();
                PritadorTracking entiTra = new PritadorTracking();

                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    // The value returned here is the ticket key. It is written as IdTicket on
                    // every document, attachment and tracking row below, so this insert has to run
                    // first.
                    ret = datTicket.InsertOne(entity);
                    Result = datTicket.Result;
                    if (Result.HasError)
                    {
                        return 0;
                    }

                    foreach (var item in entiDoc)
                    {
                        // Each caller-supplied document object is changed in place with the new
                        // ticket id before it is inserted.
                        item.IdTicket = ret;
                        datDoc.InsertOne(item);
                        Result = datDoc.Result;
                        if (Result.HasError) return 0;
                    }

                    foreach (var item in listAtt)
                    {
                        item.IdTicket = ret;
                        // Every attachment gets the current local time as CreatedAt, overwriting
                        // any value the caller set.
                        item.CreatedAt = DateTime.Now;
                        datAttach.InsertOne(item);
                        Result = datAttach.Result;
                        if (Result.HasError) return 0;
                    }

                    // The first tracking row is status Nuevo with a fixed creation message.
                    entiTra.IdStatus = (int)Enum.Status.Nuevo;
                    entiTra.CreatedAt = DateTime.Now;
                    entiTra.IdTicket = ret;
                    // Both tracking rows are attributed to the ticket's IdUser.
                    entiTra.IdUser = entity.IdUser;
                    entiTra.Message = "Se crea nuevo ticket";
                    datTra.InsertOne(entiTra);
                    Result = datTra.Result;
                    if (Result.HasError)
                    {
                        return 0;
                    }

                    // The same tracking object is reused; one minute is added so this row sorts
                    // after the creation row. It holds status Pregunta and the caller's text.
                    entiTra.CreatedAt = DateTime.Now.AddMinutes(1);
                    entiTra.IdStatus = (int)Enum.Status.Pregunta;
                    // text is assigned unchanged, with no check for null or empty.
                    entiTra.Message = text;
                    datTra.InsertOne(entiTra);
                    Result = datTra.Result;
                    if (Result.HasError)
                    {
                        return 0;
                    }

                    // Reached only when the ticket, every document, every attachment and both
                    // tracking rows were inserted without error.
                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                // An exception, for example from a null list or from disposing the scope, returns
                // 0, with Result built from that exception.
                Result = new FluxResult(className, ex);
                return 0;
            }
            return ret;
        }

        public bool InsertTracking(PritadorTracking entiTra)
        {
            try
            {
                // Inserts one caller-built tracking row inside its own scope. The data layer's
                // return value is not used, so true means only that Result had no error.
                DataAccess.Tracking datTra = new DataAccess.Tracking();

                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {                    
                    datTra.InsertOne(entiTra);
                    Result = datTra.Result;
                    if (Result.HasError)
                    {
                        return false;
                    }
                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return false;
            }
            return true;
        }

        public bool UpdateOne(PritadorTicket entity)
        {
            bool ret = false;
            try
            {
                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    // Single-row update; unlike the overload with lists, it leaves documents,
                    // attachments and tracking untouched.
                    ret = datTicket.UpdateOne(entity);
                    Result = datTicket.Result;
                    if (Result.HasError)
                    {
                        return false;
                    }

                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return false;
            }
            // Returns the data layer's flag, so false with no error means no row was updated.
            return ret;
        }


        /// <summary>
        /// Edits a ticket and replaces its documents and attachments: each set is deleted by ticket
        /// id and then rebuilt from the lists, and two tracking rows follow. Each delete runs
        /// before its inserts, so the rows just inserted are not removed by it. With an empty list
        /// only the delete runs; a null list throws and returns false.
        /// </summary>
        public bool UpdateOne(PritadorTicket entity, List<Entities.PritadorDocumentTicket> entiDoc, string text, List<Entities.PritadorAttachment> listAtt)
        {

            try
            {
                DataAccess.Tracking datTra = new DataAccess.Tracking();
                DataAccess.DocumentTicket datDoc = new DataAccess.DocumentTicket();
                DataAccess.Attachment datAttach = new DataAccess.Attachment();
                PritadorTracking entiTra = new PritadorTracking();

                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    // The boolean from UpdateOne is not kept; only Result decides whether the
                    // method goes on.
                    datTicket.UpdateOne(entity);
                    Result = datTicket.Result;
                    if (Result.HasError)
                    {
                        return false;
                    }
                    // entity.IdTicket keys this delete and every insert that follows.
                    datDoc.DeleteByIdTicket(entity.IdTicket);
                    Result = datDoc.Result;
                    if (Result.HasError)
                    {
                        return false;
                    }
                    foreach (var item in entiDoc)
                    {
                        item.IdTicket = entity.IdTicket;
                        datDoc.InsertOne(item);
                        Result = datDoc.Result;
                        if (Result.HasError)
                        {
                            return false;
                        }
                    }

                    //insert and delete attachment
                    datAttach.DeleteByTicket(entity.IdTicket);
                    Result = datAttach.Result;
                    if (Result.HasError) return false;

                    foreach (var item in listAtt)
                    {
                        item.IdTicket = entity.IdTicket;
                        // As in the insert overload, every attachment's CreatedAt is reset to the
                        // current time.
                        item.CreatedAt = DateTime.Now;
                        datAttach.InsertOne(item);
                        Result = datAttach.Result;
                        if (Result.HasError) return false;
                    }

                    // Status Modificado marks an edit in the history.
                    entiTra.IdStatus = (int)Enum.Status.Modificado;
                    entiTra.CreatedAt = DateTime.Now;
                    entiTra.IdTicket = entity.IdTicket;
                    entiTra.IdUser = entity.IdUser;
                    entiTra.Message = "Se modifica ticket";
                    datTra.InsertOne(entiTra);
                    Result = datTra.Result;
                    if (Result.HasError)
                    {
                        return false;
                    }

                    // After the Modificado row, the second row records the ticket's own IdStatus
                    // from entity, together with the caller's text.
                    entiTra.IdStatus = entity.IdStatus;
                    entiTra.CreatedAt = DateTime.Now;
                    entiTra.IdTicket = entity.IdTicket;
                    entiTra.IdUser = entity.IdUser;
                    entiTra.Message = text;
                    datTra.InsertOne(entiTra);
                    Result = datTra.Result;
                    if (Result.HasError)
                    {
                        return false;
                    }

                    // Commit is marked only after both tracking rows succeed; any earlier return
                    // leaves the scope uncommitted.
                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Sets a ticket's status and logs the change as a tracking row. idStatus must be an
        /// integer string: int.Parse throws on anything else, and that exception is caught and
        /// returns false before the ticket's status is written.
        /// </summary>
        public bool ChangesStatus(long idTicket, string idStatus, string IdUserUpdate)
        {            
            DataAccess.Tracking datTra = new DataAccess.Tracking();
            PritadorTracking entiTra = new PritadorTracking();

            try
            {
                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    var estado = "";
                    // Maps the status code to its Status name for the message; for example, "4"
                    // gives "Cambio de Estado a Cerrado". Codes that are not listed, such as "0"
                    // or "-2", leave estado empty, so the message ends right after "a ", yet the
                    // parsed code is still passed to the data layer.
                    switch (idStatus)
                    {
                        case "1":
                            estado = Enum.Status.Nuevo.ToString();
                            break;
                        case "2":
                            estado = Enum.Status.Pregunta.ToString();
                            break;
                        case "3":
                            estado = Enum.Status.Respondido.ToString();
                            break;
                        case "4":
                            estado = Enum.Status.Cerrado.ToString();
                            break;
                        case "5":
                            estado = Enum.Status.Anulado.ToString();
                            break;
                        case "6":
                            estado = Enum.Status.Finalizado.ToString();
                            break;
                        case "-1":
                            estado = Enum.Status.Eliminado.ToString();
                            break;
                        default:                            
                            break;
                    }
                    string message = "Cambio de Estado a " + estado;
                    datTicket.ChangesStatus(idTicket, int.Parse(idStatus));
                    Result = datTicket.Result;
                    if (datTicket.Result.HasError)
                    {
                        return false;
                    }

                    //Inserta tracking
                    entiTra.IdTicket = idTicket;
                    // CreatedAt is set one minute ahead of the current time, as for the question
                    // row in the insert overload.
                    entiTra.CreatedAt = DateTime.Now.AddMinutes(1);
                    // Convert.ToInt32 parses the same string that int.Parse handled above, so it
                    // yields the same value.
                    entiTra.IdStatus = Convert.ToInt32(idStatus);
                    entiTra.Message = message;
                    entiTra.IdUser = IdUserUpdate;
                    datTra.InsertOne(entiTra);
                    Result = datTra.Result;
                    if (Result.HasError)
                    {
                        return false;
                    }

                    transaction.Complete();

                }
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return false;
            }
            return true;
        }

        public DataTable SelectStatus()
        {
            try
            {
                DataTable dt = datTicket.SelectStatus();
                Result = datTicket.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }       

        /// <summary>
        /// Like SelectStatus, this is a read with no transaction scope; a null return with an error
        /// in Result signals failure.
        /// </summary>
        public DataTable SelectPriority()
        {
            try
            {
                DataTable dt = datTicket.SelectPriority();
                Result = datTicket.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        #endregion

    }
}
