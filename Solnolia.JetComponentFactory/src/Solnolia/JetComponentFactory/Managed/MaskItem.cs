using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    /// <summary>
    /// Represents an mask object in the object pool.
    /// </summary>
    public class MaskItem : ObjectPoolItem, IEquatable<MaskItem>
    {

        /// <summary>
        /// The mask type.
        /// </summary>
        private MaskType _maskType = MaskType.MASK_TYPE_NONE;

        /// <summary>
        /// The full path to the file containing the mask data.
        /// </summary>
        private string _fullFilePath = string.Empty;

        /// <summary>
        /// Construct a MaskItem object via the pointer to the unmanaged
        /// native component interface.
        /// </summary>
        /// <param name="pNativeObject">Pointer to the unmanaged native component interface.</param>
        /// <param name="objectPool">Reference to the objectpool.</param>
        public unsafe MaskItem(INativeMask* pNativeObject, ObjectPool objectPool)
            : base((INativeBaseObject*)pNativeObject, objectPool)
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        /// <summary>
        /// Determines if it equals the other ObjectPoolItem
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>True if it is the same.</returns>
        public virtual bool Equals(MaskItem other)
        {
            // Equality is delegated entirely to the ObjectPoolItem comparison.
            return base.Equals(other);
        }


        /// <summary>
        /// Gets the full path to the file containing the mask data.
        /// </summary>
        public virtual string FullFilePath
        {
            get
            {
                return this._fullFilePath;
            }
        }

        /// <summary>
        ///Gets the path to the file containing the mask data.
        /// </summary>
        public virtual string RelativePath
        {
            get
            {
                string bitmapRelativePath;
                FileInfo pjtProjectPath = null;
                if (this._objectPool != null)
                {
                    // The relative path is built from the folder of the project file, not from the
                    // project file itself.
                    pjtProjectPath = new FileInfo(this._objectPool.GetProjectFullFileName());
                 
                    string sBitmapPath = this.FullFilePath;
                    // For example, project C:\P\a.pjt and mask C:\P\img\m.bmp may yield img\m.bmp,
                    // depending on the helper.
                    bitmapRelativePath = JetFileUtils.RelativePathTo(pjtProjectPath.DirectoryName, sBitmapPath);
                }
                else
                {
                    // A mask that belongs to no pool has no project folder, so an empty path is
                    // returned.
                    bitmapRelativePath = string.Empty;
                }
                return bitmapRelativePath;
            }
        }

        /// <summary>
        /// Releases all managed and unmanaged resources.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The base class Dispose always runs last, with the same disposing flag.
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
