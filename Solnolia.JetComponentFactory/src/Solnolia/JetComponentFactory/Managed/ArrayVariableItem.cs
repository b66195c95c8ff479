/*
 * Managed wrapper for a native array variable, built on VariableItem with a native pointer and the
 * ObjectPool that owns it. Get looks an item up by id in a loaded pool, and Empty stands in for id
 * 0 or a missing pool. Dispose runs the class's own (empty) hooks and then always the base
 * disposal. The ShouldSerialize methods return false, which under the ComponentModel naming
 * convention marks those properties as having nothing to persist. GetValuesCollection supplies the
 * standard value lists for two property names after first deferring to the base class.
 */
using System;
using System.ComponentModel;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    public class ArrayVariableItem : VariableItem, IEquatable<ArrayVariableItem>, IJetTypeListConverterConformable
    {
        /// <summary>
        /// A shared instance with a null native pointer and a null pool. Get returns it for id 0 or
        /// a null pool, but Get can also return null, so callers must handle both.
        /// </summary>
        public static unsafe ArrayVariableItem Empty = new ArrayVariableItem(null, null);
        //****************************************************************
        public unsafe ArrayVariableItem(INativeArrayVariable* pNativeVariable, ObjectPool objectPool):base((INativeVariable*)pNativeVariable, objectPool)
        {

        }
        //****************************************************************
        #region Private Members

        #region Dispose

        #region _DisposeManaged
        private void _DisposeManaged()
        {

        }
        #endregion _DisposeManaged

        #region _DisposeUnmanaged
        private void _DisposeUnmanaged()
        {

        }
        #endregion _DisposeUnmanaged

        #region Dispose
        /// <summary>
        /// Each branch uses try/finally, so the base disposal still runs if the subclass hook
        /// throws. Both hooks are empty at present.
        /// </summary>
        protected override void Dispose(bool disposeManaged)
        {
            if (disposeManaged)
            {
                try
                {
                    _DisposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    _DisposeUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion Dispose

        #endregion Dispose

        #endregion Private Members

        #region Public Members

        #region event
        //****************************************************************
        #endregion event
        //****************************************************************
        #region Methode
        


 [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]public bool ShouldSerializeTypeOfArrayVarString()
        {
            // Returning false tells designers and serializers that use the ShouldSerialize
            // convention not to write this property.
            return false;
        }
        //*************************************************************
        


 [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]public bool ShouldSerializeSourceArrayDimension()
        {
            return false;
        }
        //*************************************************************
        


 [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]public bool ShouldSerializeSourceArrayValue()
        {
            return false;
        }
        //*************************************************************
        


 [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]public bool ShouldSerializeSourceMaxLen()
        {
            return false;
        }
        //****************************************************************
        public static ArrayVariableItem Get(UInt32 id, ObjectPool objectPool)
        {
            ArrayVariableItem yourItem = null;
            // id is unsigned, so this test catches only 0.
            if (id < 1)
            {
                return Empty;
            }
            else if (objectPool == null)
            {
                return Empty;
            }
            else
            {
                // When the pool does not report itself loaded, the lookup is skipped and null is
                // returned.
                bool bTest = objectPool.WaitUntilLoaded();
                if (bTest == true)
                {
                    // The as cast yields null when the id belongs to an item of another variable
                    // type.
                    yourItem = objectPool.GetObjectPoolItemById(id) as ArrayVariableItem;
                }
            }

            // Results are Empty for id 0 or a null pool, the item itself, or null if loading
            // failed or the type did not match.
            return yourItem;
        }
        //****************************************************************
        
        public virtual bool Equals(ArrayVariableItem other)
        {
            // Equality is the base VariableItem equality; this overload only narrows the parameter
            // type for IEquatable.
            return base.Equals(other);
        }
        //****************************************************************
        public override void CreateManagedProperties()
        {
            // The base work runs under the same lock that the base class uses.
            lock (_syncObject)
            {
                base.CreateManagedProperties();
            }
        }
        //---------------------------------------------------------------
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetValuesCollection(string strName)
        {
            TypeConverter.StandardValuesCollection valuesColl = null;
            System.Collections.ArrayList list = null,elementTypes = null;

            // A non-null result from the base wins for any name, so the base can override both
            // lists below.
            valuesColl = base.GetValuesCollection(strName);
            if (valuesColl != null) { return valuesColl; }

            if (strName == "ArrayVarType")
            {
                // For ArrayVarType the choices are the four 8- and 16-bit integer types, signed
                // before unsigned.
                elementTypes = new System.Collections.ArrayList();
                elementTypes.Add(NumberType.Int8);
                elementTypes.Add(NumberType.Uint8);
                elementTypes.Add(NumberType.Int16);
                elementTypes.Add(NumberType.Uint16);
                valuesColl = new TypeConverter.StandardValuesCollection(elementTypes);
            }
            else if (strName == "Jet32DataTypesColl")
            {
                list = new System.Collections.ArrayList();

                // Both branches of the tag database link flag build identical lists, so only the
                // localization decides the result.
                if (SourceUseTagDBLink == false)
                {
                    // A LOCAL variable gets eleven elementary types, from BOOL to STRING. Any
                    // other localization gets the four register kinds.
                    if (SourceVarLocalization == Jet32Localization.LOCAL)
                    {
                        list.Add(Jet32DataTypes.BOOL);
                        list.Add(Jet32DataTypes.USINT);
                        list.Add(Jet32DataTypes.BYTE);
                        list.Add(Jet32DataTypes.SINT);
                        list.Add(Jet32DataTypes.INT);
                        list.Add(Jet32DataTypes.WORD);
                        list.Add(Jet32DataTypes.UINT);
                        list.Add(Jet32DataTypes.DWORD);
                        list.Add(Jet32DataTypes.DINT);
                        list.Add((Jet32DataTypes.UDINT));
                        list.Add(Jet32DataTypes.STRING);
                    }
                    else
                    {
                        list.Add(Jet32DataTypes.FLAG);
                        list.Add(Jet32DataTypes.REGISTER);
                        list.Add(Jet32DataTypes.FLOAT_REGISTER);
                        list.Add(Jet32DataTypes.STRING_REGISTER);
                    }

                }
                else
                {
                    if (SourceVarLocalization == Jet32Localization.LOCAL)
                    {
                        list.Add(Jet32DataTypes.BOOL);
                        list.Add(Jet32DataTypes.USINT);
                        list.Add(Jet32DataTypes.BYTE);
                        list.Add(Jet32DataTypes.SINT);
                        list.Add(Jet32DataTypes.INT);
                        list.Add(Jet32DataTypes.WORD);
                        list.Add(Jet32DataTypes.UINT);
                        list.Add(Jet32DataTypes.DWORD);
                        list.Add(Jet32DataTypes.DINT);
                        list.Add((Jet32DataTypes.UDINT));
                        list.Add(Jet32DataTypes.STRING);
                    }
                    else
                    {
                        list.Add(Jet32DataTypes.FLAG);
                        list.Add(Jet32DataTypes.REGISTER);
                        list.Add(Jet32DataTypes.FLOAT_REGISTER);
                        list.Add(Jet32DataTypes.STRING_REGISTER);
                    }

                }
                
                valuesColl = new TypeConverter.StandardValuesCollection(list);
            }
            else
            {
                // Names other than the two above return null.
                return null;
            }
            return valuesColl;
        }
        
        #endregion Methode
        //****************************************************************
        #region Property
        
        #endregion Property
        //***************************************************************
        #endregion Public Members
    }
}
