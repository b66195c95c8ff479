/*
 * Managed wrapper for a native boolean variable, built on VariableItem with a native pointer and
 * its owning ObjectPool. Get looks an item up by id in a loaded pool, and Empty covers id 0 or a
 * missing pool. Disposal runs the empty local hooks and then always the base disposal. A read-only
 * ValueDisabled property is shown in the property grid under the label "Value" while the real
 * Value is excluded from serialization. GetValuesCollection offers the allowed data types for a
 * boolean, which depend on whether the variable is local.
 */
using System;
using System.ComponentModel;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    public partial class BoolVariableItem : VariableItem, IEquatable<BoolVariableItem>, IJetTypeListConverterConformable
    {
        /// <summary>
        /// A shared instance with a null pointer and a null pool, returned by Get for id 0 or a
        /// null pool.
        /// </summary>
        public static unsafe BoolVariableItem Empty = new BoolVariableItem(null, null);
        //****************************************************************
        public unsafe BoolVariableItem(INativeBoolVariable* pNativeBoolVariable, ObjectPool objectPool)
            : base((INativeVariable*)pNativeBoolVariable, objectPool)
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
        /// The base disposal runs in finally on both paths, so it happens even if the local hook
        /// throws.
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
        //****************************************************************
        public static BoolVariableItem Get(UInt32 id, ObjectPool objectPool)
        {
            BoolVariableItem yourItem = null;
            // The id is unsigned, so only 0 takes this branch.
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
                // If the pool does not report itself loaded, null is returned rather than Empty.
                bool bTest = objectPool.WaitUntilLoaded();
                if (bTest == true)
                {
                    // The as cast gives null when the id maps to a non-boolean item.
                    yourItem = objectPool.GetObjectPoolItemById(id) as BoolVariableItem;
                }
            }

            return yourItem;
        }
        //****************************************************************
        
        public virtual bool Equals(BoolVariableItem other)
        {
            return base.Equals(other);
        }
        //****************************************************************
        public override unsafe void CreateManagedProperties()
        {
            lock (_syncObject)
            {
                // The base work runs under the base class's lock.
                base.CreateManagedProperties();
                INativeProperty* pNativeProtery = (INativeProperty*)NativeBoolVariable;
            }
        }
        //****************************************************************
        #region Methode on the base class


        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]public bool ShouldSerializeValue()
        {
            // Under the ShouldSerialize convention this keeps Value out of designer serialization.
            return false;
        }
        #endregion Methode on the base class
        //***********************************************************************
        #region ValueDisabled
        [Browsable(true)]
        [PropertyOrderAttribute(10)]
        [DisplayName("Value")]
        [Description("Current Value of variable.")]
        [Category("General")]
        public string ValueDisabled
        {
            get
            {
                // The property has no setter and always yields an empty string, so the grid shows
                // a read-only blank entry labelled Value at order 10 under General.
                return "";
            }
        }
        //************************************************
        


 [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]public bool ShouldSerializeValueDisabled()
        {
            return false;
        }
        #endregion ValueDisabled
        //---------------------------------------------------------------
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetValuesCollection(string strName)
        {
            TypeConverter.StandardValuesCollection valuesColl = null;
            System.Collections.ArrayList list = null;

            // The base result takes precedence whenever it is non-null.
            valuesColl = base.GetValuesCollection(strName);
            if (valuesColl != null) { return valuesColl; }

            if (strName == "Jet32DataTypesColl")
            {
                list = new System.Collections.ArrayList();

                // A LOCAL variable may be ENUM or BOOL. Any other localization may be FLAG,
                // OUTPUT, INPUT or REGISTER_BIT.
                if (SourceVarLocalization == Jet32Localization.LOCAL)
                {
                    list.Add(Jet32DataTypes.ENUM);
                    list.Add(Jet32DataTypes.BOOL);
                }
                else
                {
                    list.Add(Jet32DataTypes.FLAG);
                    list.Add(Jet32DataTypes.OUTPUT);
                    list.Add(Jet32DataTypes.INPUT);
                    list.Add(Jet32DataTypes.REGISTER_BIT);
                }
                valuesColl = new TypeConverter.StandardValuesCollection(list);
            }
            else
            {
                // Any other name returns null.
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
