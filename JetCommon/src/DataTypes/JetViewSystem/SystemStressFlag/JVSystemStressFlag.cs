/*
 * Keeps one process-wide flag in a static field. The IJVSystemStressFlag instance methods read and
 * write that same field, so every instance and the static property share one value.
 */
using System.Windows.Forms;

namespace Solnolia.Common.DataTypes.JetViewSystem.SystemStressFlag
{
    public class JVSystemStressFlag : IJVSystemStressFlag
    {
        private static bool _stressFlag;

        public static bool StressFlag
        {
            get { return _stressFlag; }
            set { _stressFlag = value; }
        }

        public bool GetStressFlag()
        {
            return StressFlag;
        }
        public void SetStressFlag(bool value)
        {
            StressFlag = value;
        }
    }
}
