using System;

namespace go1984Mobile
{

     /// <summary>
     /// Both states are readonly and set only in the constructor.
     /// </summary>
     public  class ConnectionStateEventArgs : EventArgs
     {
         private readonly WebClient.StateConnection _ConnectionState;
         /// <summary>
         /// Gets the new connection state.
         /// </summary>
         /// <value>The new connection state.</value>
         public WebClient.StateConnection ConnectionState
         {
             get { return _ConnectionState; }
         }
         private readonly WebClient.StateConnection _OldConnectionState;
         /// <summary>
         /// Gets the old connection state.
         /// </summary>
         /// <value>The old connection state.</value>
         public WebClient.StateConnection OldConnectionState
         {
             get { return _OldConnectionState; }
         }

         /// <summary>
         /// trigger on connection status change
         /// </summary>
         /// <param name="OldConnectionState"></param>
         /// <param name="ConnectionState"></param>
         public ConnectionStateEventArgs(WebClient.StateConnection OldConnectionState, WebClient.StateConnection ConnectionState) : base()
         {
             // The constructor takes the old state first and the new one second; passing them the
             // other way round swaps the reported transition.
             this._ConnectionState = ConnectionState;
             this._OldConnectionState = OldConnectionState;
         }
     }
}
