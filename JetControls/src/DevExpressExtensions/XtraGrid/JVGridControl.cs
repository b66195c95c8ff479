using System.ComponentModel;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Registrator;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;

namespace Solnolia.Controls.DevExpressExtensions.XtraGrid
{
    [ToolboxItem(true)]
    public class JVGridControl: GridControl
    {
        #region Overrides

        /// <summary>
        /// Creates a jet grid view is the default
        /// </summary>
        /// <returns>The jet grid view</returns>
        protected override BaseView CreateDefaultView()
        {
            // Looks the view up by name, so this must match JVGridView.ViewName and the name
            // registered by JVGridInfoRegistrator.
            return CreateView(typeof(JVGridView).Name);
        }

        /// <summary>
        /// Regsiters the available grid views (add jet grid view)
        /// </summary>
        /// <param name="collection"></param>
        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            // The base registrations are kept, and the JV view is added next to the built-in
            // views.
            base.RegisterAvailableViewsCore(collection);
            collection.Add(new JVGridInfoRegistrator());
        }
        #endregion
    }
}
