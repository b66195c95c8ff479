/*
 * Returns a FileAttributes value with the given bits set, cleared or flipped; since FileAttributes
 * is a value type, the caller's own variable changes only if the result is assigned back.
 */
using System.IO;

namespace Solnolia.Common.Components.Extensions
{
    public static class FileAttributesExtensions
    {
        #region public Extentions for FileAttributes

        public static FileAttributes ActivateFlag(this FileAttributes attribute, FileAttributes flagToAdd) {
            attribute |= flagToAdd;
            return attribute;
        }
        public static FileAttributes DeactivateFlag(this FileAttributes attribute, FileAttributes flagToRemove) {
            attribute &= ~flagToRemove;
            return attribute;
        }
        /// <summary>
        /// XOR flips each given bit, so ReadOnly|Hidden toggled with Hidden gives ReadOnly, and
        /// toggling again restores Hidden.
        /// </summary>
        public static FileAttributes ToggleFlag(this FileAttributes attribute, FileAttributes flagToToggle) {
            attribute ^= flagToToggle;
            return attribute;
        }

        #endregion public Extentions for FileAttributes
    }
}
