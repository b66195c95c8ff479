using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Customization;

namespace Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.Customization
{
    /// <summary>
    /// Column customization form of JVGridView; with an owner form it stays on top of that form.
    /// </summary>
    public class JVCustomizationForm : CustomizationForm
    {
        public JVCustomizationForm(GridView view)
            : base(view)
        {
        }

        public JVCustomizationForm(GridView view, IWin32Window owner)
            : base(view)
        {
            Owner = owner as Form;
        }
    }
}
