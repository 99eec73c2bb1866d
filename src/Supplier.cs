/*
 * Business layer for suppliers over DataAccess.Supplier. It offers lookups by user or by id, two
 * FindSelect2 searches, two filtered paginated reads, and a status change that goes through
 * MIROLIX.SCD.DataAccess.Container. Each method copies the data object's Result into the inherited
 * Result, which callers read after the call. Only the paginated methods and ChangesStatus catch
 * exceptions and turn them into a FluxResult; the plain lookups let exceptions reach the caller.
 * ChangesStatus is the only method that opens a TransactionScope.
 */
using System;
using System.Data;
using MIROLIX.Core.Business;
using MIROLIX.Flux.Result;

namespace MIROLIX.SGR.Business
{
    public class Supplier : CommonBusiness
    {
        protected string className;

        private DataAccess.Supplier datSupplier;

        /// <summary>
        /// A call with no arguments binds to this constructor rather than to the one whose
        /// parameter is optional, so the base is built through its parameterless constructor.
        /// </summary>
        public Supplier()
        {
            className = string.Format("{0}.{1}", this.GetType().Namespace, this.GetType().Name);
            datSupplier = new DataAccess.Supplier();
        }

        public Supplier(bool transactionScopeEnabled = false)
            : base(transactionScopeEnabled)
        {
            className = string.Format("{0}.{1}", this.GetType().Namespace, this.GetType().Name);
            datSupplier = new DataAccess.Supplier();
        }

        /// <summary>
        /// There is no try/catch here: if the data layer throws, the exception reaches the caller
        /// and Result keeps whatever it held before.
        /// </summary>
        public DataTable FindByIdUser(string idUser)
        {
            var datTable = datSupplier.FindByIdUser(idUser);
            Result = datSupplier.Result;
            return datTable;
        }

        public DataTable FindSelect2(string term)
        {
            var datTable = datSupplier.FindSelect2(term);
            Result = datSupplier.Result;
            return datTable;
        }

        /// <summary>
        /// Overload that also passes idUser to the data layer; both overloads forward their
        /// arguments unchanged.
        /// </summary>
        public DataTable FindSelect2(string term, string idUser)
        {
            var datTable = datSupplier.FindSelect2(term, idUser);
            Result = datSupplier.Result;
            return datTable;
        }

        public DataTable SelectOne(string id)
        {
            var datTable = datSupplier.SelectOne(id);
            Result = datSupplier.Result;
            return datTable;
        }

        public DataTable SelectbyIdUser(string idUser)
        {
            var datTable = datSupplier.SelectbyIdUser(idUser);
            Result = datSupplier.Result;
            return datTable;
        }


        public DataTable FindPaginated(int draw, int Start, int length, string orderdir, string orderColumn,
            string search, string idSupplier, string idCompanySize, string idNacionality, string idPersonality, string idCompany, int idStatus)
        {
            try
            {
                // All twelve arguments are forwarded unchanged and in the same order; paging and
                // filtering happen in the data layer, so Start and length are not checked here.
                DataTable dt = datSupplier.FindPaginated(draw, Start, length, orderdir, orderColumn, search, idSupplier, idCompanySize, idNacionality, idPersonality, idCompany, idStatus);
                Result = datSupplier.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        public DataTable FindIdPaginated( string idSupplier, string idCompanySize, string idNacionality, string idPersonality,
            string idCompany, int idStatus)
        {
            try
            {
                // Takes the same filters as FindPaginated, without the paging, ordering and search
                // arguments.
                DataTable dt = datSupplier.FindIdPaginated( idSupplier, idCompanySize, idNacionality, idPersonality, idCompany, idStatus);
                Result = datSupplier.Result;
                return dt;
            }
            catch (Exception ex)
            {
                Result = new FluxResult(className, ex);
                return null;
            }
        }

        #region Methods

        /// <summary>
        /// Change Status the fields specified
        /// </summary>
        /// <param name="ContainerCodeName"></param>
        /// <param name="FieldName"></param>
        /// <param name="ToValue"></param>
        /// <param name="IdEntity"></param>
        /// <returns></returns>
        public bool ChangesStatus(string ContainerCodeName, string FieldName, string ToValue, string IdEntity, 
            string IdUserUpdate, string Comments, int idDestinations)
        {
            try
            {
                using (var transaction = new System.Transactions.TransactionScope(TransactionScopeOption))
                {
                    // A new Container data object is created for each call, and all seven
                    // arguments go to ChangeStatusFields unchanged.
                    MIROLIX.SCD.DataAccess.Container daoContainer = new MIROLIX.SCD.DataAccess.Container();
                    daoContainer.ChangeStatusFields(ContainerCodeName, FieldName, ToValue, IdEntity, IdUserUpdate, Comments, idDestinations);
                    Result = daoContainer.Result;

                    // On error the method leaves before Complete, so the scope is disposed without
                    // committing.
                    if (Result.HasError)
                    {
                        return false;
                    }

                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the data call or from disposing the scope are reported through
                // Result, and the method returns false.
                Result = new FluxResult(className, ex);
                return false;
            }
            // The return value comes only from Result.
            return true;
        }

        #endregion
    }
}
