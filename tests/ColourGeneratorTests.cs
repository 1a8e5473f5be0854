/*
 * Checks the hex colour strings that ColourGenerator.NextColour hands out in turn, and that
 * PatternGenerator.NextPattern throws on a negative index.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace WpfLindenmayerSystemCS.Tests
{
    /// <summary>
    /// The unique colours that FillInColorList asks ColourGenerator for, and that the Kronecker
    /// and DLA tabs draw with.
    /// </summary>
    public class ColourGeneratorTests
    {
        [Fact]
        public void FirstColoursFollowThePatternsAndTheIntensityTree()
        {
            ColourGenerator C = new ColourGenerator();
            List<string> Colours = new List<string>();
            for (int I = 0; I <= 14; I++)
            {
                Colours.Add(C.NextColour());
            }
            // After seven full-intensity patterns, 80 (128, the intensity tree's root) starts the
            // next round.
            Assert.Equal(new[] { "FF0000", "00FF00", "0000FF", "FFFF00", "FF00FF", "00FFFF", "FFFFFF", "800000" }, Colours.GetRange(0, 8));
            // C0 is 192, the root's ChildA (128 + 64).
            Assert.Equal("C00000", Colours[14]);
        }

        [Fact]
        public void TheColoursOfTheListAreSixDigitsAndAllDifferent()
        {
            ColourGenerator C = new ColourGenerator();
            HashSet<string> Colours = new HashSet<string>();
            for (int I = 0; I <= 895; I++)
            {
                string Colour = C.NextColour();
                Assert.Equal(6, Colour.Length);
                // HashSet.Add returns false for a repeat, so any duplicate among the 896 colours
                // fails here.
                Assert.True(Colours.Add(Colour), Colour + " came twice");
            }
        }

        [Fact]
        public void ANegativePatternIndexThrows()
        {
            // xUnit's Assert.Throws passes only for exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => PatternGenerator.NextPattern(-1));
        }
    }
}
