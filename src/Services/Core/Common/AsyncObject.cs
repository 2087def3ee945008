/*
 * Base for API objects, holding a Host name and a ProcessState that is set from a completed
 * result.
 */
namespace SeldaLor.Services.Core.Common
{
    internal abstract class AsyncObject
    {
        protected AsyncObject()
        {
        }

        public AsyncProcessState ProcessState { get; set; }

        public string Host { get; set; }

        internal void OnProcessCompleted(AsyncEventArgs args)
        {
            // Success exactly when the result's ErrorCode is 0.
            ProcessState = args.Result.ReturnValue
                               ? AsyncProcessState.Success
                               : AsyncProcessState.Failed;
        }
    }
}
