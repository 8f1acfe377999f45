/*
 * An operation runs through Execute and reports to a listener, passing itself with either a result
 * string or an error string.
 */
using System;
using fxcore2;

namespace BranoVex.Operations
{
    public interface IOperation : IDisposable
    {
        void Execute(IOperationResultListener resultListener);
    }

    public interface IOperationResultListener
    {
        void OnSuccess(IDisposable operation, string operationResult);
        void OnFail(IDisposable operation, string error);
    }
}
