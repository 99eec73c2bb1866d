/*
 * Business layer for document-ticket rows over DataAccess.DocumentTicket. It reads all rows, one
 * row by id or the rows of a ticket, deletes by id, and inserts or updates a
 * PritadorDocumentTicket. Every method forwards to the data object and copies its Result into the
 * inherited Result, which callers must check because a null or false return can also come from an
 * error. Insert and update run inside a TransactionScope built from the inherited
 * TransactionScopeOption and call Complete only when Result has no error. Reads and the delete run
 * without a scope.
 */
using System;
using System.Data;
using MIROLIX.SGR.DataAccess;
using MIROLIX.SGR.Entities;
using System.Transactions;
using MIROLIX.Core.Business;
using MIROLIX.Flux.Result;

namespace MIROLIX.SGR.Business
{
    public class DocumentTicket : CommonBusiness
    {
        #region Members

        protected string className;

        /// <summary>
        /// Each call's outcome is read from this object's Result right after the call, before
        /// another call on the same object can overwrite it.
        /// </summary>
        private DataAccess.DocumentTicket datDocumentTicket = new DataAccess.DocumentTicket();

        public DocumentTicket(bool transactionScopeEnabled = false)
            : base(transactionScopeEnabled)
        {
            className = string.Format("{0}.{1}", this.GetType().Namespace, this.GetType().Name);
            datDocumentTicket = new DataAccess.DocumentTicket();
        }

        #endregion

        #region Methods

        public DataTable SelectAll()
        {
            try
            {
                DataTable dt = datDocumentTicket.SelectAll();
                Result = datDocumentTicket.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        public DataTable SelectOne(long idDocumentTicket)
        {
            try
            {
                DataTable dt = datDocumentTicket.SelectOne(idDocumentTicket);
                Result = datDocumentTicket.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        public DataTable SelectByTicket(long idTicket)
        {
            try
            {
                // Reads by ticket id; Ticket's update overload replaces these rows through its own
                // DataAccess.DocumentTicket instance, not through this class.
                DataTable dt = datDocumentTicket.SelectByTicket(idTicket);
                Result = datDocumentTicket.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        public bool DeleteOne(long idDocumentTicket)
        {
            try
            {                
                bool ret = datDocumentTicket.DeleteOne(idDocumentTicket);
                Result = datDocumentTicket.Result;
                return ret;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return false;
            }
        }

        public bool InsertOne(PritadorDocumentTicket entity)
        {
            bool ret = false;
            try
            {
                // The scope option comes from the inherited TransactionScopeOption, so whether
                // this joins, creates or suppresses a transaction is decided by the base class.
                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    ret = datDocumentTicket.InsertOne(entity);
                    Result = datDocumentTicket.Result;
                    // Returning here leaves the using block without Complete, so the scope is
                    // disposed without committing anything enlisted in it.
                    if (Result.HasError)
                    {
                        return false;
                    }

                    // Complete marks the scope to commit when the using block disposes it; ret
                    // then holds the data layer's flag.
                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                // Exceptions land here, including any thrown while the scope is disposed; Result
                // is rebuilt from className and the exception.
                Result = new FluxResult(className, ex);
                return false;
            }
            return ret;
        }

        public bool UpdateOne(PritadorDocumentTicket entity)
        {
            bool ret = false;
            try
            {
                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    ret = datDocumentTicket.UpdateOne(entity);
                    Result = datDocumentTicket.Result;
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

        #endregion

    }
}
