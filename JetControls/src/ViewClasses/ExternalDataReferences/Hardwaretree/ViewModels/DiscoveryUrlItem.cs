using DevExpress.Mvvm;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.Hardwaretree.ViewModels
{
    /// <summary>
    /// Definiton of a discovery URL item
    /// </summary>
    public class DiscoveryUrlItem
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
    }
}
