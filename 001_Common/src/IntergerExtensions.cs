namespace Common
{
    public static class IntergerExtensions
    {
        /// <summary>
        /// Group separator and symbol come from the current culture; 1234567 gives "1,234,567"
        /// under en-US, and 0 gives "0".
        /// </summary>
        public static string ToStringWithComma(this int value)
        {
            return value.ToString("#,0");
        }

        /// <summary>
        /// Device-independent units (1/96 inch) to the screen's pixels, by the scale of the
        /// program's windows: at 144 dpi 100 gives 150.
        /// </summary>
        public static int FromDpiPixelsToPixels(this int value)
        {
            var source = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<System.Windows.Interop.HwndSource>(System.Windows.PresentationSource.CurrentSources));
            double scale = source?.CompositionTarget?.TransformToDevice.M11 ?? 1;
            return (int)System.Math.Round(value * scale);
        }
    }
}
