using System.Runtime.InteropServices;

namespace Solnolia.Controls.Utilities
{
   /// <summary>
   /// Sets which window messages an event observer intercepts.
   /// </summary>
   [ComVisible(false)]
   public enum EventObserverType
   {
      /// <summary>
      /// No Mouse/KeyBoard events are monitored.
      /// </summary>
      None,
      
      /// <summary>
      /// Only Mouse/KeyBoard Input events are monitored.
      /// e.g. event + key + mouse msgs.
      /// </summary>
      InputMessages,
      
      /// <summary>
      /// Only Mouse/KeyBoard Paint events are monitored
      /// </summary>
      PaintMessages,
      
      /// <summary>
      /// All Mouse/KeyBoard events are monitored. 
      /// </summary>
      AllMessages
   }
}
