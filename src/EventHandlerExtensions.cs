namespace Box.FileSharing.Providers.V2
{
    using System;

    /// <summary>
    /// Class EventHandlerExtensions.
    /// </summary>
    internal static class EventHandlerExtensions
    {
        /// <summary>
        /// Invokes the specified event delegates asynchronously.
        /// </summary>
        /// <typeparam name="TEventArgs">The type of the t event arguments.</typeparam>
        /// <param name="method">The method.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        internal static void InvokeAsync<TEventArgs>(this EventHandler<TEventArgs> method, object sender, TEventArgs e)
            where TEventArgs : EventArgs
        {
            // BeginInvoke works only on single-target delegates, so each subscriber is started
            // separately. A null event throws here, so callers must check for subscribers first.
            foreach (var d in method.GetInvocationList())
            {
                EventHandler<TEventArgs> eh = (EventHandler<TEventArgs>)d;
                eh.BeginInvoke(sender, e, EndInvoke<TEventArgs>, null);
            }
        }

        /// <summary>
        /// Ends the invoke.
        /// </summary>
        /// <typeparam name="TEventArgs">The type of the t event arguments.</typeparam>
        /// <param name="ar">The ar.</param>
        private static void EndInvoke<TEventArgs>(IAsyncResult ar)
            where TEventArgs : EventArgs
        {
            try
            {
                // EndInvoke completes each call; any exception from a handler is swallowed and
                // never reaches the caller.
                EventHandler<TEventArgs> eh = (EventHandler<TEventArgs>)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
                eh.EndInvoke(ar);
            }
            catch
            {
            }
        }
    }
}
