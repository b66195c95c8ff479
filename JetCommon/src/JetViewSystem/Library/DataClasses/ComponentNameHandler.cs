using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Solnolia.Common.JetViewSystem.Library.DataClasses
{
	/// <summary>
	/// This class is a helper class for JetView components to check names for components
	/// </summary>
	public static class ComponentNameHandler
	{
		/// <summary>
        /// Checks the specified name is a valid newName.
        /// </summary>
		/// <param name="toValidate">The name to be checked.</param>
		/// <param name="errorMsg">If name is not valid, it will fill in a error message what is invalid about the name</param>
        /// <returns><c>true</c> if the name is valid; otherwise, <c>false</c></returns>
        /// <seealso	cref="http://stackoverflow.com/questions/2691202/what-is-regular-expression-of-the-folder-name-are-there-any-restrictions-on-wh"/>
        public static bool IsValidComponentName(string toValidate, out string errorMsg)
        {
            return IsValidComponentName(toValidate, "Component", out errorMsg);
        }

		/// <summary>
        /// Checks the specified name is a valid newName.
        /// </summary>
        /// <param name="toValidate">The string with the name to be checked.</param>
        /// <param name="typeName">The type of the object the name belongs to</param>
        /// <param name="errorMsg">If name is not valid, it will fill in a error message what is invalid about the name</param>
        /// <returns><c>true</c> if the name is valid; otherwise, <c>false</c></returns>
        /// <seealso	cref="http://stackoverflow.com/questions/2691202/what-is-regular-expression-of-the-folder-name-are-there-any-restrictions-on-wh"/>
        public static bool IsValidComponentName(string toValidate, string typeName, out string errorMsg)
        {
            // Null never matches; the pattern needs a word character first, then only word
            // characters, whitespace, dots, parentheses or hyphens. So "My Lib (2)" passes, while
            // " Lib" and "-Lib" fail.
            if (toValidate != null && ComponentsNameRegex.IsMatch(toValidate))
            {
                errorMsg = string.Empty;
                return true;
            }

            // A null type name or null input is replaced only so the error text can be built; the
            // result is still false.
            if (typeName == null)
                typeName = "Component";

            if (toValidate == null)
                toValidate = string.Empty;

            errorMsg = typeName + 
                " (" + toValidate + ") is not valid." + 
                System.Environment.NewLine + 
                "   Valid characters are: a-zA-Z0-9_.-()" + 
                System.Environment.NewLine + 
                "   except the first char must be from set: a-zA-Z0-9_" + 
                System.Environment.NewLine + 
                "   white spaces within the name are supported";
            return false;
        }

        /// <summary>
        /// Checks all used newName.
        /// </summary>
        /// <param name="usedNames">The used newName.</param>
        /// <param name="preferedName">The initial newName.</param>
        /// <param name="defaultName">The default newName.</param>
        /// <returns>The new newName</returns>
        public static string CheckName(HashSet<string> usedNames, string preferedName, string defaultName = "New Component")
        {
            string newName;
            // The preferred name is tried first. If it is blank, or cannot be resolved after its
            // Copy prefix is removed, the default name is tried with the same rules.
            if (CheckNewChildName(usedNames, preferedName, out newName))
                return newName;

            // The default is returned as it stands even when it collides, so this method does not
            // promise uniqueness when both attempts fail.
            return CheckNewChildName(usedNames, defaultName, out newName) ? newName : defaultName;
        }

        /// <summary>
        /// Checks if the prefered child newName does not exist as child and creates a proposal.
        /// </summary>
        /// <param name="usedNames">All used child names</param>
        /// <param name="preferedChildName">Prefered child newName</param>
        /// <param name="newName">The newName determined.</param>
        /// <returns>Returns true if the prefered was already in the list. You can not take the newly determined newName.</returns>
        private static bool CheckNewChildName(HashSet<string> usedNames, string preferedChildName, out string newName)
        {
            newName = null;
            if (string.IsNullOrWhiteSpace(preferedChildName))
                return false;

            // A null set counts as no names in use, so the preferred name is accepted unchanged.
            if (usedNames == null || !usedNames.Contains(preferedChildName))
            {
                newName = preferedChildName;
                return true;
            }

            // The Copy prefix is stripped before proposals are built, so copying "Copy_of_X"
            // yields "Copy(2)_of_X" and not "Copy_of_Copy_of_X".
            string nameWithoutExtensions = RemoveNameExtensions(preferedChildName);
            if (string.IsNullOrEmpty(nameWithoutExtensions))
                return false;

            string proposalName = nameWithoutExtensions;
            // Proposals are the bare name, then "Copy_of_X", then "Copy(2)_of_X", "Copy(3)_of_X"
            // and so on. The counter is only reached by the int.MaxValue bound after an overflow,
            // so the loop ends through a free name.
            for (int cnt = 1; cnt <= int.MaxValue; ++cnt)
            {
                if (usedNames.Contains(proposalName))
                {
                    if (cnt == 1)
                        proposalName = "Copy_of_" + nameWithoutExtensions;
                    else
                        proposalName = "Copy(" + cnt + ")_of_" + nameWithoutExtensions;
                }
                else
                {
                    newName = proposalName;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes "Copy_of_" or "Copy(x)_of_" from newName
        /// </summary>
        /// <param name="nameWithExtensions">The newName.</param>
        /// <returns></returns>
        private static string RemoveNameExtensions(string nameWithExtensions)
        {
            // The check needs at least 8 characters to hold "copy" plus "_of_" or "(". The match
            // ignores case, so "COPY_OF_Foo" is stripped too.
            if (nameWithExtensions.Length >= 8 &&
                nameWithExtensions.Substring(0, 4).Equals("copy", System.StringComparison.CurrentCultureIgnoreCase))
            {
                if (nameWithExtensions.Substring(4, 4).Equals("_of_", System.StringComparison.CurrentCultureIgnoreCase))
                    return nameWithExtensions.Substring(8).Trim();

                if (nameWithExtensions[4] == '(')
                {
                    int idx = nameWithExtensions.IndexOf(')', 5);
                    // This skips the ")_of_" suffix by length alone, so "Copy(12)_of_Foo" gives
                    // "Foo". The four characters after ')' are not checked.
                    if (idx >= 5 && idx + 5 <= nameWithExtensions.Length)
                        return nameWithExtensions.Substring(idx + 5).Trim();
                }
            }

            return nameWithExtensions.Trim();
        }

		/// <summary>
        /// Regular expression for validation of control and library names
        /// </summary>
        private const string ComponentsNameRegexPattern = @"^[\w][\w\s\.()-]*$";

        /// <summary>
        /// Regular expression for validation of control and library newName.
        /// </summary>
        private static readonly Regex ComponentsNameRegex = new Regex(ComponentsNameRegexPattern);
    }
}
