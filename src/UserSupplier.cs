/*
 * Business layer linking users to suppliers over DataAccess.UserSupplier. It reads all links, one
 * link, or the links of one user or one supplier, and it inserts or deletes links. Reads have no
 * try/catch, so data-layer exceptions reach the caller. Writes run inside a TransactionScope from
 * the inherited TransactionScopeOption and turn exceptions into a FluxResult. They commit only
 * when the data object's Result, copied into the inherited Result, shows no error.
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
    public class UserSupplier : CommonBusiness
    {
        protected string className;

        private DataAccess.UserSupplier datUserSupplier;

        /// <summary>
        /// A call with no arguments binds to this constructor, so the base is built through its
        /// parameterless constructor.
        /// </summary>
        public UserSupplier()
        {
            className = string.Format("{0}.{1}", this.GetType().Namespace, this.GetType().Name);
            datUserSupplier = new DataAccess.UserSupplier();
        }

        public UserSupplier(bool transactionScopeEnabled = false)
            : base(transactionScopeEnabled)
        {
            className = string.Format("{0}.{1}", this.GetType().Namespace, this.GetType().Name);
            datUserSupplier = new DataAccess.UserSupplier();
        }

        public DataTable SelectAll()
        {
            var dt = datUserSupplier.SelectAll();
            Result = datUserSupplier.Result;
            return dt;
        }

        public DataTable SelectOne(string idUser, string idSupplier)
        {
            var dt = datUserSupplier.SelectOne(idUser, idSupplier);
            Result = datUserSupplier.Result;
            return dt;
        }

        public DataTable SelectByUser(string idUser)
        {
            var dt = datUserSupplier.SelectByUser(idUser);
            Result = datUserSupplier.Result;
            return dt;
        }

        public DataTable SelectBySupplier(string idSupplier)
        {
            var dt = datUserSupplier.SelectBySupplier(idSupplier);
            Result = datUserSupplier.Result;
            return dt;
        }

        /// <summary>
        /// Inserts one link for each comma-separated supplier id in idSupplier, all for the same
        /// idUser, inside one scope.
        /// </summary>
        public bool InsertMulti(string idUser, string idSupplier)
        {
            try
            {
                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    // Empty pieces are skipped, but the others are not trimmed. For example,
                    // "A,,B," splits into "A", "", "B", "" and inserts two links, while "A, B"
                    // inserts "A" and " B". A null idSupplier throws here, and the method returns
                    // false.
                    foreach (var suplID in idSupplier.Split(','))
                    {
                        if (suplID != string.Empty)
                        {
                            Pritador_UserSupplier entity = new Pritador_UserSupplier();
                            entity.IdSupplier = suplID;
                            entity.IdUser = idUser;


                            datUserSupplier.InsertOne(entity);
                            Result = datUserSupplier.Result;
                            // The first failed insert returns before Complete, so the scope is
                            // disposed uncommitted even if earlier pieces were inserted without
                            // error.
                            if (Result.HasError)
                                return false;

                        }
                    }

                    // An empty or all-comma idSupplier inserts nothing, yet the scope still
                    // completes and the method returns true.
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

        public Pritador_UserSupplier InsertOne(Pritador_UserSupplier enty)
        {
            var result = new Pritador_UserSupplier();
            try
            {
                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    // result starts as an empty entity but is replaced by whatever the data
                    // layer's insert returns; null is returned on any error or exception.
                    result = datUserSupplier.InsertOne(enty);
                    Result = datUserSupplier.Result;
                    if (Result.HasError)
                        return null;

                    transaction.Complete();
                }


            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
            return result;
        }



        public bool DeleteOne(string idUser, string idSupplier)
        {
            var ret = false;
            try
            {
                using (TransactionScope transaction = new TransactionScope(TransactionScopeOption))
                {
                    // The data layer's flag is returned only after Complete; an error returns
                    // false before the scope is committed.
                    ret = datUserSupplier.DeleteOne(idUser, idSupplier);
                    Result = datUserSupplier.Result;
                    if (Result.HasError)
                        return false; 

                    transaction.Complete();
                }

            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return false;
            }
            return ret;
        }
    }
}
