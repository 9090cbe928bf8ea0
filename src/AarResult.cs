using System;

namespace Snap2Face
{
    /// <summary>
    /// The outcome of a service call, handed to the request's delegate.
    /// </summary>
    public class AarResult
    {
        public AarResultCode code;
        public Exception exception;

        public AarResult(AarResultCode inCode, Exception e)
        {
            code = inCode;
            exception = e;
        }
    }
}
