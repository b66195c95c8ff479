/*
 * Describes one named hardware setting. Its display ID and current value can change, while its
 * default, value type, enum list and read-only and hidden flags are fixed at construction. Values
 * are held as strings whatever the value type, and eValueType only tags how they are meant to be
 * read. The copy constructor produces a non-template instance from any existing property, whether
 * that property is a template or not.
 */
#region Using Directives

using System;

using Solnolia.Common.Contracts.Conversion;

#endregion

namespace Solnolia.Common.JetViewSystem.Hardware
{
    public class JVHardwareProperty
    {

        /// <summary>
        /// Members are numbered from 1, so a zero eValueType matches none of the named members.
        /// </summary>
        public enum eValueType
        {
            ValTypeString = 1,
            ValTypeLong = 2,
            ValTypeInteger = 3,
            ValTypeBool = 4,
            ValTypeEnum = 5,
            ValTypeIPAddress = 6
        }

        private readonly string _name;
        private string _dispID;
        private string _value;
        private readonly string _defaultValue;
        private readonly bool _hidden;
        private readonly bool _readOnly;
        private readonly eValueType _valueType;
        private readonly string _enumList;


        public string Name{get{return _name;}}
        public string DispID{get{return _dispID;}  set{_dispID = value;}}
        public bool IsTemplate { get; set; }
        public string Value{get{return (_value);}  set{_value = value;}}
        public string DefaultValue{get{return _defaultValue;}}
        public bool Hidden{get{return _hidden;}}
        public bool ReadOnly{get{return _readOnly;}}
        public eValueType ValueType{get{return _valueType;}}
        public string EnumList { get { return _enumList; } }


        public JVHardwareProperty(string name, string dispID, string value, string defaultValue,
                                     eValueType valType, bool readOnly, bool hidden, string enumList, bool isTemplate)
        {
            _name = name;
            _dispID = dispID;
            IsTemplate = isTemplate;
            _value = value;
            _defaultValue = defaultValue;
            _valueType = valType;
            _readOnly = readOnly;
            _hidden = hidden;
            _enumList = enumList;
        }

        /// <summary>
        /// Copies every field from other but always clears IsTemplate, so a copy made from a
        /// template becomes an ordinary property; other must not be null.
        /// </summary>
        public JVHardwareProperty(JVHardwareProperty other)
        {
            IsTemplate = false;
            _name = other.Name;
            _dispID = other.DispID;
            _value = other.Value;
            _defaultValue = other.DefaultValue;
            _valueType = other.ValueType;
            _readOnly = other.ReadOnly;
            _hidden = other.Hidden;
            _enumList = other.EnumList    ;
        }

    }
}
