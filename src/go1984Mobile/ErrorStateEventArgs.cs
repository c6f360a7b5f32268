/*
 * Carries the previous and current WebClient.StateError values as event data, set once in the
 * constructor and readable only through properties.
 */
namespace go1984Mobile
{
    using System;

    public class ErrorStateEventArgs : EventArgs
    {
        private readonly WebClient.StateError errorState;
        private readonly WebClient.StateError oldErrorState;

        /// <summary>
        /// The old state comes first and the new state second, so callers must pass them in that
        /// order.
        /// </summary>
        public ErrorStateEventArgs(WebClient.StateError OldErrorState, WebClient.StateError ErrorState)
        {
            errorState = ErrorState;
            oldErrorState = OldErrorState;
        }

        public WebClient.StateError ErrorState
        {
            get
            {
                return errorState;
            }
        }

        public WebClient.StateError OldErrorState
        {
            get
            {
                return oldErrorState;
            }
        }
    }
}
