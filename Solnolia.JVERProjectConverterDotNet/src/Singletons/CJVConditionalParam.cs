/*
 * Holds a parameter's name and its type as strings.
 */
namespace Solnolia.JVERProjectConverterDotNet.Singletons
{
    internal struct CJVConditionalParam
    {
        public string m_strParamName;
        public string m_strParamType;
    }
}
