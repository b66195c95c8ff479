using System.Drawing;
using System.Drawing.Drawing2D;

namespace Solnolia.Common.Components.Generics;

/// <summary>
/// Small helpers shared by the views
/// </summary>
public static class StaticFunctions
{
  /// <summary>
  /// Draws the image, keeping its aspect ratio, centred into a square of size x size pixels filled
  /// with backColor. Returns null for a null image.
  /// </summary>
  public static Bitmap ScaleToFixedSize(this Image image, int size, Color backColor)
  {
    if (image == null)
      return null;

    var result = new Bitmap(size, size);
    float scale = System.Math.Min((float)size / image.Width, (float)size / image.Height);
    int width = (int)(image.Width * scale);
    int height = (int)(image.Height * scale);
    using (var g = Graphics.FromImage(result))
    {
      g.Clear(backColor);
      g.InterpolationMode = InterpolationMode.HighQualityBicubic;
      g.DrawImage(image, (size - width) / 2, (size - height) / 2, width, height);
    }
    return result;
  }
}
