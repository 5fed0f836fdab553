/*
 * Defines the connection type that callers choose and the internal error codes that the wrappers
 * return. aaDBConnectionType sits outside the namespace, so it is visible without importing
 * aaDBClient. The later ErrorCode names are aliases that share the numeric value of an earlier
 * code.
 */
using System.Data.OleDb;

public enum aaDBConnectionType
{
	/// <summary>
	/// SecurityInfo.Parse checks for Sql when turning a domain-qualified user ID into integrated
	/// security.
	/// </summary>
	Sql = 0,
	OleDb,
	Oracle
}

namespace aaDBClient
{
	internal enum ErrorCode
	{
		UnknownFailure			= -1,
		Success					= 0,
		
		// Miscellaneous
		SoftwareError					= 100,                 
		DCMObjectInvalid				= 1015,
        ObjectIsDisposed                = 1016,


		StatementNotReady               = 1000,                 
		StatementFailed                 = 1001,                 
		DatasetIsNull                   = 1002,               
		DatasetIsEmpty					= 1003,
		InvalidConnection				= 1004,
		InvalidRowNum					= 1005,
		InvalidColValue					= 1006,
		InvalidTableNum					= 1007,
		MissingParameter				= 1008,
		NamedParametersNotSupported		= 1009,
		ParameterNameIsRequired			= 1010,
		InvalidRequestOperationInProgress	= 1011,
		SaveChangesNotSupportedForStoredProcedure= 1012,
		InvalidRequestNotSupportedInCurrentState= 1013,
		InvalidRequestPartOfTransaction		= 1014,

		// The names the transaction and command wrappers return, for the same codes
		aaFailure						= UnknownFailure,
		aadbNoError						= Success,
		/// <summary>
		/// Because it is an alias, aadbNotValid and DCMObjectInvalid compare equal, both with the
		/// value 1015.
		/// </summary>
		aadbNotValid					= DCMObjectInvalid,
		aadbObjectDisposed				= ObjectIsDisposed,
		aadbAlreadyActive				= InvalidRequestOperationInProgress,
		aadbNotActive					= InvalidRequestNotSupportedInCurrentState,
	}
}
