/*
 * Declares an internal, repeatable, assembly-level attribute that carries one namespace string.
 */
using System;

namespace bravatia.cppcli.attributes.g
{
    [AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
    class CppInlineNamespaceAttribute : System.Attribute
    {
        /// <summary>
        /// The argument is discarded, so it survives only in assembly metadata.
        /// </summary>
        public CppInlineNamespaceAttribute(string Namespace)
        { }
    }
}
