/*
 * This non-COM interface is a read/write data source for an object template. It has type name, ID
 * range, format string and hidden/read-only flags.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using Solnolia.Controls.Dialogs;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.ObjectTemplates
{
    [ComVisible(false)]
    public interface IObjectTemplateDataSource
    {
        string TypeName { get; set; }
        uint StartID { get; set; }
        uint MaxID { get; set; }
        string FmtStr { get; set; }
        bool Hidden { get; set; }
        bool ReadOnly { get; set; }
    }
}
