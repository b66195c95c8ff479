/*
 * Shows a grayscale copy of its image while disabled and the original once enabled. The static
 * constructor hooks change callbacks onto the inherited IsEnabled and Source properties, and both
 * route to ApplyGrayScaleImage. That method swaps Source between the original bitmap and a
 * FormatConvertedBitmap wrapping it. Setting Source there fires the Source callback again, and the
 * type checks at its start end that nested call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Solnolia.Controls.ViewClasses.Wpf
{
    /// <summary>
    /// Interaction logic for AutoGrayableImage.
    /// </summary>
    public class AutoGrayableImage : Image
    {
        #region Construction
        static AutoGrayableImage()
        {
            // Register Dependency Property for binding
            IsEnabledProperty.OverrideMetadata(typeof(AutoGrayableImage),
                new FrameworkPropertyMetadata(true,OnAutoGrayScaleImageIsEnabledPropertyChanged));

            SourceProperty.OverrideMetadata(typeof(AutoGrayableImage),
                new FrameworkPropertyMetadata(null,OnAutoGrayScaleImageSourcePropertyChanged));
        }

        #endregion

        #region Methods
        /// <summary>
        /// Yields the image only for an AutoGrayableImage that has a Source, so both callbacks
        /// ignore empty images.
        /// </summary>
        protected static AutoGrayableImage GetImageWithSource(DependencyObject source)
        {
            // check for null/empty source
            var autoGrayScaleImg = source as AutoGrayableImage;
            if (autoGrayScaleImg == null) return null;
            if (autoGrayScaleImg.Source == null) return null;
            return autoGrayScaleImg;
        }

        protected static void OnAutoGrayScaleImageSourcePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            var autoGrayScaleImg = GetImageWithSource(source);
            if (autoGrayScaleImg != null)
                ApplyGrayScaleImage(autoGrayScaleImg, autoGrayScaleImg.IsEnabled); 
        }

        protected static void OnAutoGrayScaleImageIsEnabledPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            var autoGrayScaleImg = GetImageWithSource(source);
            if (autoGrayScaleImg != null)
            {
                bool isEnabled = Convert.ToBoolean(args.NewValue);
                ApplyGrayScaleImage(autoGrayScaleImg, isEnabled); 
            }
        }

        protected static void ApplyGrayScaleImage(AutoGrayableImage autoGrayScaleImg, bool isEnabled)
        {
            // Any exception from loading or conversion is swallowed, leaving whatever Source and
            // mask were assigned before it.
            try
            {
                if (isEnabled == false)
                {
                    // A FormatConvertedBitmap source counts as already gray; this also ends the
                    // nested call caused by the Source assignment below.
                    if (autoGrayScaleImg.Source is FormatConvertedBitmap)
                    { return; } // already mak as gray

                    
                    BitmapSource bmpsource = null;
                    if (autoGrayScaleImg.Source is BitmapSource)
                    {
                        bmpsource = (BitmapSource)autoGrayScaleImg.Source;
                    }
                    else
                    {
                        // A source that is not a bitmap is reloaded from its ToString text as a
                        // URI.
                        bmpsource = new BitmapImage(new Uri(autoGrayScaleImg.Source.ToString()));
                    }

                    // Gray32Float has no alpha channel, so the OpacityMask built from the original
                    // bitmap keeps transparent areas transparent.
                    FormatConvertedBitmap greyBitmap = new FormatConvertedBitmap(bmpsource,
                                                                                 PixelFormats.Gray32Float,
                                                                                 null,
                                                                                 0);

                    autoGrayScaleImg.Source = greyBitmap;
                    autoGrayScaleImg.OpacityMask = new ImageBrush(((FormatConvertedBitmap)autoGrayScaleImg.Source).Source);
                }
                else
                {
                    if (autoGrayScaleImg.Source is FormatConvertedBitmap)
                    {
                        // Restores the wrapped original, which also unwraps a
                        // FormatConvertedBitmap the caller assigned. The nested Source callback
                        // sees a plain BitmapSource and returns, then this call clears the mask.
                        autoGrayScaleImg.Source = ((FormatConvertedBitmap)autoGrayScaleImg.Source).Source;
                    }
                    else
                    if (autoGrayScaleImg.Source is BitmapSource)
                    {
                        // The source is already the original bitmap, so the mask is left as it is.
                        return;
                    }

                    autoGrayScaleImg.OpacityMask = null;
                }
            }
            catch (Exception)
            {}

        }

        #endregion
    }
}
