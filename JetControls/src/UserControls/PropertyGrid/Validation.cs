/*
 * Checks a proposed object name and reports the first rule it breaks through the out message. The
 * name must not be blank, and when checkIsStxConform is set it must not be the reserved name and
 * must pass the StxConformTokenString token check. Last, it must be unique among the other items
 * of the same ObjectPool_. The method returns true with an empty message when every check that
 * applies passes.
 */
#region

using Solnolia.Common.Components.CompilerUtils;
using Solnolia.JetComponentFactory.Managed;
using System;
using System.Collections.ObjectModel;

#endregion

namespace Solnolia.Controls.UserControls.PropertyGrid
{
    public class Validation
    {
     #region public members

        public static bool ValidateObjectName(ObjectPoolItem objectPoolItem, string newName, bool checkIsStxConform, out string sErrorMessage)
        {
            sErrorMessage = "";
            // Whitespace-only names fail too, because Trim leaves nothing.
            if (string.IsNullOrEmpty(newName) || (newName.Trim().Length<1))
            {
                sErrorMessage = "Invalid name of object!";
                return false;
            }

            if (checkIsStxConform )
            {
                // The reserved name is rejected in any letter case.
                if (newName.Equals("Generated_Pointer_To_Null", StringComparison.OrdinalIgnoreCase))
                {
                    sErrorMessage = "Object name '" + newName + "' is reserved for internal use.";
                    return false;
                }

                if ((newName.Length<1) || !StxConformTokenString.IsStxConform(newName))
                {
                    sErrorMessage = "'" + newName + "' is not conform to a STX or ANSII-C token string.";
                    return false;
                }
            }

            if (objectPoolItem != null)
            {
                Collection<ObjectPoolItem> items = objectPoolItem.ObjectPool_.GetAll();
                // The item being renamed is skipped, so keeping its own current name passes; the
                // comparison below is case-sensitive, so names that differ only in case are both
                // accepted.
                foreach (ObjectPoolItem item in items)
                {
                    if (item.ObjectId == objectPoolItem.ObjectId)
                    {
                        continue;
                    }
                    if (item.Name.Equals(newName))
                    {
                        sErrorMessage = "Name of object exists allready!";
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion
    }
}
