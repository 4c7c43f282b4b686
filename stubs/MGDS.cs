// A plain stand-in for MicroGDS's .NET API (Dravarel.MGDS) for running under Mono.
// This file: the error types shared by the library side (MGDS.Library.cs) and the drawing side
// (MGDS.Drawing.cs).
using System;

namespace Dravarel.MGDS
{
    public enum AppErrorType
    {
        C
    }

    public enum AppError
    {
        // The user pressed Escape instead of picking a point.
        NO_FIGURE_READ
    }

    public class ApiException : Exception
    {
        private readonly bool hasError;
        private readonly AppErrorType errorType;
        private readonly AppError error;

        public ApiException(string message)
            : base(message)
        {
            hasError = false;
        }

        public ApiException(AppErrorType type, AppError error, string message)
            : base(message)
        {
            hasError = true;
            errorType = type;
            this.error = error;
        }

        // True only for the error type and code this exception was thrown with.
        public bool ErrorOccurred(AppErrorType type, AppError error)
        {
            return hasError && errorType == type && this.error == error;
        }
    }
}
