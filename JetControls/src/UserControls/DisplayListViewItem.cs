/*
 * Presents a display template as a list-view item whose large icon is a thumbnail stored in the
 * same folder as the template's file. The static constructor builds one shared 64x64 ImageList and
 * seeds it with the scaled fallback "no display" bitmap. CreateDisplayListViewItem loads and
 * scales the thumbnail when the file exists. It appends the thumbnail to that shared list and
 * hands the resulting index to the private constructor. UCDisplayListView sets the same ImageList
 * as its LargeImageList so these indexes resolve to the right pictures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.Components.Generics;
using Solnolia.Controls.Statics;
using Solnolia.Controls.Properties;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls
{
[ComVisible(false)]
public class DisplayListViewItem : ListViewItem, IDisposable
{
    //==============================================================================================
    // Static / Const members
    //==============================================================================================
    public static readonly int               m_MaxImageSize     = 64;
    /// <summary>
    /// Fallback images indexed by the StaticListViewImages enum; they are the first entries added
    /// to m_ImageList.
    /// </summary>
    public static readonly Bitmap[]          m_StaticListViewImages = null;
    public static readonly StringBuilder     m_ToolTipStringBuilder = null;
    /// <summary>
    /// Shared by every item; each created thumbnail is appended, so the list grows with every item
    /// built.
    /// </summary>
    public static readonly ImageList         m_ImageList = null;
    public static readonly Color             m_ControlBackgroundColor = Color.White;
    /// <summary>
    /// Returns null for a null template. The template is locked while its file name and icon name
    /// are read.
    /// </summary>
    public static DisplayListViewItem CreateDisplayListViewItem(JVDisplayTemplate display)
    {
        if (display == null) return null;
        
        try
        {
            lock (display)
            {
                int imageIndex = -1;
                Bitmap thumbnail = null;

                // The thumbnail is expected in the directory of display.FullFileName under the
                // name LargeIconName.
                string thumbnailPath = Path.GetDirectoryName(display.FullFileName) + @"\" + display.LargeIconName;
                if (File.Exists(thumbnailPath))
                {
                    thumbnail = (Bitmap)Image.FromFile(thumbnailPath);
                    // Scaled to m_MaxImageSize on a white background so it matches the ImageList's
                    // fixed 64x64 size.
                    thumbnail = StaticFunctions.ScaleToFixedSize(thumbnail, m_MaxImageSize, m_ControlBackgroundColor);
                    imageIndex = m_ImageList.Images.Add(thumbnail, Color.Empty);
                }

                // Without a thumbnail file, the item points at the preloaded fallback image
                // instead.
                if (imageIndex < 0) imageIndex = (int)StaticListViewImages.NoImage;

                return (new DisplayListViewItem(display, imageIndex, thumbnail));
            }
        }
        catch (Exception ex)
        {
            // Any failure, including an unreadable image file, is rethrown as an
            // ApplicationException whose message carries the full original exception text.
            throw new ApplicationException("Unknown Error while creating of an JVListViewItem!\r\n" +
                                           "See inner Exception for Details\r\n" +
                                           ex.ToString());
        }
    }

    //==============================================================================================
    // Constructor / Destructor
    //==============================================================================================
    static DisplayListViewItem()
    {
        m_StaticListViewImages = new Bitmap[1];
        {
            // Resources.NoDisplayImage is scaled once here and shared by all items that have no
            // thumbnail.
            m_StaticListViewImages[(int)StaticListViewImages.NoImage] = StaticFunctions.ScaleToFixedSize(Resources.NoDisplayImage, m_MaxImageSize, Color.White);
        }

        //Create the image list & Insert all loaded images
        m_ImageList = new ImageList();
        {
            m_ImageList.ImageSize = new Size(m_MaxImageSize, m_MaxImageSize);
            m_ImageList.ColorDepth = ColorDepth.Depth16Bit;
            // The static images are added first and in array order, so their list positions follow
            // the array positions.
            m_ImageList.Images.AddRange(m_StaticListViewImages);
        }
        m_ToolTipStringBuilder = new StringBuilder(50);
    }

    private DisplayListViewItem()
    {}
    /// <summary>
    /// The base constructor sets the display name as the item text and imageIndex as its index into
    /// the list view's image list.
    /// </summary>
    private DisplayListViewItem(JVDisplayTemplate display, int imageIndex, Bitmap image) : base(display.Name, imageIndex)
    {
        m_DisplayTemplate = display;
        m_Image = (image == null) ? m_StaticListViewImages[(int)StaticListViewImages.NoImage]  : image;
        
        Name = display.Name;
    }
    private System.Drawing.Image     m_Image;
    private JVDisplayTemplate        m_DisplayTemplate;

    //==============================================================================================
    // Destructor
    //==============================================================================================
    private bool m_Disposed = false;
    /// <summary>
    /// Only records the disposed state reported by IsDisposed; the item holds the shared images and
    /// does not release them.
    /// </summary>
    public void Dispose()
    {
        if (!m_Disposed)
        {
            m_Disposed = true;
        }
    }

    //==============================================================================================
    // Properties
    //==============================================================================================
    public JVDisplayTemplate DisplayTemplate
    {
        get { return m_DisplayTemplate; }
    }

    public bool IsDisposed
    {
        get { return m_Disposed; }
    }

}
}
