using System;
using System.ComponentModel;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.JetComponentFactory.Managed
{
    public partial class EventItem
    {
        /// <summary>
        /// The id of the event in the platform's event templates.
        /// </summary>
        [Browsable(false)]
        public virtual int ID
        {
            get { return GetNativeValue<int>("ID", -1); }
        }

        /// <summary>
        /// The hot key that raises the event (key code in the low, key flags in the high word).
        /// </summary>
        [PropertyOrder(2)]
        [Browsable(true)]
        [Category("Object")]
        [DisplayName("Hot key")]
        [Description("Hot key that raises the event")]
        public virtual Hotkey KeyCode
        {
            get
            {
                lock (_syncObject)
                {
                    int keyCode = GetNativeValue<int>("KeyCode", 0);
                    if (_HotKey == null || _HotKey.Value != keyCode)
                    {
                        _HotKey = new Hotkey(keyCode, PlatformType.NoValId);
                    }
                    return _HotKey;
                }
            }
        }

        /// <summary>
        /// The names of the event's parameters, comma separated.
        /// </summary>
        [Browsable(false)]
        public virtual string Parameters
        {
            get { return GetNativeValue<string>("Parameters", ""); }
        }

        /// <summary>
        /// The variable whose value raises the event, IntPtr.Zero when the event has none.
        /// </summary>
        public IntPtr GetConditionVariable()
        {
            return GetNativeValue<IntPtr>("ConditionVariable", IntPtr.Zero);
        }
    }
}
