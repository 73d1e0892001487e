/*
 * Why a BaseResponse failed; each response starts at ErrorNone.
 */
namespace Services.Response
{
    public enum ServiceError
    {
        ErrorNone,
        ErrorNetwork,
        ErrorStatusCode,
        ErrorParsing,
        ErrorValidation,
        ErrorMockup
    }
}
