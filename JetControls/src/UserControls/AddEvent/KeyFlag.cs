using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.Controls.UserControls.AddEvent
{
    /// <summary>
    /// Key flag of the platform template as shown in the key flag list; like KeyCode, its text is
    /// the name, which is also the value stored in the event parameters.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    class KeyFlag
    {
        public string Name { get; private set; }
        public int Value { get; private set; }

        public KeyFlag(JVKeyFlag keyFlag)
        {
            this.Name = keyFlag.Name;
            this.Value = keyFlag.Value;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
