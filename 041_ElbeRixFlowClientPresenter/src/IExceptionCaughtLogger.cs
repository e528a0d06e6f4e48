/*
 * Records a caught exception; CommonComposition passes one to the preferences downloader.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter
{
    public interface IExceptionCaughtLogger
    {
        void Caught(Exception exception);
    }
}
