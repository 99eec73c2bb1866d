// Stand-in for the Flux library's result class: only the members this project calls.
using System;

namespace MIROLIX.Flux.Result
{
    public class FluxResult
    {
        /// <summary>
        /// A result without error.
        /// </summary>
        public FluxResult()
        {
        }

        public FluxResult(string source, Exception exception)
        {
            HasError = true;
            Message = string.Format("{0}: {1}", source, exception.Message);
        }

        public bool HasError { get; }

        public string Message { get; }
    }
}
