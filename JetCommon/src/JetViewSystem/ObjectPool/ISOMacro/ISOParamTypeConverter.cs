/*
 * Translates an ISO command parameter type into the object-factory search category used when
 * building a parameter's reference list. ConvertToJVSSearchType is a stateless lookup in which
 * each listed enumeration kind, from EnumObjects to EnumWorkingsets, maps to exactly one search
 * type. The ref argument is overwritten on every call, whether the conversion succeeds or not. Any
 * parameter type outside the list makes the method return false.
 */
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.Common.JetViewSystem.ObjectPool.ISOMacro
{
    public class ISOParamTypeConverter
    {
        /// <summary>
        /// Stellt für einen bestimmten ParamType den Searchtyp zur Verfügung. (Um die Referenzliste im Parameter SP (RangeObject)anzulegen
        /// </summary>
        /// <param name="paramType">nötiger Parametertyp</param>
        /// <param name="searchType">Searchtyp</param>
        /// <returns></returns>
        public static bool ConvertToJVSSearchType(ISOCommandParam.ParamType paramType, ref ObjectFactorySearchType searchType)
        {
            // The local starts at All, the same value EnumObjects maps to, so only bRet tells a
            // real match from this starting value.
            ObjectFactorySearchType retSearchType = ObjectFactorySearchType.All;
            bool bRet = true;
            switch (paramType)
            {
                case ISOCommandParam.ParamType.EnumObjects:
                    retSearchType = ObjectFactorySearchType.All;
                    break;
                case ISOCommandParam.ParamType.EnumAlarmMasks:
                    retSearchType = ObjectFactorySearchType.AlarmMask;
                    break;
                case ISOCommandParam.ParamType.EnumChildObjects:
                    retSearchType = ObjectFactorySearchType.ChildObjects;
                    break;
                case ISOCommandParam.ParamType.EnumContainer:
                    retSearchType = ObjectFactorySearchType.Container;
                    break;
                case ISOCommandParam.ParamType.EnumDrawableObjects:
                    retSearchType = ObjectFactorySearchType.Drawable;
                    break;
                case ISOCommandParam.ParamType.EnumFillAttributes:
                    retSearchType = ObjectFactorySearchType.FillAttributes;
                    break;
                case ISOCommandParam.ParamType.EnumFontAttributes:
                    retSearchType = ObjectFactorySearchType.FontAttributes;
                    break;
                case ISOCommandParam.ParamType.EnumGraphicsRepresentation:
                    retSearchType = ObjectFactorySearchType.GraphicsRepresentation;
                    break;
                case ISOCommandParam.ParamType.EnumLineAttributes:
                    retSearchType = ObjectFactorySearchType.LineAttributes;
                    break;
                case ISOCommandParam.ParamType.EnumListInputs:
                    retSearchType = ObjectFactorySearchType.ListInput;
                    break;
                case ISOCommandParam.ParamType.EnumListInputChilds:
                    retSearchType = ObjectFactorySearchType.ListInputChild;
                    break;
                case ISOCommandParam.ParamType.EnumMacros:
                    retSearchType = ObjectFactorySearchType.Macro;
                    break;
                case ISOCommandParam.ParamType.EnumMasks:
                    retSearchType = ObjectFactorySearchType.Mask;
                    break;
                case ISOCommandParam.ParamType.EnumPictureObjects:
                    retSearchType = ObjectFactorySearchType.PictureObject;
                    break;
                case ISOCommandParam.ParamType.EnumPolygons:
                    retSearchType = ObjectFactorySearchType.Polygon;
                    break;
                case ISOCommandParam.ParamType.EnumSoftkeyMasks:
                    retSearchType = ObjectFactorySearchType.SoftkeyMask;
                    break;
                case ISOCommandParam.ParamType.EnumStringVariables:
                    retSearchType = ObjectFactorySearchType.StringVariable;
                    break;
                case ISOCommandParam.ParamType.EnumWorkingsets:
                    retSearchType = ObjectFactorySearchType.WorkingSet;
                    break;
                // Every ParamType not listed above lands here and marks the conversion as failed.
                default:
                    bRet = false;
                    break;
            }

            // On failure the ref argument is not left as the caller passed it but set to the enum
            // cast of -1. For example, EnumMasks yields true and Mask, while an unlisted type
            // yields false and (ObjectFactorySearchType)(-1), so callers must test the return
            // value before using searchType.
            if (bRet)
                searchType = retSearchType;
            else
                searchType = (ObjectFactorySearchType)(-1);

            return bRet;

        }
    }
}
