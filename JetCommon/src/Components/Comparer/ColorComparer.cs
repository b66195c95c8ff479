/*
 * Three comparison methods for System.Drawing.Color that fit the Comparison<Color> signature: by
 * packed RGB value with higher values first, and by hue or by brightness in ascending order.
 */
using System.Drawing;

namespace Solnolia.Common.Components.Comparer
{
  public static class ColorComparer
  {
    public static int CompareColorByValue(Color c1, Color c2)
    {
      // Packs the channels as 0xRRGGBB and ignores alpha, so two colours that differ only in alpha
      // compare equal.
      int val1 = (c1.R << 16) | (c1.G << 8) | (c1.B);
      int val2 = (c2.R << 16) | (c2.G << 8) | (c2.B);

      if (val1 > val2)
        return -1;
      else if (val1 < val2)
        return 1;
      else
        return 0;
    }

    public static int CompareColorByHue(Color c1, Color c2)
    {
      float val1 = c1.GetHue();
      float val2 = c2.GetHue();

      if (val1 < val2)
        return -1;
      else if (val1 > val2)
        return 1;
      else
        return 0;
    }
    public static int CompareColorByBrightness(Color c1, Color c2)
    {
      float val1 = c1.GetBrightness();
      float val2 = c2.GetBrightness();

      if (val1 < val2)
        return -1;
      else if (val1 > val2)
        return 1;
      else
        return 0;
    }

  }
}
