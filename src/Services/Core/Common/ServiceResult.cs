/*
 * Outcome of a service call, where an ErrorCode of 0 means success, plus a shared success value.
 */
namespace SeldaLor.Services.Core.Common {
	using Windows.Foundation.Collections;
	using Windows.Foundation;
	using Windows.UI.Xaml.Interop;
	using Windows.UI.Xaml.Data;
	public sealed partial class ServiceResult : global::SeldaLor.Services.Core.Common.IAsyncProcessResultClass {
		// Class for storing information about the status of a user process.

		// Private fields
		private static ServiceResult _successResult;


		// Instance properties: the error code (0 is success), its message, the exception behind it
		// and the parsed reply that a service hands back.
		public int ErrorCode { get; set; }

		public string ErrorMessage { get; set; }

		public global::System.Exception InnerException { get; set; }

		public object Tag { get; set; }

		// Instance methods defined on the Default interface
		public bool ReturnValue {
			get {
				return ErrorCode == 0;
			}
		} 
		

		// Property accessors defined on the IAsyncProcessResultStatic static interface
		public static ServiceResult SuccessResult {
			get {
				// Built on the first read and cached in the static field, so later reads return
				// that same instance with ErrorCode 0 and an empty message.
				return (_successResult != null) ? _successResult : (_successResult = 
					new ServiceResult {
						ErrorCode = 0,
	
						ErrorMessage = string.Empty,
	
						InnerException = null,

					}
				);
			}
		} 

	}
}
