using System;

// ReSharper disable once CheckNamespace
namespace PdfCenter.Domain;

/// <summary>
///     Wrapper for unified behavior of Business Logic Operation Results
/// </summary>
/// <typeparam name="T"></typeparam>
public class OperationResultProxy<T>
{
    /// <summary>
    ///     Constructor that takes some Data and a Boolean to indicate a successful execution.
    /// </summary>
    /// <param name="data">Contains the result of a BL operation.</param>
    public OperationResultProxy(T data)
    {
        Success = true;
        Result  = data;
    }

    public OperationResultProxy(T data, bool success)
    {
        Success = success;
        Result  = data;
    }

    public OperationResultProxy(T data, HelperOperationResults helperOperationResults)
    {
        HelperOperationResult = helperOperationResults;
        Success               = true;
        Result                = data;
    }

    /// <summary>
    ///     Constructor for unsuccessful executions.
    /// </summary>
    public OperationResultProxy(bool success)
    {
        Success = success;
    }

    /// <summary>
    ///     Constructor that takes a boolean marking the success of an operation and an error message, should this be a fail.
    ///     The success message is optional, if the overload with a success message is used make sure to provide an error code
    ///     as well.
    /// </summary>
    /// <param name="success">Indicates the success of an operating</param>
    /// <param name="errorMessage">Contains the error message when the operationw as not successful.</param>
    /// <param name="successMessage">Contains a localized success message, if needed.</param>
    /// <param name="errorCode">Enables more specific checks for given error types.</param>
    public OperationResultProxy(bool success, string errorMessage, string successMessage = "", string errorCode = "")
    {
        Success        = success;
        ErrorMessage   = errorMessage;
        SuccessMessage = successMessage;
        ErrorCode      = errorCode;
    }

    /// <summary>
    ///     Gets ErrorCode - Business related error code indicating the reason for an unsuccessful Operation.
    /// </summary>
    public string ErrorCode { get; }

    /// <summary>
    ///     Gets ErrorMessage - Business related error message indicating the reason for an unsuccessful Operation.
    ///     The message is a translation key and needs to be opionally resolved in the UI
    /// </summary>
    public string ErrorMessage { get; }

    /// <summary>
    ///     Gets HelperOperationResult - Contains additional information, for example the action that was done for adding a
    ///     favourite.
    /// </summary>
    public HelperOperationResults? HelperOperationResult { get; }

    /// <summary>
    ///     Gets Result - The result of a BL opertaion.
    /// </summary>
    public T Result { get; }

    /// <summary>
    ///     Gets Success - Indicating the success of a BL operation.
    /// </summary>
    public bool Success { get; }

    /// <summary>
    ///     Gets SuccessMessage - Business related success message indicating the succesfull execution of an operation.
    /// </summary>
    public string SuccessMessage { get; }
}
