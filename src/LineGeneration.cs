using System;

namespace WpfLindenmayerSystemCS
{
    /// <summary>
    /// Yields six-digit hex colour strings with no leading '#'. Index 0 gives "FF0000", 1 gives
    /// "00FF00" and 6 gives "FFFFFF". Index 7 gives "800000" because the intensity drops to the
    /// next level.
    /// </summary>
    public class ColourGenerator
    {

        /// <summary>
        /// The index into the list of colours
        /// </summary>
        private int index = 0;
        /// <summary>
        /// The colour intensity generator
        /// </summary>
        private IntensityGenerator intensityGenerator = new IntensityGenerator();

        /// <summary>
        /// Both generators get the same index, so each intensity is used for seven colours in a
        /// row, one per pattern.
        /// </summary>
        public string NextColour()
        {
            string result = string.Format(PatternGenerator.NextPattern(this.index), this.intensityGenerator.NextIntensity(this.index));
            this.index++;
            return result;
        }
    }


    /// <summary>
    /// Provides a sequence of colour intensity format strings
    /// </summary>
    public class PatternGenerator
    {
        /// <summary>
        /// Gets the next colour pattern.
        /// </summary>
        /// <returns>The pattern</returns>
        public static string NextPattern(int index)
        {
            // A negative index gives a negative remainder and reaches the exception.
            switch (index % 7)
            {
                case 0:
                    return "{0}0000";
                case 1:
                    return "00{0}00";
                case 2:
                    return "0000{0}";
                case 3:
                    return "{0}{0}00";
                case 4:
                    return "{0}00{0}";
                case 5:
                    return "00{0}{0}";
                case 6:
                    return "{0}{0}{0}";
                default:
                    throw new Exception("Math error");
            }
        }
    }


    /// <summary>
    /// A generator for colour intensity HEX strings that starts at 255
    /// and then walks a tree of intensities beginning at 128
    /// </summary>
    public class IntensityGenerator
    {
        /// <summary>
        /// The graph walker that keeps track of walking a tree of color strengths 128, 192, 64, 224, 160, 32, 96...
        /// </summary>
        private IntensityValueWalker walker;
        /// <summary>
        /// The current colour intensity
        /// </summary>
        private int current;

        /// <summary>
        /// Returns the next colour intensity in its sequence as a HEX string
        /// </summary>
        /// <param name="index">The index at which the colour intensity sequence should be reset</param>
        /// <returns>The colour intensity to use in next format replacement in the pattern string</returns>
        public string NextIntensity(int index)
        {
            string result;
            // Index 0 resets the intensity but not the walker, so after a restart the walker
            // carries on from where it stopped.
            if (index == 0)
            {
                current = 255;
            }
            else if (index % 7 == 0)
            {
                // The first multiple of 7 takes the walker's starting value, 128, without
                // advancing.
                if (this.walker == null)
                {
                    this.walker = new IntensityValueWalker();
                }
                else
                {
                    this.walker.MoveNext();
                }
                current = this.walker.Current.Value;
            }
            result = current.ToString("X");
            // Values below 16 give one hex digit; padding keeps every slot two digits wide, so 8
            // becomes "08".
            if (result.Length == 1)
            {
                result = "0" + result;
            }
            return result;
        }
    }
}
