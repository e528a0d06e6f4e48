/*
 * Runs calls against a WCF service contract through channels from one channel factory, serialising
 * all calls on a single lock. Each call opens a fresh channel if none is held and invokes the
 * compiled expression on it. It then closes the channel and clears Proxy, or aborts the channel
 * instead when anything fails. Common communication failures are rethrown as
 * DependantServiceException naming the contract. Fault events from the channel or the factory
 * abort the affected objects, and Dispose closes the factory, falling back to aborting.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    /// <summary>
    /// WCF wrapper client with implementation of resource handling logic.
    /// Created proxy is reused for optimal perfomance.
    /// </summary>
    /// <typeparam name="T">Type of WCF service</typeparam>
    public class WcfClient<T> : IWcfClient<T>
    {
        private readonly IWcfChannelFactoryWrapper<T> channelFactoryWrapper;
        private readonly object lockUse = new object();

        private IClientChannel Proxy { get; set; }

        /// <summary>
        /// Exposes the same monitor that Call locks on, so a caller can hold it across several
        /// calls. C# locks are reentrant on one thread, so Call still runs inside it.
        /// </summary>
        public object Lock => lockUse;

        public WcfClient(IChannelFactoryBuilder channelFactoryBuilder, string configurationName)
        {
            channelFactoryWrapper = channelFactoryBuilder.Create<T>(configurationName);
            channelFactoryWrapper.ChannelFactory.Faulted += ChannelFactoryFaulted;
        }

        public WcfClient(InstanceContext instanceContext, IChannelFactoryBuilder channelFactoryBuilder, string configurationName)
        {
            channelFactoryWrapper = channelFactoryBuilder.Create<T>(instanceContext, configurationName);
            channelFactoryWrapper.ChannelFactory.Faulted += ChannelFactoryFaulted;
        }

        public WcfClient(InstanceContext instanceContext, IChannelFactoryBuilder channelFactoryBuilder, Binding binding, string address)
        {
            channelFactoryWrapper = channelFactoryBuilder.Create<T>(instanceContext, binding, address);
            channelFactoryWrapper.ChannelFactory.Faulted += ChannelFactoryFaulted;
        }

        public WcfClient(IChannelFactoryBuilder channelFactoryBuilder, Binding binding, string address)
        {
            channelFactoryWrapper = channelFactoryBuilder.Create<T>(binding, address);
            channelFactoryWrapper.ChannelFactory.Faulted += ChannelFactoryFaulted;
        }

        /// <summary>
        /// Runs when the factory raises Faulted, and after aborting it throws out of the event
        /// handler. A DuplexChannelFactory is also a ChannelFactory, so every factory this class
        /// creates gets the general exception; any other sender yields NotSupportedException.
        /// </summary>
        private void ChannelFactoryFaulted(object sender, EventArgs e)
        {
            // Order is important here
            AbortProxy();
            AbortChannelFactory();

            if (sender is DuplexChannelFactory<T> || sender is ChannelFactory<T>)
            {
                throw new Exception(typeof(T).FullName + @", ChannelFactory faulted.");
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Clears the held channel when it faults, so the next Call builds a new one.
        /// </summary>
        private void ChannelFaulted(object sender, EventArgs e)
        {
            AbortProxy();
        }

        private void AbortChannelFactory()
        {
            try
            {
                channelFactoryWrapper.ChannelFactory.Abort();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Exceptions from Abort are swallowed, and the finally block makes Proxy null afterwards
        /// in every case.
        /// </summary>
        private void AbortProxy()
        {
            try
            {
                Proxy?.Abort();
            }
            catch
            {
            }
            finally
            {
                Proxy = null;
            }
        }

        public void Call(Expression<Action<T>> codeBlock)
        {
            // The expression is compiled on every call, and only its delegate is used.
            var call = codeBlock.Compile();
            Call(call);
        }

        public TResult Call<TResult>(Expression<Func<T, TResult>> codeblock) where TResult : class
        {
            var call = codeblock.Compile();
            return Call(call);
        }

        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "Only suppressing")]
        private void Call(Action<T> codeBlock)
        {
            lock (lockUse)
            {
                var isSuccess = false;
                try
                {
                    // Proxy is normally null on entry because each call closes or aborts it.
                    // CreateChannel also assigns Proxy and subscribes ChannelFaulted.
                    if (Proxy == null)
                    {
                        Proxy = CreateChannel();
                        Proxy.Open();
                    }

                    codeBlock((T)Proxy);

                    // Unsubscribing before Close keeps the fault handler from firing for this
                    // channel after it is released.
                    Proxy.Faulted -= ChannelFaulted;
                    Proxy.Close();
                    Proxy = null;

                    isSuccess = true;
                }
                catch (FaultException exception)
                {
                    // FaultException, including a typed FaultException<T>, is a reply from the
                    // service and is rethrown unchanged. The catches below wrap transport failures
                    // with the contract name, and any other exception propagates as it is.
                    Console.WriteLine(exception.Message);
                    throw;
                }
                catch (ProtocolException exception)
                {
                    throw new DependantServiceException(typeof(T).FullName, @"Service could not parse the request.", exception);
                }
                catch (EndpointNotFoundException exception)
                {
                    throw new DependantServiceException(typeof(T).FullName, @"Service could not be contacted.", exception);
                }
                catch (ServerTooBusyException exception)
                {
                    throw new DependantServiceException(typeof(T).FullName, @"Service was too busy.", exception);
                }
                catch (TimeoutException exception)
                {
                    throw new DependantServiceException(typeof(T).FullName, @"Service did not respond in the allotted time.", exception);
                }
                catch (ActionNotSupportedException exception)
                {
                    throw new DependantServiceException(typeof(T).FullName, @"Service contract mismatch. Clear cache to recreate Connector.", exception);
                }
                finally
                {
                    // Any exception, including one thrown by Open or Close, leaves isSuccess
                    // false, so the channel is aborted instead of kept.
                    if (!isSuccess)
                    {
                        Proxy?.Abort();
                        Proxy = null;
                    }
                }
            }
        }

        /// <summary>
        /// The result travels through a closure because the shared path takes an Action. If the
        /// delegate throws, the exception propagates and no result is returned.
        /// </summary>
        private TResult Call<TResult>(Func<T, TResult> codeBlock)
        {
            TResult result = default;

            Call((Action<T>)(s =>
            {
                result = codeBlock(s);
            }));

            return result;
        }

        private IClientChannel CreateChannel()
        {
            Proxy = channelFactoryWrapper.CreateChannel();
            Proxy.Faulted += ChannelFaulted;

            return Proxy;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            try
            {
                // Closing the factory also closes the channels it created; if that fails, both the
                // channel and the factory are aborted.
                channelFactoryWrapper.ChannelFactory.Close();
            }
            catch (Exception)
            {
                // Hvis vi ikke kan lukke, er vi nød til at aborte. I ikke mindst test systemet vil det
                // være nødvendigt. Ellers kan vi ende ud med at hænge... dvs. at have socket forbindelsen
                // åben i stand by mode.
                AbortProxy();
                AbortChannelFactory();
            }
        }
    }
}
