/*
 * A property grid control that routes its data handling through CustomDataManager, so its data
 * helper reports itself as unbound, while VGridDataManager still exposes the base class's own
 * manager.
 */
using DevExpress.XtraVerticalGrid.Data;

namespace Solnolia.Controls.UserControls.PropertyGrid.Internal
{
    using DevExpress.XtraVerticalGrid;

    public class CustomPropertyGridControl : PropertyGridControl
    {
        private readonly CustomDataManager _dataManager;

        public CustomPropertyGridControl()
        {
            _dataManager = new CustomDataManager(this);
        }

        protected override VGridDataManager DataManager
        {
            // _dataManager is null only until the constructor body has run, for example if the
            // base constructor reads DataManager, and in that case the base manager is returned.
            get { return _dataManager ?? base.DataManager; }
        }

        public VGridDataManager VGridDataManager
        {
            get { return base.DataManager; }
        }
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
