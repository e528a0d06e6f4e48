/*
 * Reports an exception for a view model, with an optional message and up to three button texts,
 * and yields a nullable bool.
 */
using System;
using System.Threading.Tasks;
using Cirrious.MvvmCross.ViewModels;

namespace ElbeRix.Flow.Client.Core.Services.Interfaces
{
    public interface IErrorService
    {
        Task<bool?> ReportError(IMvxViewModel vm, Exception exception, string message = null, string positive = null, string neutral = null, string negative = null);
    }
}
