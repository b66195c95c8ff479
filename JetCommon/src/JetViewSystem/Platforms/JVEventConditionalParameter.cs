/*
 * Pairs a conditional-parameter name with a type parsed from the type string given to the
 * constructor.
 */
namespace Solnolia.Common.JetViewSystem.Platforms
{
    public class JVEventConditionalParameter
    {
        public string Name
        {
            get;
            private set;
        }

        public JVEventConditionalParameterType Type
        {
            get;
            private set;
        }

        public JVEventConditionalParameter(string name, string type)
        {
            Name = name;

            // The match is exact and case-sensitive, so "keycodes", an unknown string or null all
            // map to None rather than failing.
            switch (type)
            {
                case "KeyCodes":
                    Type = JVEventConditionalParameterType.KeyCodes;
                    break;
                case "KeyFlags":
                    Type = JVEventConditionalParameterType.KeyFlags;
                    break;
                case "TagList":
                    Type = JVEventConditionalParameterType.TagList;
                    break;
                case "VarList":
                    Type = JVEventConditionalParameterType.VarList;
                    break;
                case "SwipeDirections":
                    Type = JVEventConditionalParameterType.SwipeDirections;
                    break;
                default:
                    Type = JVEventConditionalParameterType.None;
                    break;
            }
        }
    }
}
