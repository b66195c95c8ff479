namespace Solnolia.Common.Contracts.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ResFile {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResFile() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solnolia.Common.Contracts.Resources.ResFile", typeof(ResFile).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application.config.
        /// </summary>
        public static string Application_config {
            get {
                return ResourceManager.GetString("Application_config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File not found.
        /// </summary>
        public static string Caption_FileValidator_IsValidBitmapSvgFile_File_not_found {
            get {
                return ResourceManager.GetString("Caption_FileValidator_IsValidBitmapSvgFile_File_not_found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File name is a URI.
        /// </summary>
        public static string Caption_FileValidator_IsValidBitmapSvgFile_Filename_is_a_Uri {
            get {
                return ResourceManager.GetString("Caption_FileValidator_IsValidBitmapSvgFile_Filename_is_a_Uri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid image.
        /// </summary>
        public static string Caption_FileValidator_IsValidBitmapSvgFile_Invalid_image {
            get {
                return ResourceManager.GetString("Caption_FileValidator_IsValidBitmapSvgFile_Invalid_image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .jvw.
        /// </summary>
        public static string EXT_JVW {
            get {
                return ResourceManager.GetString("EXT_JVW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .lay.
        /// </summary>
        public static string EXT_LAY {
            get {
                return ResourceManager.GetString("EXT_LAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All files (*.*)|*.*.
        /// </summary>
        public static string FILTER_ALL_FILES {
            get {
                return ResourceManager.GetString("FILTER_ALL_FILES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All image files (*.bmp;*.ico;*.gif;*.jpg;*.jpeg;*.png)|*.bmp;*.ico;*.gif;*.jpg;*.jpeg;*.png.
        /// </summary>
        public static string FILTER_ALL_IMAGES {
            get {
                return ResourceManager.GetString("FILTER_ALL_IMAGES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bitmap files (*.bmp)|*.bmp.
        /// </summary>
        public static string FILTER_BMP {
            get {
                return ResourceManager.GetString("FILTER_BMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GIF files (*.gif)|*.gif.
        /// </summary>
        public static string FILTER_GIF {
            get {
                return ResourceManager.GetString("FILTER_GIF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icon files (*.ico)|*.ico.
        /// </summary>
        public static string FILTER_ICO {
            get {
                return ResourceManager.GetString("FILTER_ICO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to JPEG files (*.jpg;*.jpeg)|*.jpg;*.jpeg.
        /// </summary>
        public static string FILTER_JPG {
            get {
                return ResourceManager.GetString("FILTER_JPG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PNG files (*.png)|*.png.
        /// </summary>
        public static string FILTER_PNG {
            get {
                return ResourceManager.GetString("FILTER_PNG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SVG files (*.svg)|*.svg.
        /// </summary>
        public static string FILTER_SVG {
            get {
                return ResourceManager.GetString("FILTER_SVG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to image.
        /// </summary>
        public static string IMAGE {
            get {
                return ResourceManager.GetString("IMAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file '{0}' was not found..
        /// </summary>
        public static string Message_FileValidator_IsValidBitmapSvgFile_File_not_found {
            get {
                return ResourceManager.GetString("Message_FileValidator_IsValidBitmapSvgFile_File_not_found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file name '{0}' is a URI, not a file path..
        /// </summary>
        public static string Message_FileValidator_IsValidBitmapSvgFile_Filename_is_a_Uri {
            get {
                return ResourceManager.GetString("Message_FileValidator_IsValidBitmapSvgFile_Filename_is_a_Uri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file '{0}' is not a valid {1} file..
        /// </summary>
        public static string Message_FileValidator_IsValidBitmapSvgFile_Invalid_image {
            get {
                return ResourceManager.GetString("Message_FileValidator_IsValidBitmapSvgFile_Invalid_image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SVG.
        /// </summary>
        public static string SVG {
            get {
                return ResourceManager.GetString("SVG", resourceCulture);
            }
        }
    }
}
