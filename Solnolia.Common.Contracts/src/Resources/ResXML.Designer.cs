namespace Solnolia.Common.Contracts.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ResXML {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResXML() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solnolia.Common.Contracts.Resources.ResXML", typeof(ResXML).Assembly);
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
        ///   Looks up a localized string similar to ApplicationConfiguration.
        /// </summary>
        public static string APPLICATIONCONFIGURATION {
            get {
                return ResourceManager.GetString("APPLICATIONCONFIGURATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DISPID.
        /// </summary>
        public static string DISPID {
            get {
                return ResourceManager.GetString("DISPID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ExcludedDeploymentFilesAndFolder.
        /// </summary>
        public static string EXCLUDEDDEPLOYMENTFILESANDFOLDER {
            get {
                return ResourceManager.GetString("EXCLUDEDDEPLOYMENTFILESANDFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string GENERAL {
            get {
                return ResourceManager.GetString("GENERAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ISODesigner.
        /// </summary>
        public static string ISODESIGNERPRODUCTNAME {
            get {
                return ResourceManager.GetString("ISODESIGNERPRODUCTNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to JetView-Document.
        /// </summary>
        public static string JETVIEWDOCUMENT {
            get {
                return ResourceManager.GetString("JETVIEWDOCUMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to JetViewSoft.
        /// </summary>
        public static string JETVIEWSOFTPRODUCTNAME {
            get {
                return ResourceManager.GetString("JETVIEWSOFTPRODUCTNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MaskType.
        /// </summary>
        public static string MASKTYPE {
            get {
                return ResourceManager.GetString("MASKTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string NAME {
            get {
                return ResourceManager.GetString("NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Properties.
        /// </summary>
        public static string PROPERTIES {
            get {
                return ResourceManager.GetString("PROPERTIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property.
        /// </summary>
        public static string PROPERTY {
            get {
                return ResourceManager.GetString("PROPERTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PropertySheet.
        /// </summary>
        public static string PROPERTYSHEET {
            get {
                return ResourceManager.GetString("PROPERTYSHEET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PropertySheets.
        /// </summary>
        public static string PROPERTYSHEETS {
            get {
                return ResourceManager.GetString("PROPERTYSHEETS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ProtectedFile.
        /// </summary>
        public static string PROTECTEDFILE {
            get {
                return ResourceManager.GetString("PROTECTEDFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ProtectedFilesAndFolder.
        /// </summary>
        public static string PROTECTEDFILESANDFOLDER {
            get {
                return ResourceManager.GetString("PROTECTEDFILESANDFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ProtectedFolder.
        /// </summary>
        public static string PROTECTEDFOLDER {
            get {
                return ResourceManager.GetString("PROTECTEDFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string RESOURCE_NULL_NONE {
            get {
                return ResourceManager.GetString("RESOURCE_NULL_NONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string VALUE {
            get {
                return ResourceManager.GetString("VALUE", resourceCulture);
            }
        }
    }
}
