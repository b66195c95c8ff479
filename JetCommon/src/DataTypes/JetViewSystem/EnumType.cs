/*
 * Wraps a struct value, meant for enums, together with the description text from
 * EnumExtensionsGeneric<T>.ToDescription and keeps the two in step. The constructor and the
 * EnumValue setter both recompute the description, and ToString returns it. Equality and hashing
 * go by the wrapped value alone, so two wrappers of the same value are equal.
 */
using Solnolia.Common.Contracts.Extensions;
using System.Diagnostics.CodeAnalysis;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    public class EnumType<T> where T : struct
    {
        /// <summary>
        /// ctor
        /// </summary>
        public EnumType(T eEnumValue)
        {
            m_eEnumValue = eEnumValue;
            m_strDescription = EnumExtensionsGeneric<T>.ToDescription(m_eEnumValue);
        }

        public override string ToString()
        {
            return m_strDescription;
        }

        public override bool Equals(object obj)
        {
            if (obj is EnumType<T> enumType)
            {
                return EnumValue.Equals(enumType.EnumValue);
            }

            // Any object that is not an EnumType<T> falls back to object equality by reference.
            return base.Equals(obj);
        }

        [SuppressMessage("ReSharper", "NonReadonlyMemberInGetHashCode")]
        public override int GetHashCode()
        {
            // The hash follows the current value, so changing EnumValue while the object is a
            // dictionary key changes its hash.
            return m_eEnumValue.GetHashCode();
        }

        public T EnumValue
        {
            get
            {
                return m_eEnumValue;
            }
            set
            {
                // The description is recomputed on every set, so Description and ToString never
                // lag behind the value.
                m_strDescription = EnumExtensionsGeneric<T>.ToDescription(value);
                m_eEnumValue = value;
            }
        }

        public string Description
        {
            get { return m_strDescription; }
        }

        private T m_eEnumValue;
        private string m_strDescription;
    }


}
