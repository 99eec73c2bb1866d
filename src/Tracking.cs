/*
 * Business layer for tracking rows over DataAccess.Tracking. It reads all rows, one row by id or
 * the rows of a ticket, deletes by id, and inserts or updates a PritadorTracking. Each method
 * forwards to the data object and copies its Result into the inherited Result. Insert and update
 * run inside a TransactionScope from the inherited TransactionScopeOption and call Complete only
 * when Result has no error. Ticket writes its own tracking rows through a separate
 * DataAccess.Tracking rather than through this class.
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
    public class Tracking : CommonBusiness
    {
        #region Members

        protected string className;

        private DataAccess.Tracking datTracking = new DataAccess.Tracking();

        public Tracking(bool transactionScopeEnabled = false)
            : base(transactionScopeEnabled)
        {
            // className names the runtime type, for example MIROLIX.SGR.Business.Tracking, and
            // tags every FluxResult built from a caught exception.
            className = string.Format("{0}.{1}", this.GetType().Namespace, this.GetType().Name);
            datTracking = new DataAccess.Tracking();
        }

        #endregion

        #region Methods

        public DataTable SelectAll()
        {
            try
            {
                DataTable dt = datTracking.SelectAll();
                Result = datTracking.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        public DataTable SelectOne(long idTracking)
        {
            try
            {
                DataTable dt = datTracking.SelectOne(idTracking);
                Result = datTracking.Result;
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
                // Reads the rows for one ticket id; null is returned only when an exception was
                // caught, so an empty table is a normal result.
                DataTable dt = datTracking.SelectByTicket(idTicket);
                Result = datTracking.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        public bool DeleteOne(long idTracking)
        {
            try
            {                
                // No transaction scope wraps the delete; the data layer's flag and Result pass
                // straight through.
                bool ret = datTracking.DeleteOne(idTracking);
                Result = datTracking.Result;
                return ret;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return false;
            }
        }

        public bool InsertOne(PritadorTracking entity)
        {
            bool ret = false;
            try
            {
                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    // ret keeps the data layer's flag and is returned only once the scope has
                    // completed.
                    ret = datTracking.InsertOne(entity);
                    Result = datTracking.Result;
                    // Leaving before Complete means the scope is disposed without being committed.
                    if (Result.HasError)
                    {
                        return false;
                    }

                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                // Exceptions end here as false with Result rebuilt, including any exception thrown
                // when the scope is disposed.
                Result = new FluxResult(className, ex);
                return false;
            }
            // Returns the data layer's flag, as UpdateOne does.
            return ret;
        }

        public bool UpdateOne(PritadorTracking entity)
        {
            bool ret = false;
            try
            {
                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    // Follows the same pattern as InsertOne, using the data layer's UpdateOne.
                    ret = datTracking.UpdateOne(entity);
                    Result = datTracking.Result;
                    if (Result.HasError)
                    {
                        return false;
                    }

                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                // A caught exception replaces Result, so the data layer's earlier Result is no
                // longer visible to the caller.
                Result = new FluxResult(className, ex);
                return false;
            }
            // Returns the data layer's flag, so false with no error means no row was updated.
            return ret;
        }

        #endregion

    }
}
