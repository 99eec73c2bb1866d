/*
 * Business wrapper over DataAccess.Attachment that reads attachments by id or by ticket and
 * deletes one by id. Each method calls the data object and then copies its Result into the
 * inherited Result, so callers check Result after each call. When an exception is caught, Result
 * is rebuilt from it and the method returns null or false.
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
    public class Attachment : CommonBusiness
    {
        #region Members

        protected string className;

        private DataAccess.Attachment datAttachment = new DataAccess.Attachment();

        public Attachment(bool transactionScopeEnabled = false)
            : base(transactionScopeEnabled)
        {
            // className holds the namespace-qualified runtime type name, for example
            // MIROLIX.SGR.Business.Attachment, and is passed to FluxResult whenever an exception
            // is caught.
            className = string.Format("{0}.{1}", this.GetType().Namespace, this.GetType().Name);
            datAttachment = new DataAccess.Attachment();
        }

        #endregion

        #region Methods

        public DataTable SelectOne(long idAttachment)
        {
            try
            {
                DataTable dt = datAttachment.SelectOne(idAttachment);
                Result = datAttachment.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        public DataTable SelectByIdTicket(long idTicket)
        {
            try
            {
                DataTable dt = datAttachment.SelectByIdTicket(idTicket);
                Result = datAttachment.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        public bool DeleteOne(long idAttachment)
        {
            try
            {                
                // The data layer's flag is returned as is, and no TransactionScope is opened here,
                // unlike the insert and update methods of the other business classes.
                bool ret = datAttachment.DeleteOne(idAttachment);
                Result = datAttachment.Result;
                return ret;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return false;
            }
        }

        #endregion

    }
}
