/*
 * Calls a WCF service contract T through a channel that lives for one call. Each Call opens a
 * channel from the wrapped factory, runs the caller's delegate on it, then closes it and clears
 * Proxy. A lock serialises calls, so two running calls never share Proxy. A channel fault aborts
 * and drops the current channel, while a fault of the factory aborts both and throws. Dispose
 * closes the factory and falls back to aborting if that fails.
 */
#region Imports



using System;

using System.Linq.Expressions;

using System.ServiceModel;

using System.ServiceModel.Channels;



using Elberix.Connector.Shared;



#endregion



namespace Elberix.Connector.WcfClient

{

    public class WcfClient<T> : IServiceClient<T>, IDisposable

    {

        private readonly IWcfChannelFactoryWrapper<T> channelFactoryWrapper;



        /// <summary>
        /// The channel for the call in progress. It is null between calls and after any abort, so
        /// the next Call creates and opens a new one.
        /// </summary>
        private IClientChannel Proxy { get; set; }



        private readonly object lockUse = new object();



        public WcfClient(

            IChannelFactoryBuilder channelFactoryBuilder,

            string configurationName)

        {

            // Each constructor builds the wrapper through the builder and subscribes to the
            // factory's Faulted event. This form asks for a non-duplex factory.
            channelFactoryWrapper = channelFactoryBuilder.Create<T>(configurationName);

            channelFactoryWrapper.ChannelFactory.Faulted += ChannelFactoryFaulted;

        }



        public WcfClient(

            InstanceContext instanceContext,

            IChannelFactoryBuilder channelFactoryBuilder,

            string configurationName)

        {

            channelFactoryWrapper = channelFactoryBuilder.Create<T>(instanceContext, configurationName);

            channelFactoryWrapper.ChannelFactory.Faulted += ChannelFactoryFaulted;

        }



        public WcfClient(

            InstanceContext instanceContext,

            IChannelFactoryBuilder channelFactoryBuilder,

            Binding binding,

            string address)

        {

            channelFactoryWrapper = channelFactoryBuilder.Create<T>(instanceContext, binding, address);

            channelFactoryWrapper.ChannelFactory.Faulted += ChannelFactoryFaulted;

        }



        public WcfClient(

            IChannelFactoryBuilder channelFactoryBuilder,

            Binding binding,

            string address)

        {

            channelFactoryWrapper = channelFactoryBuilder.Create<T>(binding, address);

            channelFactoryWrapper.ChannelFactory.Faulted += ChannelFactoryFaulted;

        }



        private void ChannelFactoryFaulted(object sender, EventArgs e)

        {

            AbortProxy();

            AbortChannelFactory();



            // ChannelFactoryBuilder produces ChannelFactory<T> or its DuplexChannelFactory<T>
            // subclass, so these raise the exception naming the contract; any other sender raises
            // NotSupportedException. Both are thrown only after the proxy and the factory have
            // been aborted.
            if (sender is DuplexChannelFactory<T> || sender is ChannelFactory<T>)

            {

                throw new Exception(typeof(T).FullName + ", ChannelFactory faulted.");

            }

            else

            {

                throw new NotSupportedException();

            }

        }



        private void ChannelFaulted(object sender, EventArgs e)

        {

            AbortProxy();

        }



        private void AbortChannelFactory()

        {

            // Exceptions from Abort are swallowed so that fault handling and Dispose can carry on.
            try

            {

                channelFactoryWrapper.ChannelFactory.Abort();

            }

            catch 

            {



            }

        }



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

                // Proxy is cleared even if Abort throws, so the next Call starts with a new
                // channel.
                Proxy = null;

            }

        }



        /// <summary>

        /// Executes the specified code block.

        /// </summary>

        /// <param name="codeBlock">The code block.</param>

        public void Call(Expression<Action<T>> codeBlock)

        {

            // The expression is compiled into a new delegate on every call, then run through the
            // private Action overload.
            var compiled = codeBlock.Compile();

            Call(compiled);

        }



        public TResult Call<TResult>(Expression<Func<T, TResult>> codeBlock) where TResult : class

        {

            var compiled = codeBlock.Compile();

            return Call(compiled);

        }



        private void Call(Action<T> codeBlock)

        {

            lock (lockUse)

            {

                var completed = false;

                try

                {

                    // Proxy is always null here. A successful call clears it, and a failed call
                    // aborts and clears it in the finally block.
                    if (Proxy == null)

                    {

                        Proxy = CreateChannel();

                        Proxy.Open();

                    }



                    codeBlock((T)Proxy);



                    // The fault handler added in CreateChannel is detached before the normal
                    // close, and Proxy is cleared so the channel is not reused.
                    Proxy.Faulted -= ChannelFaulted;

                    Proxy.Close();

                    Proxy = null;



                    // Reached only when both the delegate and Close succeed. Any earlier exception
                    // leaves completed false, so the finally block aborts the channel.
                    completed = true;

                }

                catch (FaultException fault)

                {

                    // Service faults, including typed FaultException<TDetail>, are written to the
                    // console and rethrown unchanged. The channel is still aborted in finally.
                    Console.WriteLine(fault.Message);

                    throw;

                }

                catch (ProtocolException throwable)

                {

                    // The listed communication and timeout errors are rethrown as an
                    // AggregateException whose message names the contract and whose inner
                    // exception is the original. Other exceptions pass through unwrapped.
                    throw new AggregateException("Service '" + typeof(T).FullName + "'could not parse the request.", throwable);

                }

                catch (EndpointNotFoundException throwable)

                {

                    throw new AggregateException("Service '" + typeof(T).FullName + "' could not be contacted.", throwable);

                }

                catch (ServerTooBusyException throwable)

                {

                    throw new AggregateException("Service '" + typeof(T).FullName + "' was too busy.", throwable);

                }

                catch (TimeoutException throwable)

                {

                    throw new AggregateException("Service '" + typeof(T).FullName + "'did not respond in due time.", throwable);

                }

                catch (ActionNotSupportedException throwable)

                {

                    throw new AggregateException("Service contract mismatch for '" + typeof(T).FullName + "'.", throwable);

                }

                finally

                {

                    if (!completed)

                    {

                        Proxy?.Abort();

                        Proxy = null;

                    }

                }

            }

        }



        /// <summary>

        /// Executes the specified code block.

        /// </summary>

        /// <param name="codeBlock">The code block.</param>

        private TResult Call<TResult>(Func<T, TResult> codeBlock)

        {

            var result = default(TResult);

            // The Func is adapted to the Action overload and its result is captured in the
            // closure. If the call throws, nothing is returned.
            Call((Action<T>)(s => { result = codeBlock(s); }));



            return result;

        }



        private IClientChannel CreateChannel()

        {

            Proxy = channelFactoryWrapper.CreateChannel();

            // Subscribing here means a fault of this channel during a call aborts it and clears
            // Proxy through ChannelFaulted.
            Proxy.Faulted += ChannelFaulted;

            return Proxy;

        }



        /// <summary>

        /// Realease managed and unmanaged resources

        /// </summary>

        public void Dispose()

        {

            Dispose(true);

            GC.SuppressFinalize(this);

        }



        /// <summary>

        /// Dispose(bool disposing) executes in two distinct scenarios.

        /// If disposing equals true, the method has been called directly or indirectly by a user's code.

        /// Managed and unmanaged resources can be disposed.

        /// If disposing equals false, the method has been called by the runtime from inside the finalizer and you should not reference other objects.

        /// Only unmanaged resources can be disposed.

        /// </summary>

        /// <param name="disposing"></param>

        private void Dispose(bool disposing)

        {

            // When called with false nothing is done; the public Dispose always passes true.
            if (!disposing)

            {

                return;

            }



            try

            {

                // Closing the factory is tried first. If that throws, the current channel and the
                // factory are aborted instead, and the exception is not rethrown.
                channelFactoryWrapper.ChannelFactory.Close();

            }

            catch (Exception)

            {

                AbortProxy();

                AbortChannelFactory();

            }

        }

    }

}
