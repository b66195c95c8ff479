/*
 * Pairs a template name with the new class name.
 */
namespace Solnolia.JVERProjectConverterDotNet.Singletons
{
    internal struct SJVClassInfo
    {
        public string m_strTemplateName;
        public string m_strNewClassName;
    }
}
