using System.Windows;
using System.Windows.Media;

namespace Lighting.Controls
{
    /// <summary>
    /// The settings of one lighting zone and the preview stop that shows it.
    /// </summary>
    public class ColorfulLightingData
    {
        /// <summary>
        /// the zone's preview colour in the picture
        /// </summary>
        public GradientStop LightingAreaColor { set; get; }

        /// <summary>
        /// R, G and B picked on the colour wheel
        /// </summary>
        public byte[] ColorRGB { get; } = new byte[3];

        /// <summary>
        /// 0..100, the slider's value
        /// </summary>
        public int Lightness { set; get; }

        /// <summary>
        /// A field, since its X and Y are set one at a time.
        /// </summary>
        public Point PointAtColorWheel;
    }
}
