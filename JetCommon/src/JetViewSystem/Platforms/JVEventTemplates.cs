/*
 * Holds event templates in a dictionary keyed by integer, together with a UseParameters flag fixed
 * at construction; the dictionary starts empty and is filled by callers.
 */
using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.Common.JetViewSystem.Platforms
{
    public class JVEventTemplates
    {
        public bool UseParameters
        {
            get;
            private set;
        }

        public Dictionary<int, JVEventTemplate> EventTemplates
        {
            get;
            private set;
        }

        #region Constructor

        public JVEventTemplates(bool useParameters)

        {
            UseParameters = useParameters;
            EventTemplates = new Dictionary<int, JVEventTemplate>();
        }
        #endregion
    }
}
