/*
 * Describes a failure as the name of the function that raised it, a message and a numeric code.
 * The text constructor stores caller text and marks the code as ML_OTHER_ERROR. The number
 * constructor stores the code and takes its message from GetErrorMessage. The properties have only
 * getters, so the three values cannot be changed through them after construction.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PelneTec
{
	[LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
	public partial class Error
	{

		/// <summary>
		/// Codes 1603 to 1607 have no constant here, and 1690 stands apart as the general code.
		/// </summary>
		public const int ML_FILE_NAME_NOT_FOUND					= 1601;
		public const int ML_SECURITY_SYMBOL_NOT_FOUND			= 1602;
		public const int ML_NO_DIRECTORY_OPENED					= 1608;
		public const int ML_INVALID_METASTOCK_DIRECTORY			= 1609;
		public const int ML_INVALID_SECURITY_NAME				= 1610;
		public const int ML_INVALID_SYMBOL						= 1611;
		public const int ML_FAILED_TO_SPLIT_PRICE_RECORDS		= 1612;
		public const int ML_NO_INTERVAL_SPECIFIED				= 1613;
		public const int ML_OTHER_ERROR							= 1690;

		
		private string			functionName;
		private string			message;
		private int				errorNr;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]public Error(string function, string message)
		{
			LicenseManager.Validate(typeof(Error));
			InitializeInstance(this);

			// Constructor.
			functionName = function;
			this.message = message;
			// A free-text error always carries ML_OTHER_ERROR, and GetErrorMessage maps that code
			// to an empty string, so the caller's text is the only message this error has.
			errorNr = ML_OTHER_ERROR;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]public Error(string function, int errorNr)
		{
			LicenseManager.Validate(typeof(Error));
			InitializeInstance(this);

			// Constructor.
			functionName = function;
			this.errorNr = errorNr;
			// For example, new Error("Open", 1608) gets the message "No directory opened.", while
			// a code with no case, such as 9999, leaves the message empty.
			this.message = GetErrorMessage(errorNr);
		}

		public string Function		{ [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return functionName; } }
		public string Message		{ [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return message; } }
		public int ErrorNr			{ [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return errorNr; } }

		/// <summary>
		/// Reads only its argument and no instance state, returning the fixed text for each listed
		/// code.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]public string GetErrorMessage(int errorNr)
		{
			switch (errorNr)
			{
				case ML_FILE_NAME_NOT_FOUND:				
					return "The file name has not been found.";
				case ML_SECURITY_SYMBOL_NOT_FOUND:				
					return "The security symbol has not been found in the file.";
				case ML_NO_DIRECTORY_OPENED:				
					return "No directory opened.";
				case ML_INVALID_METASTOCK_DIRECTORY:				
					return "The MetaStock directory is not a valid directory!";
				case ML_INVALID_SECURITY_NAME:				
					return "The security name is not valid!";
				case ML_INVALID_SYMBOL:				
					return "Not a valid symbol!";
				case ML_FAILED_TO_SPLIT_PRICE_RECORDS:				
					// The doubled backslash in the literal yields a backslash followed by t in the
					// text, not a tab character.
					return "Failed to split price records into \\t and NewLine separated lines!";
				case ML_NO_INTERVAL_SPECIFIED:				
					return "No interval has been specified!";
				default:
					// Any code without a case gets an empty string, including ML_OTHER_ERROR, and
					// no exception is thrown.
					return "";
			}
		}
    }
}
