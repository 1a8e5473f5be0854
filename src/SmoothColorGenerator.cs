using System.Collections.Generic;
using System.Windows.Media;

namespace WpfLindenmayerSystemCS
{
    /// <summary>
    /// Builds 256 colours that run from black through blue, cyan and yellow to red, 64 steps from
    /// one colour to the next, so neighbouring iteration counts get neighbouring colours.
    /// </summary>
    public class SmoothColorGenerator
    {
        private List<Color> m_ColorList = new List<Color>();

        public SmoothColorGenerator()
        {
            Color[] Stops = { Color.FromRgb(0, 0, 0), Color.FromRgb(0, 0, 255), Color.FromRgb(0, 255, 255), Color.FromRgb(255, 255, 0), Color.FromRgb(255, 0, 0) };
            for (int i = 0; i <= 255; i++)
            {
                Color From = Stops[i / 64];
                Color To = Stops[i / 64 + 1];
                double t = (i % 64) / 64.0;
                ColorList.Add(Color.FromRgb((byte)(From.R + (To.R - From.R) * t), (byte)(From.G + (To.G - From.G) * t), (byte)(From.B + (To.B - From.B) * t)));
            }
        }
        public List<Color> ColorList
        {
            get { return m_ColorList; }
            set { m_ColorList = value; }
        }
    }
}
