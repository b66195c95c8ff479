/*
 * A super tool tip whose view info sets the content margins of the tool-tip window skin element to
 * zero for its look and feel, leaving no padding around the content. Clone keeps the subclass by
 * creating a new instance and assigning this one's settings to it.
 */
namespace Solnolia.Controls.DevExpressExtensions.Utils
{
    using DevExpress.Skins;
    using DevExpress.Utils;
    using DevExpress.Utils.ViewInfo;

    public class SuperToolTipWithoutMargins : SuperToolTip
    {
        protected override BaseToolTipItemViewInfo CreateViewInfo()
        {
            var viewInfo = base.CreateViewInfo() as ToolTipContainerViewInfo;
            if (viewInfo != null)
            {
                SkinElement skin = CommonSkins.GetSkin(viewInfo.LookAndFeel)[CommonSkins.SkinToolTipWindow];
                skin.ContentMargins.All = 0;
            }

            return viewInfo;
        }

        public override object Clone()
        {
            var newToolTip = new SuperToolTipWithoutMargins();
            newToolTip.Assign(this);
            return newToolTip;
        }
    }
}
