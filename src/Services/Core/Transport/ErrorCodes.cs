/*
 * Named error codes that the services and managers hand to ErrorHandler.MakeErrorResult; each
 * value is a key of ErrorHandler.ErrorList, so the result carries that entry's message.
 */
namespace SeldaLor.Services.Core.Transport
{
    internal static class RequestErrorCode
    {
        public const int ParseJsonError = 0x00001009;
    }

    internal static class ErrorCode
    {
        public const int SetupMethodRequired = 100;
        public const int FunctionDisabled = 900;
    }

    internal static class ErrorMessage
    {
        public const int E_SETUP_UTC_NOT_SYNCHRONIZED = 100;
        public const int E_ADUNIT = 0x00002000;
    }

    internal enum MErrorCode
    {
        Success = 0,
        OtherProblem = 0x00FFFFFF,
        TargetNotFound = 0x00FFFFFF,
    }
}
