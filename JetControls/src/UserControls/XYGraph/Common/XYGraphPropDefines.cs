using Solnolia.Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper;

namespace Solnolia.Controls.UserControls.XYGraph.Common
{
    /// <summary>
    /// Dispids of the XY graph rows in the property grid. The first five are the XYGraphDispid
    /// values; item k of the item list starts at PD_DATAITEMLIST_STARTID + k * PD_DATAITEMLIST_STEP,
    /// its X axis, Y axis and line groups follow at one, two and three PD_DATAITEM_SIZE steps, and
    /// each row of a group adds its PD_DATAITEM_PROP_* or PD_DATAITEM_SUBITEM_* offset.
    /// </summary>
    public enum XYGraphPropDefines
    {
        PD_REFRESHTAG = XYGraphDispid.RefreshTag,
        PD_NUMBEROFVERTLINES = XYGraphDispid.NumberOfVerticalLines,
        PD_NUMBEROFHORIZLINES = XYGraphDispid.NumberOfHorizontalLines,
        PD_BORDERSTYLE = XYGraphDispid.BorderStyle,
        PD_ITEMSLIST = XYGraphDispid.Items,

        PD_DATAITEMLIST_STARTID = 2000,
        PD_DATAITEMLIST_STEP = 100,
        PD_DATAITEM_SIZE = 10,

        PD_DATAITEM_PROP_MIN = 1,
        PD_DATAITEM_PROP_MAX = 2,
        PD_DATAITEM_PROP_FACTOR = 3,
        PD_DATAITEM_PROP_OFFSET = 4,

        PD_DATAITEM_SUBITEM_COLOR = 1,
        PD_DATAITEM_SUBITEM_STYLE = 2,
        PD_DATAITEM_SUBITEM_WIDTH = 3,
        PD_DATAITEM_SUBITEM_VISIBILITY = 4
    }
}
