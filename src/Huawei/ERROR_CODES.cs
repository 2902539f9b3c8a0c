namespace Huawei
{
    // Note: Do not rename the codes since it will break people's code.
    public enum ErrorCode
    {
        /// The call succeeded.
        Success = 0,

        /// <summary>
        /// Values mirror the phone-maker service kit codes and must match exactly; gaps like 12 are
        /// intentional.
        /// </summary>
        ServiceMissing = 1,

        ServiceVersionUpdateRequired = 2,

        ServiceDisabled = 3,

        /// The sign-in failed because no account was available.
        SignInRequired = 4,

        InvalidAccount = 5,

        BindFailResolutionRequired = 6,

        NetworkError = 7,

        /// Signing in failed with an error that could not be categorized.
        InternalError = 8,

        ServiceInvalid = 9,

        DeveloperError = 10,

        LicenseCheckFailed = 11,

        /// The connection was canceled before it could be completed.
        Canceled = 13,

        Timeout = 14,

        ServiceMissingPermission = 19,

        ServiceUnsupported = 21,

        /// <summary>
        /// Codes from 1000 up are client-side connection results, not service responses.
        /// </summary>
        ApiUnavailable = 1000,

        IntentResultNotOk = 1001,

        ConnectionRequired = 1002,

        NoResult = 1004,

        /// <summary>
        /// 30000 range are payment results; Cancel means the user backed out, not a failure to
        /// retry.
        /// </summary>
        PayStateCancel = 30000,

        PayStateParamError = 30001,

        PayStateTimeout = 30002,

        PayStateNetError = 30005,

        PayOtherError = 30006,

        PayStateNoSupport = 30011,

        /// <summary>
        /// Handling and Untreated mean the order state is still open and should be queried again.
        /// </summary>
        OrderStatusHandling = 30012,

        OrderStatusUntreated = 30013,

        PayStateError = 30099,

        PayGameAccountError = 30101,

        PayGameRealNameError = 30102,

        /// <summary>
        /// 40000 range report product catalogue problems for the requested product IDs.
        /// </summary>
        ProductNotExist = 40001,

        ProductAuthenticationFailed = 40002,

        ProductServerInternalException = 40003,

        ProductSomeNotExist = 40004,
    }

    /// <summary>
    /// Sign-in results use their own 2000 range, separate from ErrorCode.
    /// </summary>
    public enum SignInStatusCode
    {
        Success = 0,

        /// The user is not signed in. Call HuaweiIdAuthManager#SignIn to sign in.
        Unlogin = 2001,

        Auth = 2002,

        CheckPassword = 2004,

        /// A network error occurred. Call HuaweiIdAuthManager#SignOut() to sign out. Call HuaweiIdAuthManager#SignIn() to attempt the sign-in process again.
        NetworkError = 2005,
    }

    /// <summary>
    /// Generic call status; 404 and 500 reuse HTTP meanings.
    /// </summary>
    public enum StatusCode
    {
        Success = 0,
        Failure = 1,
        MessageNotFound = 404,
        CoreException = 500,
    }
}
