/*
 * Marks a class with the file extension it stands for; FileSystemWatcherItem.CheckFileExtension
 * reads it from an item's runtime type and requires the item's path to end in this extension,
 * ignoring case. The value must include the dot, as Path.GetExtension returns ".txt", not "txt".
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.FileUtils.FileWatcher
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    [ComVisible(false)]
    public class FileSystemWatcherAttribute : System.Attribute
    {
        private string _fileExtension = string.Empty;

        public FileSystemWatcherAttribute()
            :base() {
        }

        public FileSystemWatcherAttribute(string fileExtension)
            : base() {
            FileExtension = fileExtension;
        }

        /// <summary>
        /// Reads a public field of T named staticFieldName with a null target; with no such field
        /// FileExtension stays empty, and a non-string value sets it to null.
        /// </summary>
        public FileSystemWatcherAttribute(Type T, string staticFieldName)
            : base() {
            var fi = T.GetField(staticFieldName);
            if (fi != null) {
                FileExtension = fi.GetValue(null) as string;
            }                     
        }

        #region public properties

        public string FileExtension
        {
            get {
                return _fileExtension;
            }
            set {
                _fileExtension = value;
            }
        }
        #endregion public properties


    }
}
