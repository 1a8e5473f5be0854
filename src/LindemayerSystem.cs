/*
 * Builds and draws a Lindenmayer system. Rules are parsed from newline-separated "X=pattern" text,
 * the axiom is rewritten for the set number of generations, optional regex exchanges are applied,
 * and the resulting string is read as turtle commands that produce WPF Line shapes.
 * GetDrawingLines runs this whole pipeline on each call, so Axiom, Generations, LineLength, Angle
 * and any exchanges must be set before it. The turtle state is a cloneable position-and-heading
 * object, and '[' and ']' save and restore copies of it on a stack to form branches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace WpfLindenmayerSystemCS
{
    class LindemayerSystem
    {
        public class LindemayerSystemRule
        {
            private char pRule;
            private string pPattern;
            public LindemayerSystemRule(string StringRule)
            {
                // Only the first character of the trimmed left side becomes the rule key, while
                // the pattern keeps any spaces after '='; e.g. "F = F+F" gives 'F' and " F+F". A
                // line with no '=' or an empty left side throws.
                var split = StringRule.Trim().Split(new[] { "=" }, StringSplitOptions.None)[0].Trim();
                Rule = split[0];
                Pattern = StringRule.Trim().Split(new[] { "=" }, StringSplitOptions.None)[1];
            }
            public char Rule
            {
                get { return pRule; }
                set { pRule = value; }
            }
            public string Pattern
            {
                get { return pPattern; }
                set { pPattern = value; }
            }
        }



        private string pAxiom;
        private string pDrawingString;
        /// <summary>
        /// Regex pattern keys mapped to replacement text, applied to the grown string before it is
        /// drawn.
        /// </summary>
        private Dictionary<string, string> pExchangeAxioms = new Dictionary<string, string>();
        private Point pCurrentPoint = new Point(100, 100);
        private int pInterations = 5;
        private System.Collections.Generic.Stack<LindemayerCurrentPoint> pCurrentStackPoint =
            new System.Collections.Generic.Stack<LindemayerCurrentPoint>();
        /// <summary>
        /// Segment length in canvas units and turn angle in degrees; GetNextPoint converts the
        /// heading to radians.
        /// </summary>
        private double pLineLength = 20;
        private double pAngle = 90;
        private List<LindemayerSystemRule> pRules = new List<LindemayerSystemRule>();

        /// <summary>
        /// Brush for new lines; reset to black at the start of each drawing and changed by colour
        /// codes.
        /// </summary>
        private SolidColorBrush CurrentBrush = new SolidColorBrush();
        /// <summary>
        /// Codes "C00" to "C03" that a 'C' command followed by two characters looks up.
        /// </summary>
        System.Collections.Generic.Dictionary<string, SolidColorBrush> ColorString =
            new Dictionary<string, SolidColorBrush>();

        public LindemayerSystem(string Input)
        {
            // Every line becomes a rule, so a blank line, including a trailing one, throws in the
            // rule constructor.
            String[] sep = Input.Split(new[] { Environment.NewLine }, StringSplitOptions.None);


            //Color Black
            ColorString.Add("C00", Brushes.Black);
            //Dark Brown
            ColorString.Add("C01", Brushes.Brown);
            //Dark Green
            ColorString.Add("C02", Brushes.Green);
            //Light Green
            ColorString.Add("C03", Brushes.LightGreen);

            foreach (string line in sep)
            {
                Rules.Add(new LindemayerSystemRule(line));
            }



        }
        /// <summary>
        /// Sets my list of axiom exchanges
        /// </summary>
        /// <param name="Input"></param>
        public void SetExchangeAxioms(string Input)
        {
            // Null or empty input keeps the previous exchanges; otherwise the whole dictionary is
            // replaced. Keys and values are trimmed, and a duplicate key or a line with no '='
            // throws.
            if (string.IsNullOrEmpty(Input)) return;
            String[] sep = Input.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            var l1 = new Dictionary<string, string>();
            foreach (var item in sep)
            {
                l1.Add(item.Split(new[] { "=" }, StringSplitOptions.None)[0].Trim(), item.Split(new[] { "=" }, StringSplitOptions.None)[1].Trim());
            }
            ExchangeAxioms = l1;


        }

        #region setter /getter


        public Dictionary<string, string> ExchangeAxioms
        {
            get { return pExchangeAxioms; }
            set { pExchangeAxioms = value; }
        }

        public Point CurrentPoint
        {
            get { return pCurrentPoint; }
            set { pCurrentPoint = value; }
        }

        /// <summary>
        /// Number of rewrite passes; 0 leaves the axiom unchanged.
        /// </summary>
        public int Generations
        {
            get { return pInterations; }
            set { pInterations = value; }
        }

        public Stack<LindemayerCurrentPoint> CurrentStackPoint
        {
            get { return pCurrentStackPoint; }
            set { pCurrentStackPoint = value; }
        }

        public double LineLength
        {
            get { return pLineLength; }
            set { pLineLength = value; }
        }

        public double Angle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }

        public List<LindemayerSystemRule> Rules
        {
            get { return pRules; }
            set { pRules = value; }
        }

        public string Axiom
        {
            get { return pAxiom; }
            set { pAxiom = value; }
        }

        public string GrowString
        {
            get { return pDrawingString; }
            set { pDrawingString = value; }
        }

        #endregion


        private void Grow()
        {

            StringBuilder sbolddrawing = new StringBuilder();
            StringBuilder sbnewdrawing = new StringBuilder();

            sbolddrawing.Append(Axiom);
            sbnewdrawing.Append(Axiom);

            bool found;

            // Each pass rewrites every character of the previous pass; e.g. axiom "F", rule F=F+F
            // and two generations give "F+F" then "F+F+F+F". A null Axiom appends nothing, giving
            // an empty string.
            for (int step = 0; step < Generations; step++)
            {
                sbolddrawing.Clear();
                sbolddrawing.Append(sbnewdrawing);
                sbnewdrawing.Clear();
                for (int i = 0; i <= sbolddrawing.Length - 1; i++)
                {
                    found = false;
                    // Every rule whose key matches is applied, so two rules for the same character
                    // both append their patterns in list order; characters with no rule are copied
                    // as they are.
                    for (int j = 0; j <= Rules.Count - 1; j++)
                    {

                        if (sbolddrawing.ToString(i, 1) == Rules[j].Rule.ToString())
                        {
                            sbnewdrawing.Append(Rules[j].Pattern);
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        sbnewdrawing.Append(sbolddrawing[i]);
                    }
                }
            }
            GrowString = sbnewdrawing.ToString();
        }

        /// <summary>
        /// Process the GrowString Replacing Axioms
        /// </summary>
        private void ReplaceExchangeAxiomsInGrowString()
        {
            // Each key is compiled as a regular expression and replaces all its matches in turn,
            // so later entries act on the output of earlier ones and metacharacters in keys are
            // not literal.
            if (ExchangeAxioms.Count == 0) return;
            var l1 = GrowString;

            foreach (var item in ExchangeAxioms)
            {
                Regex reg = new Regex(item.Key);
                l1 = reg.Replace(l1, item.Value);
            }
            GrowString = l1;
        }
        /// <summary>
        /// Creates the lines in a renderable list
        /// </summary>
        /// <returns>A list of lines </returns>
        /// <remarks>
        /// Note that  it only does the grow once and can only
        /// be done when the Lindemayer System is stable
        /// </remarks>
        public List<Line> GetDrawingLines()
        {
            CurrentBrush = Brushes.Black;

            // The string is grown from Axiom on every call, so repeated calls rebuild it rather
            // than extend it.
            Grow();

            ReplaceExchangeAxiomsInGrowString();
            LindemayerCurrentPoint P1 = new LindemayerCurrentPoint();
            // The turtle starts at (200, 200) heading -90 degrees; with WPF's y axis pointing down
            // this points up the canvas.
            P1.Posision = new Point(200, 200);
            P1.CurrentAngle = -90;
            P1.LineLength = LineLength;
            LindemayerCurrentPoint P2;
            Stack<LindemayerCurrentPoint> Stk = new Stack<LindemayerCurrentPoint>();
            List<Line> Lines = new System.Collections.Generic.List<Line>();

            #region draw code
            for (int i = 0; i <= GrowString.Length - 1; i++)
            {
                // 'F' draws a segment and moves, 'f' moves without drawing; any character not
                // handled below is ignored.
                if (GrowString[i] == 'F')
                {
                    P2 = GetNextPoint(P1);
                    Lines.Add(GetLine(P1, P2));
                    P1 = (LindemayerCurrentPoint)P2.Clone();
                }
                else if (GrowString[i] == 'f')
                {
                    P1 = GetNextPoint(P1);
                }
                else if (GrowString[i] == '+')
                {
                    // Turning changes P1 in place, which is why saved states must be copies.
                    P1.CurrentAngle += Angle;
                }
                else if (GrowString[i] == '-')
                {
                    P1.CurrentAngle -= Angle;
                }
                else if (GrowString[i] == '[')
                {
                    // A clone is pushed so later turns on P1 do not alter the saved branch start;
                    // a ']' on an empty stack throws.
                    Stk.Push((LindemayerCurrentPoint)P1.Clone());
                }
                else if (GrowString[i] == ']')
                {
                    P1 = Stk.Pop();
                }
                else if (GrowString[i] == 'C')
                {
                    // The two characters after 'C' pick the brush, e.g. "C02" selects green; they
                    // are not skipped but, being unhandled, are ignored by the loop. A 'C' within
                    // the last two characters or an unknown code throws.
                    StringBuilder sbColorString = new StringBuilder();
                    sbColorString.Append("C");
                    sbColorString.Append(GrowString[i + 1]);
                    sbColorString.Append(GrowString[i + 2]);
                    CurrentBrush = ColorString[sbColorString.ToString()];

                }
            }

            #endregion

            return Lines;
        }
        /// <summary>
        /// Gets the line between 2 points
        /// </summary>
        /// <param name="P1">First point</param>
        /// <param name="P2">Second Point</param>
        /// <returns>A line</returns>
        private Line GetLine(LindemayerCurrentPoint P1, LindemayerCurrentPoint P2)
        {
            Line Ln = new Line();
            Ln.StrokeThickness = 1;
            // The brush in effect when the segment is created is used, so a colour code affects
            // every later segment until the next code.
            Ln.Stroke = CurrentBrush;
            Ln.X1 = P1.Posision.X;
            Ln.Y1 = P1.Posision.Y;
            Ln.X2 = P2.Posision.X;
            Ln.Y2 = P2.Posision.Y;
            return Ln;
        }
        /// <summary>
        /// Turtle state: position, step length and heading in degrees.
        /// </summary>
        public class LindemayerCurrentPoint : ICloneable
        {
            private Point pPosition;
            private double pLineLength;
            private double pCurrentAngle;

            public Point Posision
            {
                get { return pPosition; }
                set { pPosition = value; }
            }

            public double LineLength
            {
                get { return pLineLength; }
                set { pLineLength = value; }
            }

            public double CurrentAngle
            {
                get { return pCurrentAngle; }
                set { pCurrentAngle = value; }
            }
            public object Clone()
            {
                // A shallow copy suffices because every field is a value type, Point being a
                // struct, so the copy shares nothing with the original.
                return this.MemberwiseClone();
            }
        }
        /// <summary>
        /// Generates next point
        /// </summary>
        /// <param name="L">Current point</param>
        /// <returns>New point from current point and angle</returns>
        private LindemayerCurrentPoint GetNextPoint(LindemayerCurrentPoint L)
        {

            double x=0, y=0;

            // Steps LineLength along the heading; e.g. from (200, 200) at -90 degrees with length
            // 20, cos gives about 0 and sin -1, so the new point is about (200, 180).
            x = L.Posision.X + L.LineLength * Math.Cos(L.CurrentAngle * Math.PI / 180);
            y = L.Posision.Y + L.LineLength * Math.Sin(L.CurrentAngle * Math.PI / 180);


            Point position = new Point(x, y);
            // The result is a copy, so the input state is left unchanged.
            LindemayerCurrentPoint L1 = (LindemayerCurrentPoint)L.Clone();
            L1.Posision = position;
            return L1;
        }
    }
}
