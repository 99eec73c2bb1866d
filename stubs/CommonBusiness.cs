// Stand-in for the Core library's base of business classes: only the members this project calls.
using System.Transactions;
using MIROLIX.Flux.Result;

namespace MIROLIX.Core.Business
{
    public class CommonBusiness
    {
        public CommonBusiness()
            : this(false)
        {
        }

        /// <summary>
        /// With the flag set, the object's scopes join a scope the caller opened; without it, its
        /// writes stand apart and commit on their own.
        /// </summary>
        public CommonBusiness(bool transactionScopeEnabled)
        {
            TransactionScopeOption = transactionScopeEnabled ? TransactionScopeOption.Required : TransactionScopeOption.RequiresNew;
        }

        public FluxResult Result { get; set; } = new FluxResult();

        public TransactionScopeOption TransactionScopeOption { get; }
    }
}
