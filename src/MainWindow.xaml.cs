/*
 * Draws several kinds of fractals in a WPF window: escape-time and Newton-type images of the
 * complex plane, a fern from randomly chosen affine maps, L-system line drawings,
 * Kronecker-product patterns, diffusion-limited aggregation and a golden-angle sunflower.
 * Window_Loaded fills the combo boxes and both color lists. Choosing an item copies preset values
 * into text boxes, and the button handlers then parse those boxes. The complex-plane images,
 * Kronecker patterns and DLA grids become pixels through the CreateBitmap overloads, which use
 * each cell value as an index into SmoothColorList or UniqueColorList, so those lists must be
 * filled before any such drawing. The view rectangle of the complex plane is kept only in the
 * xmin/xmax/ymin/ymax text boxes, which the zoom handlers rewrite before they redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace WpfLindenmayerSystemCS
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Index chosen in cmbSelectSet, in the order Window_Loaded builds that list: 0 Mandelbrot,
        /// 1 Julia, 2 Newton, 3 Burning ship, 4 Nova. DrawMAndelbrotJuliaSet branches on it, and
        /// any other value draws nothing.
        /// </summary>
        private int SelectedSet = 0;
        /// <summary>
        /// Canvas positions where a zoom drag starts and ends, in the canvas's own pixel
        /// coordinates; MandelbrotCanvas_MouseUp turns them into plane coordinates.
        /// </summary>
        private Point StartPoint = new Point();
        private Point EndPoint = new Point();
        /// <summary>
        /// One string array per row of the current IFS table, shown in lstIFS; Bind replaces the
        /// whole list each time a fern is chosen.
        /// </summary>
        private ArrayList L = new ArrayList();
        /// <summary>
        /// Preset L-systems, one string each with comma-separated fields: axiom, angle,
        /// generations, line length, rules, exchange rules and name. FillLindemayerFields reads the
        /// fields in that order, so no field may contain a comma.
        /// </summary>
        private List<string> Listing = new List<string>();
        /// <summary>
        /// Shared generator for the DLA start points and steps; btnDrawFern_Click declares its own
        /// local generator instead.
        /// </summary>
        private Random Rand = new Random();
        /// <summary>
        /// Index 0 is black, 1 is white, and the generated colors follow; used where a cell value
        /// is a category, as in DLA and Kronecker grids.
        /// </summary>
        private List<Color> UniqueColorList = new List<Color>();
        /// <summary>
        /// Indexed by iteration count for the complex-plane images, so it must hold at least MaxIt
        /// + 2 entries for the escape-time sets.
        /// </summary>
        private List<Color> SmoothColorList = new List<Color>();
        /// <summary>
        /// Four affine maps, one per row: columns 0 to 5 hold a, b, c, d, e, f for x' = a·x + b·y +
        /// e and y' = c·x + d·y + f, and column 6 holds a weight. Column 7 stays 0 for every
        /// preset.
        /// </summary>
        private double[,] UsedFern = new double[4, 8];
        /// <summary>
        /// Matches a signed decimal with an optional upper-case exponent such as "E+05", as long as
        /// no i, digit, dot or E follows it; this keeps it from taking the number in front of an
        /// "i".
        /// </summary>
        private string Real = "(?<!([E][+-][0-9]+))([-]?\\d+\\.?\\d*([E][+-][0-9]+)?(?!([i0-9.E]))|[-]?\\d*\\.?\\d+([E][+-][0-9]+)?)(?![i0-9.E])";
        /// <summary>
        /// Matches a signed decimal followed directly by "i", or an "i" with an optional number and
        /// exponent before it; GenerateComplexNumberFromString tries it after Real.
        /// </summary>
        private string Img = "(?<!([E][+-][0-9]+))" +
                "([-]?\\d+\\.?\\d*([E][+-][0-9]+)?" +
                "(?![0-9.E])(?:i)" +
                "|([-]?\\d*\\.?\\d+)?([E][+-][0-9]+)?\\s*(?:i)(?![0-9.E]))";

        /// <summary>
        /// The order matters. Listing is filled before the combo box is bound to it. Each
        /// SelectedIndex = 0 raises a SelectionChanged handler that copies the first preset into
        /// its text boxes.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadLindemayerComboBoxValues();
            Binding Bin = new Binding();
            Bin.Source = Listing;
            Bin.Converter = new StringConverter();
            // Listing is a plain List, so only entries already added at this point appear in the
            // combo box.
            cmbStoredLsystemFrectals.SetBinding(ComboBox.ItemsSourceProperty, Bin);
            // Raises cmbStoredLsystemFrectals_SelectionChanged, which copies the first preset into
            // the L-system text boxes.
            cmbStoredLsystemFrectals.SelectedIndex = 0;
            List<string> ListSets = new List<string>();
            ListSets.Add("Mandelbrot set");
            ListSets.Add("Julia set");
            ListSets.Add("Newton set");
            ListSets.Add("Burning ship");
            ListSets.Add("Nova fractal");
            cmbSelectSet.ItemsSource = ListSets;
            cmbSelectSet.SelectedIndex = 0;
            List<string> JuliaExamples = new List<string>();
            JuliaExamples.Add("Example 1 = -0,74543 + 0,11301i");
            JuliaExamples.Add("Example 2 = -0,9 + 0,12i");
            JuliaExamples.Add("Example 3 = -0,12256117 + 0,74486177i");
            cmbJuliaSetExample.ItemsSource = (JuliaExamples);
            // Raises cmbJuliaSetExample_SelectionChanged, which writes the first example's
            // constant into txtJuliaEquation.
            cmbJuliaSetExample.SelectedIndex = 0;
            // Fills both color lists that every CreateBitmap call indexes into.
            FillInColorList();
            // Setting the fern combo's index inside this call loads the first fern's coefficients
            // into UsedFern.
            LoadPreCalculatedFerns();
        }

        private void cmbSelectSet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the selection is cleared the index is -1, and the previous SelectedSet is kept.
            if (cmbSelectSet.SelectedIndex != -1)
            {
                SelectedSet = cmbSelectSet.SelectedIndex;
            }
        }

        /// <summary>
        /// Writes the constant with comma decimals; GenerateComplexNumberFromString turns commas
        /// into dots before parsing, so either form works.
        /// </summary>
        private void cmbJuliaSetExample_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbJuliaSetExample.SelectedIndex == 0)
            {
                txtJuliaEquation.Text = "-0,74543 + 0,11301i";
            }
            else if (cmbJuliaSetExample.SelectedIndex == 1)
            {
                txtJuliaEquation.Text = "-0,9 + 0,12i";
            }
            else if (cmbJuliaSetExample.SelectedIndex == 2)
            {
                txtJuliaEquation.Text = "-0,12256117 + 0,74486177i";
            }
        }

        /// <summary>
        /// Renders the chosen set on a 400 × 400 grid over the view read from the text boxes. Pixel
        /// column c maps to x0 = xmin + c·dx and row r to y0 = ymin + r·dy, so row 0 is ymin at the
        /// top of the image. For example, with the view -2..2, dx = 4 / 399 ≈ 0.01003, and both
        /// ends of the range are sampled. Each branch fills A[r, c] with a color index and sets the
        /// image as the canvas background.
        /// </summary>
        private void DrawMAndelbrotJuliaSet()
        {
            double xmin, xmax, ymin, ymax = 0;
            // Commas become dots before parsing with the invariant culture, so "0,5" and "0.5"
            // both read as one half.
            xmin = double.Parse(txtXmin.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            xmax = double.Parse(txtXmax.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            ymin = double.Parse(txtYmin.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            ymax = double.Parse(txtYmax.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            if (SelectedSet == 0)
            {
                /// BEGIN code for Mandelbrot Set BEGIN
                int r = 0;
                int c = 0;
                int R, C, MaxIt;
                //  Image size (pixels)
                R = 400;
                C = 400;
                MaxIt = 200;
                int Bailout;
                Bailout = 2;
                // First index is the row (y) and second the column (x); the int overload of
                // CreateBitmap lays pixels out the same way.
                int[,] A = new int[R, C];
                double r0;
                double dx, dy, x0, y0 = 0;
                //'compute pixel width and height
                r0 = 0;
                dx = (xmax - xmin) / (R - 1);
                dy = (ymax - ymin) / (C - 1);
                for (c = 0; c < R; c++)
                {
                    for (r = 0; r < C; r++)
                    {

                        int k = 0;
                        System.Numerics.Complex Z = new System.Numerics.Complex();
                        System.Numerics.Complex C1 = new System.Numerics.Complex();
                        double r1;
                        x0 = xmin + c * dx;
                        y0 = ymin + r * dy;
                        Z = new System.Numerics.Complex(x0, y0);
                        C1 = new System.Numerics.Complex(x0, y0);
                        r0 = 0;
                        // Because of k <= MaxIt, up to MaxIt + 1 = 201 steps run; the loop stops
                        // early once |Z| is no longer below 2.
                        while ((k <= MaxIt) && (r0 < Bailout))
                        {
                            // Z starts at c rather than 0, so the first pass here already gives
                            // the second term of z → z² + c.
                            Z = System.Numerics.Complex.Pow(Z, 2) + C1;
                            r1 = System.Numerics.Complex.Abs(Z);
                            k += 1;
                            r0 = r1;
                        }
                        // Escaped pixels store their step count as the color index, and pixels
                        // still bounded after 201 steps store 0. For example, c = 2: Z = 2² + 2 =
                        // 6 after one step, so k = 1 and the pixel gets color 1.
                        if (r0 > Bailout)
                        {
                            A[r, c] = k;
                        }
                        else
                        {
                            A[r, c] = 0;
                        }
                    }
                }

                ImageBrush br = new ImageBrush();
                br.ImageSource = CreateBitmap(A, R, C, true);
                MandelbrotCanvas.Background = br;
                /// END code for Mandelbrot Set END
            }
            else if (SelectedSet == 1)
            {
                /// BEGIN code for Julia Set BEGIN
                System.Numerics.Complex CSet = GenerateComplexNumberFromString(txtJuliaEquation.Text);
                int r = 0;
                int c = 0;
                int R, C, MaxIt;
                R = 400;
                C = 400;
                MaxIt = 200;
                int Bailout;
                // Compared with x² + y², the squared modulus, so this is the same limit as |z| <
                // 2.
                Bailout = 4;
                int[,] A = new int[R, C];
                double r0, x_old, y_old, Cx, Cy;
                double dx, dy, x0, y0 = 0;
                r0 = 0;
                Cx = CSet.Real;
                Cy = CSet.Imaginary;
                dx = (xmax - xmin) / (R - 1);
                dy = (ymax - ymin) / (C - 1);
                for (c = 0; c < R; c++)
                {
                    for (r = 0; r < C; r++)
                    {
                        int k = 0;
                        x0 = xmin + c * dx;
                        y0 = ymin + r * dy;
                        r0 = 0;
                        while ((k <= MaxIt) && (r0 < Bailout))
                        {
                            // z² + c worked out in real parts: (x + iy)² = x² − y² + 2xy·i. The
                            // old values are needed because x0 is overwritten before y0 is
                            // computed.
                            x_old = x0;
                            y_old = y0;
                            x0 = (x_old * x_old) - (y_old * y_old) + Cx;
                            y0 = 2 * x_old * y_old + Cy;
                            r0 = x0 * x0 + y0 * y0;
                            k += 1;
                        }
                        // Every pixel stores k, so points that never escape get 201 rather than 0.
                        A[r, c] = k;
                    }
                }

                ImageBrush br = new ImageBrush();
                br.ImageSource = CreateBitmap(A, R, C, true);
                MandelbrotCanvas.Background = br;
                /// END code for Julia Set End
            }
            else if (SelectedSet == 2)
            {
                /// BEGIN code for Newton Set BEGIN
                int c = 0;
                int R, C, MaxIt;
                R = 400;
                C = 400;
                MaxIt = 50;
                int[,] A = new int[R, C];
                double dy = 0;
                double dx;
                Complex CNew = new Complex();
                dx = (xmax - xmin) / (R - 1);
                dy = (ymax - ymin) / (C - 1);
                int k = 0;
                for (c = 0; c < R; c++)
                {
                    for (int r = 0; r < C; r++)
                    {
                        k = 0;
                        double x0 = xmin + c * dx;
                        double y0 = ymin + r * dy;
                        Complex CSet = new Complex(x0, y0);
                        bool CalcBol = true;
                        while (CalcBol)
                        {
                            // Newton step z − f(z)/f'(z), with f' taken from the difference
                            // quotient in DerivateNewtonFractalFuntion.
                            CNew = CSet - (NewtonFractalFuntion(CSet) / DerivateNewtonFractalFuntion(CSet));
                            k += 1;
                            double d = Complex.Abs(CNew - CSet);
                            // Converged once a step moves less than 1e-5.
                            if (d < 0.00001)
                            {
                                // The phase of the root lies in (−π, π], so truncating it and
                                // adding 3 gives an index from 0 to 6. The root 1 has phase 0 and
                                // gives 3, and the roots at phase ±2.094 give 5 and 1, so the
                                // three roots get three colors.
                                k = Convert.ToInt32(Math.Truncate(CNew.Phase) + 3);
                                CalcBol = false;
                            }
                            else
                            {
                                CSet = CNew;
                            }
                            // With no convergence, k reaches 51, which is also a valid color
                            // index.
                            if (k > MaxIt)
                            {
                                CalcBol = false;
                            }
                        }
                        A[r, c] = k;
                    }
                }
                ImageBrush br = new ImageBrush();
                br.ImageSource = CreateBitmap(A, R, C, true);
                MandelbrotCanvas.Background = br;
                /// END code for Newton Set END
            }
            else if (SelectedSet == 3)
            {
                /// BEGIN code for BurningShip BEGIN
                int r = 0;
                int c, R, C, MaxIt = 0;
                int Bailout;
                Bailout = 2;
                R = 400;
                C = 400;
                MaxIt = 200;
                // Sized 401 × 401, but only the first 400 rows and columns are filled and read by
                // CreateBitmap.
                int[,] A = new int[R + 1, C + 1];
                double r0 = 0;
                double dx = 0, dy = 0, x0 = 0, y0 = 0;
                dx = (xmax - xmin) / (R - 1);
                dy = (ymax - ymin) / (C - 1);
                int k = 0;
                for (c = 0; c < R; c++)
                {
                    for (r = 0; r < C; r++)
                    {
                        k = 0;
                        Complex CSet = new Complex();
                        Complex Cn = new Complex();
                        x0 = xmin + c * dx;
                        y0 = ymin + r * dy;
                        CSet = 0;
                        Cn = new Complex(x0, y0);
                        r0 = 0;
                        while ((k <= MaxIt) && (r0 < Bailout))
                        {
                            // Takes the absolute value of both parts before squaring; this folding
                            // is what sets the Burning ship apart from the Mandelbrot iteration.
                            CSet = Complex.Pow(new Complex(Math.Abs(CSet.Real), Math.Abs(CSet.Imaginary)), 2) + Cn;
                            r0 = Complex.Abs(CSet);
                            k += 1;
                        }
                        // As with Mandelbrot, only escaped points keep their step count, and
                        // bounded ones get 0.
                        if (r0 > Bailout)
                        {
                            A[r, c] = k;
                        }
                        else
                        {
                            A[r, c] = 0;
                        }
                    }
                }
                ImageBrush br = new ImageBrush();
                br.ImageSource = CreateBitmap(A, R, C, true);
                MandelbrotCanvas.Background = br;
                /// END code for BurningShip END
            }
            else if (SelectedSet == 4)
            {
                /// BEGIN code for Nova Fractal BEGIN
                int c, R, C, MaxIt;
                R = 400;
                C = 400;
                MaxIt = 50;
                // Sized 401 × 401, but only the first 400 × 400 cells are used.
                int[,] A = new int[R + 1, C + 1];
                double x0, y, dx, dy = 0;
                dx = (xmax - xmin) / (R - 1);
                dy = (ymax - ymin) / (C - 1);
                Complex Z0 = new Complex(), Z = new Complex(), Cj = new Complex();
                Complex V = new Complex();
                int k = 0;
                // The Nova constant is read from the same text box as the Julia constant.
                Cj = GenerateComplexNumberFromString(txtJuliaEquation.Text);
                // Factor on the Newton step; at 1 the full step is taken.
                V = new Complex(1, 0);
                for (c = 0; c < R; c++)
                {
                    for (int r = 0; r < C; r++)
                    {
                        k = 0;
                        x0 = xmin + c * dx;
                        y = ymin + r * dy;
                        Z0 = new Complex(x0, y);
                        while (k <= MaxIt)
                        {
                            // Newton step for z³ − 1 with the constant added after each step.
                            Z = Z0 - V * (NewtonFractalFuntion(Z0) / DerivateNewtonFractalFuntion(Z0)) + Cj;
                            k += 1;
                            // Stops when the step is shorter than 1e-4; otherwise k reaches 51 and
                            // the loop ends through its own condition.
                            if (Complex.Abs(Z - Z0) < 0.0001)
                            {
                                break;
                            }
                            Z0 = Z;
                        }
                        A[r, c] = k;
                    }
                }
                ImageBrush br = new ImageBrush();
                br.ImageSource = CreateBitmap(A, R, C, true);
                MandelbrotCanvas.Background = br;
                /// END code for Nova Fractal END
            }
        }

        /// <summary>
        /// f(z) = z³ − 1, whose roots are the three cube roots of unity.
        /// </summary>
        private Complex NewtonFractalFuntion(Complex CC)
        {
            return Complex.Pow(CC, 3) - 1;
        }

        /// <summary>
        /// Difference quotient (f(z + h) − f(z)) / h with the complex step h = 1e-10·(1 + i). For a
        /// function like z³ − 1 this approaches 3z² from any direction.
        /// </summary>
        private Complex DerivateNewtonFractalFuntion(Complex CC)
        {
            Complex DerivateNewtonAproxinator = new Complex(Math.Pow(10, -10), Math.Pow(10, -10));
            return (NewtonFractalFuntion(CC + DerivateNewtonAproxinator) - NewtonFractalFuntion(CC)) / DerivateNewtonAproxinator;
        }

        /// <summary>
        /// Resets the view to the square −2..2 on both axes and redraws.
        /// </summary>
        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            txtXmax.Text = 2.ToString();
            txtXmin.Text = (-2).ToString();
            txtYmax.Text = 2.ToString();
            txtYmin.Text = (-2).ToString();
            DrawMAndelbrotJuliaSet();
        }

        private void btnDrawSet_Click(object sender, RoutedEventArgs e)
        {
            DrawMAndelbrotJuliaSet();
        }

        private void MandelbrotCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only stores the corner; the zoom happens when the button is released.
            StartPoint = e.GetPosition(MandelbrotCanvas);
        }

        private void MandelbrotCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Converts the drag rectangle from canvas pixels to plane coordinates, squares it,
            // writes it to the text boxes and redraws.
            EndPoint = e.GetPosition(MandelbrotCanvas);
            double xmin, xmax, ymin, ymax = 0;
            xmin = double.Parse(txtXmin.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            xmax = double.Parse(txtXmax.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            ymin = double.Parse(txtYmin.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            ymax = double.Parse(txtYmax.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            // Linear map from pixel to plane. For example, on a canvas 400 wide showing −2..2,
            // pixel 100 maps to 100·4/400 − 2 = −1.
            txtXmin.Text = (StartPoint.X * (xmax - xmin) / (MandelbrotCanvas.Width) + xmin).ToString();
            txtYmin.Text = (StartPoint.Y * (ymax - ymin) / (MandelbrotCanvas.Height) + ymin).ToString();
            txtXmax.Text = (EndPoint.X * (xmax - xmin) / (MandelbrotCanvas.Width) + xmin).ToString();
            txtYmax.Text = (EndPoint.Y * (ymax - ymin) / (MandelbrotCanvas.Height) + ymin).ToString();
            // Reads back the values just written, so later steps use exactly what the text boxes
            // hold.
            xmin = double.Parse(txtXmin.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            xmax = double.Parse(txtXmax.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            ymin = double.Parse(txtYmin.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            ymax = double.Parse(txtYmax.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            // Stretches the shorter side to match the longer so the view stays square for the
            // square bitmap. For example, x −1..1 and y 0..1 become y 0..2.
            if ((xmax - xmin) > (ymax - ymin))
            {
                ymax = xmax - xmin + ymin;
                txtYmax.Text = ymax.ToString().Replace(".", ",");
            }
            else if ((xmax - xmin) < (ymax - ymin))
            {
                xmax = ymax - ymin + xmin;
                txtXmax.Text = xmax.ToString().Replace(".", ",");
            }
            DrawMAndelbrotJuliaSet();
        }

        private void MandelbrotCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
            {
            }
        }

        /// <summary>
        /// Copies the table into UsedFern, which btnDrawFern_Click reads, and into one string array
        /// per row for lstIFS to show.
        /// </summary>
        private void Bind(double[,] Data)
        {
            L = new ArrayList();
            // GetUpperBound gives the last index, so the loops are inclusive. Data must be no
            // larger than 4 × 8, or writing into UsedFern fails.
            for (int j = 0; j <= Data.GetUpperBound(0); j++)
            {
                string[] i = new string[Data.GetUpperBound(1) + 1];
                for (int n = 0; n <= Data.GetUpperBound(1); n++)
                {
                    i[n] = Data[j, n].ToString();
                    UsedFern[j, n] = Data[j, n];
                }
                L.Add(i);
            }
            lstIFS.ItemsSource = L;
        }

        /// <summary>
        /// The names' order matches the indices SelectFern handles; setting SelectedIndex raises
        /// SelectionChanged, which loads fern 0.
        /// </summary>
        private void LoadPreCalculatedFerns()
        {
            List<string> LOP = new List<string>();
            LOP.Add("Barnsley's Fern - Asplenium adiantum-nigrum");
            LOP.Add("Barnsley's Fern - modified pinnae");
            LOP.Add("Culcita (=Calochlaenia) dubia");
            LOP.Add("Fish bone - Cross between a Pellaea and a Nephrolepis");
            LOP.Add("Cyclosorus");
            cmbFernSystem.ItemsSource = LOP;
            cmbFernSystem.SelectedIndex = 0;
        }

        /// <summary>
        /// Builds the 4 × 8 table for preset i and passes it to Bind. Any other index, such as −1
        /// when the selection is cleared, returns early and leaves UsedFern and the list as they
        /// were.
        /// </summary>
        public void SelectFern(int i)
        {
            double[,] F = new double[4, 8];
            if (i == 0)
            {
                F[0, 0] = 0;
                F[0, 1] = 0;
                F[0, 2] = 0;
                F[0, 3] = 0.16;
                F[0, 4] = 0;
                F[0, 5] = 0;
                F[0, 6] = 0.01;
                F[1, 0] = 0.85;
                F[1, 1] = 0.04;
                F[1, 2] = -0.04;
                F[1, 3] = 0.85;
                F[1, 4] = 0;
                F[1, 5] = 1.6;
                F[1, 6] = 0.85;
                F[2, 0] = 0.2;
                F[2, 1] = -0.26;
                F[2, 2] = 0.23;
                F[2, 3] = 0.22;
                F[2, 4] = 0;
                F[2, 5] = 1.6;
                F[2, 6] = 0.7;
                F[3, 0] = -0.15;
                F[3, 1] = 0.28;
                F[3, 2] = 0.26;
                F[3, 3] = 0.24;
                F[3, 4] = 0;
                F[3, 5] = 0.44;
                F[3, 6] = 0.07;
            }
            else if (i == 1)
            {
                F[0, 0] = 0;
                F[0, 1] = 0;
                F[0, 2] = 0;
                F[0, 3] = 0.2;
                F[0, 4] = 0;
                F[0, 5] = -0.12;
                F[0, 6] = 0.01;
                F[1, 0] = 0.845;
                F[1, 1] = 0.035;
                F[1, 2] = -0.035;
                F[1, 3] = 0.82;
                F[1, 4] = 0;
                F[1, 5] = 1.6;
                F[1, 6] = 0.85;
                F[2, 0] = 0.2;
                F[2, 1] = -0.31;
                F[2, 2] = 0.255;
                F[2, 3] = 0.245;
                F[2, 4] = 0;
                F[2, 5] = 0.29;
                F[2, 6] = 0.70;
                F[3, 0] = -0.15;
                F[3, 1] = 0.24;
                F[3, 2] = 0.25;
                F[3, 3] = 0.2;
                F[3, 4] = 0;
                F[3, 5] = 0.68;
                F[3, 6] = 0.07;
            }
            else if (i == 2)
            {
                F[0, 0] = 0;
                F[0, 1] = 0;
                F[0, 2] = 0;
                F[0, 3] = 0.25;
                F[0, 4] = 0;
                F[0, 5] = -0.14;
                F[0, 6] = 0.02;
                F[1, 0] = 0.85;
                F[1, 1] = 0.02;
                F[1, 2] = -0.02;
                F[1, 3] = 0.83;
                F[1, 4] = 0;
                F[1, 5] = 1;
                F[1, 6] = 0.84;
                F[2, 0] = 0.09;
                F[2, 1] = -0.28;
                F[2, 2] = 0.3;
                F[2, 3] = 0.11;
                F[2, 4] = 0;
                F[2, 5] = 0.6;
                F[2, 6] = 0.7;
                F[3, 0] = -0.09;
                F[3, 1] = 0.28;
                F[3, 2] = 0.3;
                F[3, 3] = 0.09;
                F[3, 4] = 0;
                F[3, 5] = 0.7;
                F[3, 6] = 0.07;
            }
            else if (i == 3)
            {
                F[0, 0] = 0;
                F[0, 1] = 0;
                F[0, 2] = 0;
                F[0, 3] = 0.25;
                F[0, 4] = 0;
                F[0, 5] = -0.4;
                F[0, 6] = 0.02;
                F[1, 0] = 0.95;
                F[1, 1] = 0.002;
                F[1, 2] = -0.002;
                F[1, 3] = 0.93;
                F[1, 4] = -0.002;
                F[1, 5] = 0.5;
                F[1, 6] = 0.84;
                F[2, 0] = 0.035;
                F[2, 1] = -0.11;
                F[2, 2] = 0.27;
                F[2, 3] = 0.01;
                F[2, 4] = -0.5;
                F[2, 5] = 0.005;
                F[2, 6] = 0.7;
                F[3, 0] = -0.04;
                F[3, 1] = 0.11;
                F[3, 2] = 0.27;
                F[3, 3] = 0.01;
                F[3, 4] = 0.047;
                F[3, 5] = 0.06;
                F[3, 6] = 0.07;
            }
            else if (i == 4)
            {
                F[0, 0] = 0;
                F[0, 1] = 0;
                F[0, 2] = 0;
                F[0, 3] = 0.25;
                F[0, 4] = 0;
                F[0, 5] = -0.4;
                F[0, 6] = 0.02;
                F[1, 0] = 0.95;
                F[1, 1] = 0.005;
                F[1, 2] = -0.005;
                F[1, 3] = 0.93;
                F[1, 4] = -0.002;
                F[1, 5] = 0.5;
                F[1, 6] = 0.84;
                F[2, 0] = 0.035;
                F[2, 1] = -0.20;
                F[2, 2] = 0.16;
                F[2, 3] = 0.04;
                F[2, 4] = -0.09;
                F[2, 5] = 0.02;
                F[2, 6] = 0.7;
                F[3, 0] = -0.04;
                F[3, 1] = 0.2;
                F[3, 2] = 0.16;
                F[3, 3] = 0.04;
                F[3, 4] = 0.083;
                F[3, 5] = 0.12;
                F[3, 6] = 0.07;
            }
            else
            {
                return;
            }
            Bind(F);
        }

        private void cmbFernSystem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each new choice replaces UsedFern at once; the canvas only changes when the fern is
            // drawn again.
            SelectFern(cmbFernSystem.SelectedIndex);
        }

        private void btnDrawFern_Click(object sender, RoutedEventArgs e)
        {
            // Plots points of the chaos game: starting at (0, 0), each step applies one affine map
            // from UsedFern to the current point and plots the result.
            IFSCanvas.Children.Clear();
            int K = 0;
            Random Rand = new Random();
            double X = 0;
            double Y = 0;
            double dX = 0;
            double dY = 0;
            double R = 0;
            double A = 0;
            double Px = 0;
            // The loop runs from 0 through K, giving 20001 points.
            K = 20000;
            System.Windows.Media.Brush MyBrush = System.Windows.Media.Brushes.Green;
            for (int I = 0; I <= K; I++)
            {
                // The map choice uses fixed thresholds: R < 0.02 picks row 0, up to 0.17 row 2, up
                // to 0.30 row 3, and the remaining 70% row 1. The weight in column 6 is not read
                // here.
                R = Rand.NextDouble();
                if (R < 0.02)
                {
                    dX = (X * UsedFern[0, 0]) + (Y * UsedFern[0, 1]) + UsedFern[0, 4];
                    dY = (X * UsedFern[0, 2]) + (Y * UsedFern[0, 3]) + UsedFern[0, 5];
                }
                else if (R <= 0.17)
                {
                    dX = (X * UsedFern[2, 0]) + (Y * UsedFern[2, 1]) + UsedFern[2, 4];
                    dY = (X * UsedFern[2, 2]) + (Y * UsedFern[2, 3]) + UsedFern[2, 5];
                }
                else if (R <= 0.30)
                {
                    dX = (X * UsedFern[3, 0]) + (Y * UsedFern[3, 1]) + UsedFern[3, 4];
                    dY = (X * UsedFern[3, 2]) + (Y * UsedFern[3, 3]) + UsedFern[3, 5];
                }
                else
                {
                    dX = (X * UsedFern[1, 0]) + (Y * UsedFern[1, 1]) + UsedFern[1, 4];
                    dY = (X * UsedFern[1, 2]) + (Y * UsedFern[1, 3]) + UsedFern[1, 5];
                }
                // Both new coordinates come from the old point, so X and Y are only updated after
                // dX and dY are both computed.
                X = dX;
                Y = dY;
                // Fixed mapping to the canvas: x = 0 goes to the horizontal center, and y is
                // flipped so larger Y is higher. For example, (0, 0) lands at half the width and
                // 85% of the height, and Y = 10 lands at about 2% of the height.
                Px = (X / 12 + 0.5) * IFSCanvas.Width;
                A = Y / 12 + 0.15;
                A = (1 - A) * IFSCanvas.Height;
                // Each point is drawn as a 0.5-long line with stroke 2, so every point is a
                // separate Canvas child.
                Line pixel = new Line();
                pixel.X1 = Px;
                pixel.Y1 = A;
                pixel.X2 = Px + 0.5;
                pixel.Y2 = A;
                pixel.StrokeThickness = 2;
                pixel.Stroke = MyBrush;
                IFSCanvas.Children.Add(pixel);
            }
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            // Builds the L-system from the text boxes, gets its lines, scales them to the canvas
            // and adds them.
            LindemayaerCanvas.Children.Clear();
            LindemayerSystem Lind = new LindemayerSystem(txtRules.Text);
            Lind.Axiom = txtAxiom.Text;
            // The angle accepts comma or dot decimals, while line length and generations must be
            // whole numbers in the current culture.
            Lind.Angle = double.Parse(txtAngle.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            Lind.LineLength = Convert.ToInt32(txtLineLength.Text);
            Lind.Generations = Convert.ToInt32(txtIterations.Text);
            Lind.SetExchangeAxioms(txtExchangeRules.Text);
            Lind.CurrentPoint = new Point(400, 10);
            List<Line> Lines = Lind.GetDrawingLines();
            // The Size is built from the canvas height first and width second.
            Lines = ScaleAllLines(Lines, new Size(LindemayaerCanvas.Height, LindemayaerCanvas.Width));
            foreach (Line Item in Lines)
            {
                LindemayaerCanvas.Children.Add(Item);
            }
        }

        /// <summary>
        /// Fits the lines into 90% of S while keeping their aspect ratio. The Line objects are
        /// shifted and scaled in place, so the returned list holds the same instances.
        /// </summary>
        private List<Line> ScaleAllLines(List<Line> InputLines, Size S)
        {
            // Finds the bounding box of all endpoints. Each line's smaller coordinate is only
            // tested against the minimum and its larger against the maximum, which covers both
            // orders of the endpoints.
            double xmin, xmax, ymin, ymax = 0;
            xmin = double.MaxValue;
            ymin = double.MaxValue;
            xmax = double.MinValue;
            ymax = double.MinValue;
            foreach (Line item in InputLines)
            {
                if (item.X1 < item.X2)
                {
                    if (item.X1 < xmin)
                    {
                        xmin = item.X1;
                    }
                    if (item.X2 > xmax)
                    {
                        xmax = item.X2;
                    }
                }
                else
                {
                    if (item.X2 < xmin)
                    {
                        xmin = item.X2;
                    }
                    if (item.X1 > xmax)
                    {
                        xmax = item.X1;
                    }
                }
                if (item.Y1 < item.Y2)
                {
                    if (item.Y1 < ymin)
                    {
                        ymin = item.Y1;
                    }
                    if (item.Y2 > ymax)
                    {
                        ymax = item.Y2;
                    }
                }
                else
                {
                    if (item.Y2 < ymin)
                    {
                        ymin = item.Y2;
                    }
                    if (item.Y1 > ymax)
                    {
                        ymax = item.Y1;
                    }
                }
            }
            double DeltaX = 0;
            double DeltaY = 0;
            double MyScale = 0;
            // Dividing by 0.9 widens each span so that the scaled drawing fills about 90% of S.
            DeltaX = (xmax - xmin) / 0.9;
            DeltaY = (ymax - ymin) / 0.9;
            double NewScaleX = 0;
            double NewScaleY = 0;
            // A span of zero gives an infinite scale on that axis, and the smaller finite scale of
            // the other axis is then chosen.
            NewScaleX = S.Width / DeltaX;
            NewScaleY = S.Height / DeltaY;
            // The smaller scale is used for both axes so the aspect ratio is kept. For example,
            // spans 90 × 45 in a 400 × 400 area give scales 4 and 8, and 4 is used.
            if (NewScaleX > NewScaleY)
            {
                MyScale = NewScaleY;
            }
            else
            {
                MyScale = NewScaleX;
            }
            List<Line> OutputList = new List<Line>();
            foreach (Line item in InputLines)
            {
                // This refers to the same Line object, not a copy, so the input lines are changed
                // too.
                Line MyLine = item;
                // Shifting first moves the minimum to 10, and scaling then turns that into a
                // margin of 10·scale. In the example above, x 0..90 becomes 10..100 and then
                // 40..400.
                MyLine.X1 -= (xmin - 10);
                MyLine.Y1 -= (ymin - 10);
                MyLine.X2 -= (xmin - 10);
                MyLine.Y2 -= (ymin - 10);
                MyLine.X1 *= MyScale;
                MyLine.Y1 *= MyScale;
                MyLine.X2 *= MyScale;
                MyLine.Y2 *= MyScale;
                OutputList.Add(MyLine);
            }
            return OutputList;
        }

        /// <summary>
        /// Adds the presets to Listing; Window_Loaded calls this before it binds the combo box.
        /// </summary>
        public void LoadLindemayerComboBoxValues()
        {

            // Peano Curve   
            string Peano = ("X,90,3,10,X=XFYFX+F+YFXFY-F-XFYFX" + Environment.NewLine + "Y=YFXFY-F-XFYFX+F+YFXFY,,Peano Curve");
            // Fields are split on commas: axiom X, angle 90, 3 generations, length 10, two rules
            // joined by a newline, empty exchange rules, and the name.
            Listing.Add(Peano);

            // Hilbert's Curve 
            string Hilbert = "L,90,5,10,L=+RF-LFL-FR+" + Environment.NewLine + "R=-LF+RFR+FL-,,Hilbert Curve";
            Listing.Add(Hilbert);

            // Dragon Curve 
            string DragCurve = "FX,90,12,10,X=X+YF+" + Environment.NewLine + "Y=-FX-Y,,Dragon Curve";
            Listing.Add(DragCurve);

            // Triangle 
            string Triangle = "-F,90,4,10,F=F+F-F-F+F,,Triangle";
            Listing.Add(Triangle);

            // Sierpinski Curve 
            string Sierpinski = "A,60,7,10,A=B-A-B" + Environment.NewLine + "B=A+B+A,A=F" + Environment.NewLine + "B=F,Sierpinski Curve";
            // The sixth field holds exchange rules, here A=F and B=F on separate lines, which are
            // passed to SetExchangeAxioms.
            Listing.Add(Sierpinski);

            // Sierpinski Triangle 
            string SierpTriangle = "F-G-G,120,6,10,F=F-G+F+G-F" + Environment.NewLine + "G=GG,G=F,Sierpinski Triangle";
            Listing.Add(SierpTriangle);

            // Bended Dragon Curve 
            string DDragCurve = "FX,90,10,10,X=X+YF" + Environment.NewLine + "Y=FX-Y,,Bended Dragon Curve";
            Listing.Add(DDragCurve);

            // Koch Snowflake 
            string KochSnowflake = "F++F++F,60,4,5,F=F-F++F-F" + Environment.NewLine + "X=FF,,Koch Snowflake";
            Listing.Add(KochSnowflake);

            // Pentagon Star 
            string PentStar = "F-F-F-F-F,72,4,10,F=F-F++F+F-F-F,,Pentagon Star";
            Listing.Add(PentStar);

            // Sierpinski squares 
            string SierpSquare = "F,90,4,6,F=F+F-F-F-G+F+F+F-F" + Environment.NewLine + "G=GGG,G=F,Sierpinski squares";
            Listing.Add(SierpSquare);

            // Pentagon Star 
            string PentStar2 = "F-F-F-F-F,72,4,10,F=F-F++F+F-F-F,,Pentagon Star";
            Listing.Add(PentStar2);

            // Atom triangle 
            string Atom = "W,30,6,10,W=+++X--F--ZFX+" + Environment.NewLine + "X=---W++F++YFW-" + Environment.NewLine + "Y=+ZFX--F--Z+++" + Environment.NewLine + "Z=-YFW++F++Y---,,Atom triangle";
            Listing.Add(Atom);

            // Atom square 
            string AtomSquare = "L--F--L--F,45,8,10,L=+R-F-R+" + Environment.NewLine + "R=-L+F+L-,,Atom square";
            Listing.Add(AtomSquare);

            // Dekkings Church 
            string DekkingCurve = "-WZYX,90,7,6,F=" + Environment.NewLine + "W=FW+F-XFW-F+Z" + Environment.NewLine + "X=++F--Y-F+Z++F--Y-F+Z" + Environment.NewLine + "Y=++F--Y+F-X" + Environment.NewLine + "Z=FW+F-X,,Dekking's Church";
            // The rule "F=" has an empty right-hand side.
            Listing.Add(DekkingCurve);

            // Islands and lakes 
            string IslandsAndLakes = "F-F-F-F,90,2,10,F=F-f+FF-F-FF-Ff-FF+f-FF+F+FF+Ff+FFF" + Environment.NewLine + "f=ffffff,,Islands and lakes";
            Listing.Add(IslandsAndLakes);

            // Hexagonal Gosper 
            string HexGosperCurve = "XF,60,4,10,F=F" + Environment.NewLine + "X=X+YF++YF-FX--FXFX-YF+" + Environment.NewLine + "Y=-FX+YFYF++YF+FX--FX-Y,,Hexagonal Gosper Curve";
            Listing.Add(HexGosperCurve);

            // Pentive 
            string Pentive = "q,36,8,10,p=--fr++++fs--fu" + Environment.NewLine + "q=ft++fr----fs++" + Environment.NewLine + "r=++fp----fq++ft" + Environment.NewLine + "s=fu--fp++++fq--" + Environment.NewLine + "t=+fu--fp+" + Environment.NewLine + "u=-fq++ft-" + Environment.NewLine + "f=,f=F,Pentive";
            Listing.Add(Pentive);

            //Cross 
            string Cross = "FX,90,4,1,X=FX+FX+FXFY-FY-" + Environment.NewLine + "Y=+FX+FXFY-FY-FY" + Environment.NewLine + "F=,,Cross";
            Listing.Add(Cross);

            // Kolam-Snake 
            string KolamSnake = "F+xF+F+xF,90,4,8,x=xF-F-F+xF+F+xF-F-F+x,,Kolam-Snake";
            Listing.Add(KolamSnake);

            // Kolam-The Anklets Of Krishna 
            string Kolam = "-x--x,45,4,8,x=xFx--xFx,,Kolam-The Anklets of Krishna";
            Listing.Add(Kolam);

            // Square Crosses 
            string SquareCross = "XYXYXYX+XYXYXYX+XYXYXYX+XYXYXYX,90,3,3,F=" + Environment.NewLine + "X=FX+FX+FXFY-FY-" + Environment.NewLine + "Y=+FX+FXFY-FY-FY,,Square Crosses";
            Listing.Add(SquareCross);

            // Mariano spacefilling 
            string Space = "F,90,3,10,F=F-F+F+F+F-F-F-F+F,,Mariano spacefilling";
            Listing.Add(Space);

            // Bracket tree I
            string BracketTree = "F,22,1,10,F=F[-F]F[+F][F],,Bracketed tree";
            Listing.Add(BracketTree);

            // Bracket tree II 
            string BracketTree2 = "F,22,1,10,F=FF-[-F+F+F]+[+F-F-F],,Bracketed tree II";
            Listing.Add(BracketTree2);

            // Bracketed windy tree
            string BracketWindyTree = "FX,25,5,10,F=FF-[-F+F]+[+F-F]" + Environment.NewLine + "X=FF+[+F]+[-F],,Bracketed windy tree";
            Listing.Add(BracketWindyTree);

            // Bracketed climbing plant 
            string BracketClimbingPlant = "F,27,5,10,F=FF[-F++F][+F--F]++F--F,,Bracketed climbing plant";
            Listing.Add(BracketClimbingPlant);

            // Chaotic-tree 
            string ChaoticTree = "X,25,6,10,X=C01F-[C02[X]+C03X]+C01F[C03+FX]-X" + Environment.NewLine + " F=FF,X=F,Chaotic tree";
            Listing.Add(ChaoticTree);

            // Penrose-tiling 
            string PenroseTile = "[7]++[7]++[7]++[7]++[7],36,5,10,6=81++91----71[-81----61]++" + Environment.NewLine + "7=+81--91[---61--71]+" + Environment.NewLine + "8=-61++71[+++81++91]-" + Environment.NewLine + "9=--81++++61[+91++++71]--71" + Environment.NewLine + "1=,9=F" + Environment.NewLine + "8=F" + Environment.NewLine + "7=F" + Environment.NewLine + "6=F,Penrose tiling";
            // Rule keys here are digits, and the exchange field lists four rules, each on its own
            // line.
            Listing.Add(PenroseTile);

            // Tree with leaves 
            string TreeWithLeaves = "I,60,6,10,I=a[+I][-I]aI" + Environment.NewLine + "a=aa,I=F" + Environment.NewLine + "a=F,Leaf tree";
            Listing.Add(TreeWithLeaves);

            // River 
            string River = "F,25.7,5,10,F=F[+F]-F+[-+++F]F,,River";
            // The angle 25.7 uses a dot because commas separate the fields; Button1_Click accepts
            // both.
            Listing.Add(River);

            // Lines 
            string Line = "F,90,5,10,F=FF[+F][-F],,Lines";
            Listing.Add(Line);

            // Crazy Squares 
            string CrazySquare = "F,90,5,10,F=F-F-FF+F-F-F,,Crazy squares";
            Listing.Add(CrazySquare);

            // Christmas tree 
            string OrnamentTree = "G,22,5,10,F=FF" + Environment.NewLine + "G=F[+G][-G]F[+G][-G]FG,G=F,Christmas tree";
            Listing.Add(OrnamentTree);

            //Weeping willow 
            string Willow = "LFFF,-30,12,1,LFFF=TFFF[+LFFF]RFFF" + Environment.NewLine + "RFFF=TFFF[-LFFF]LFFF" + Environment.NewLine + "TF=TFF,,Willow tree";
            // The angle is negative and the rule keys are several characters long, such as "LFFF".
            Listing.Add(Willow);

            // O-tile 
            string Tile = "X+X+X+X+X+X+X+X+X+X+X+X+X+X+X+X+X+X+X+X+X+X+X+X+,-15,12,1,X=[F+F+F+F[---X-Y]+++++F++++++++F-F-F-F]" + Environment.NewLine + "Y=[F+F+F+F[---Y]+++++F++++++++F-F-F-F],,O-tile";
            Listing.Add(Tile);

            // Rings 
            string Ring = "F-F-F-F,90,3,10,F=FF-F-F-F-F-F+F,,Rings";
            Listing.Add(Ring);

            // Levy 
            string Levy = "F,45,12,3,F=+F--F+,,Levy C curve";
            Listing.Add(Levy);

            // Straws 
            string Straw = "F,10,4,2,F=FfF[+F-fF-F+F-fF],,Straws";
            Listing.Add(Straw);
        }

        private void cmbStoredLsystemFrectals_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index into Listing matches the combo box order, since the combo box is bound to
            // Listing.
            FillLindemayerFields(Listing[cmbStoredLsystemFrectals.SelectedIndex]);
        }

        private void FillLindemayerFields(string str)
        {
            // Field 6, the name, is not read here. A preset with fewer than six fields would make
            // Results[5] fail.
            string[] Results = str.Split(new string[] { "," }, StringSplitOptions.None);
            txtRules.Text = Results[4];
            txtAxiom.Text = Results[0];
            txtAngle.Text = Results[1];
            txtLineLength.Text = Results[3];
            txtIterations.Text = Results[2];
            txtExchangeRules.Text = Results[5];

        }

        private void btnCreateKronecker_Click(object sender, RoutedEventArgs e)
        {
            double[,] M = new double[3, 3];
            double[,] N = new double[3, 3];
            int K = 0;
            K = Convert.ToInt32(txtKroneckerIterations.Text);
            M[0, 0] = Convert.ToDouble(txt00.Text);
            M[0, 1] = Convert.ToDouble(txt01.Text);
            M[0, 2] = Convert.ToDouble(txt02.Text);
            M[1, 0] = Convert.ToDouble(txt10.Text);
            M[1, 1] = Convert.ToDouble(txt11.Text);
            M[1, 2] = Convert.ToDouble(txt12.Text);
            M[2, 0] = Convert.ToDouble(txt20.Text);
            M[2, 1] = Convert.ToDouble(txt21.Text);
            M[2, 2] = Convert.ToDouble(txt22.Text);
            N[0, 0] = Convert.ToDouble(txtB00.Text);
            N[0, 1] = Convert.ToDouble(txtB01.Text);
            N[0, 2] = Convert.ToDouble(txtB02.Text);
            N[1, 0] = Convert.ToDouble(txtB10.Text);
            N[1, 1] = Convert.ToDouble(txtB11.Text);
            N[1, 2] = Convert.ToDouble(txtB12.Text);
            N[2, 0] = Convert.ToDouble(txtB20.Text);
            N[2, 1] = Convert.ToDouble(txtB21.Text);
            N[2, 2] = Convert.ToDouble(txtB22.Text);
            int X = 0;
            int Y = 0;
            // X and Y keep the largest index of any nonzero cell in each matrix, and that index
            // sets the trimmed size below.
            for (int i = 0; i <= 2; i++)
            {
                for (int ii = 0; ii <= 2; ii++)
                {
                    if (M[i, ii] != 0)
                    {
                        // For example, if M has nonzero cells only in its top-left 2 × 2 block, X
                        // = 1 and B becomes 2 × 2. If a grid is all zero, its size is 1 × 1.
                        X = Math.Max(X, Math.Max(i, ii));
                    }
                    if (N[i, ii] != 0)
                    {
                        Y = Math.Max(Y, Math.Max(i, ii));
                    }
                }
            }

            // A is built from the second grid (N) and B from the first (M). The argument order in
            // the loop below therefore multiplies copies of the second grid by cells of the first.
            // Both are copied transposed: the grids are entered row by row, but CreateBitmap takes
            // the first index as x. The product of the transposed grids is the transpose of the
            // product, so the image shows the grids as they are entered.
            double[,] A = new double[Y + 1, Y + 1];
            double[,] B = new double[X + 1, X + 1];
            for (int i = 0; i <= A.GetLength(0) - 1; i++)
            {
                for (int ii = 0; ii <= A.GetLength(0) - 1; ii++)
                {
                    A[i, ii] = N[ii, i];
                }
            }

            for (int i = 0; i <= B.GetLength(1) - 1; i++)
            {
                for (int ii = 0; ii <= B.GetLength(0) - 1; ii++)
                {
                    B[i, ii] = M[ii, i];
                }
            }

            // Runs K + 1 times, and each pass gives side b·s + 1 from side s, where b is B's side.
            // For example, with b = s = 2 and K = 0, one pass gives side 5.
            for (int i = 0; i <= K; i++)
            {
                A = Kronecker(B, A); // order of operation has an impact on resulting matrix.
            }

            ImageBrush br = new ImageBrush();
            // The double overload sizes the image from the array and ignores the width and height
            // passed in.
            br.ImageSource = CreateBitmap(A, A.GetLength(0), A.GetLength(1));
            KroneckerCanvas.Background = br;
        }

        /// <summary>
        /// Kronecker product: block (i, ii) of the result is M[i, ii] times all of N.
        /// </summary>
        private double[,] Kronecker(double[,] M, double[,] N)
        {
            // One extra row and column are allocated and stay zero. CreateBitmap drops the last
            // row and column, and when the result is fed back in, each block carries that zero row
            // and column.
            double[,] MN = new double[M.GetLength(0) * N.GetLength(0) + 1, M.GetLength(1) * N.GetLength(1) + 1];
            for (int i = 0; i <= M.GetLength(0) - 1; i++)
            {
                for (int ii = 0; ii <= M.GetLength(1) - 1; ii++)
                {
                    for (int j = 0; j <= N.GetLength(0) - 1; j++)
                    {
                        for (int jj = 0; jj <= N.GetLength(1) - 1; jj++)
                        {
                            // Example: for a 2 × 2 N, M[1, 0]·N[1, 1] goes to [3, 1].
                            MN[i * N.GetLength(0) + j, ii * N.GetLength(1) + jj] = M[i, ii] * N[j, jj];
                        }
                    }
                }
            }
            return MN;
        }

        /// <summary>
        /// Diffusion-limited aggregation on a grid of (width+1) x (height+1), seeded with the
        /// single cell [0, height / 2]. Walkers step randomly until they touch an occupied cell
        /// and then stick with the chance given by the stickiness value.
        /// </summary>
        private void btnDLASimulation_Click(object sender, RoutedEventArgs e)
        {
            int j = 0;
            int J = 0;
            // The grid has width j and height J, and the array is one larger in each direction.
            // Its last row and column are never reached by walkers, and the bitmap leaves them
            // out.
            j = int.Parse(txtDLAWidth.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            J = int.Parse(txtDLAHeight.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            double[,] A = new double[j + 1, J + 1];
            int CenterY = J / 2;
            // The seed sits on the left edge at half height. Walkers can only stick at x ≥ 1, so
            // growth starts beside it.
            A[0, CenterY] = 1;
            int I = 0;
            int M = int.Parse(txtDLANumberOfPointsBeingPlaced.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            pgbDLAsimulation.Maximum = M;
            pgbDLAsimulation.Value = 0;
            double z = 0;
            // Values of 1 or more always stick; below 1 it is the chance of sticking on each
            // touch.
            z = double.Parse(txtDLAStickines.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            bool Bol = false;
            int x = 0;
            int y = 0;
            ImageBrush br = new ImageBrush();
            while (I < M)
            {
                Point CurrentPoint = GenerateStartPoint(j, J);
                x = (int)CurrentPoint.X;
                y = (int)CurrentPoint.Y;
                Bol = false;
                while (Bol == false)
                {
                    // With these arguments MoveToNeighbor wraps x within 0..width−1 and y within
                    // 0..height−1.
                    Point NewPoint = MoveToNeighbor(new Point(x, y), J, j);
                    // Occupied cells are skipped, and sticking is only tested away from the outer
                    // ring, at x 1..j−2 and y 1..J−2, against all eight neighbours. A walker that
                    // does not stick keeps walking.
                    x = (int)NewPoint.X;
                    y = (int)NewPoint.Y;
                    //# Only continue if the point is not already populated
                    if (A[x, y] != 1)
                    {
                        //# Point is not on an edge
                        if ((x > 0) & (y > 0) & (x < j - 1) & (y < J - 1))
                        {
                            //#Neighbour exists
                            if ((A[x - 1, y] == 1) | (A[x + 1, y] == 1) | (A[x, y + 1] == 1) | (A[x, y - 1] == 1) | (A[x - 1, y - 1] == 1) | (A[x + 1, y + 1] == 1) | (A[x + 1, y - 1] == 1) | (A[x - 1, y + 1] == 1))
                            {
                                //#Program is now in Dla BOundries
                                if (z < 1)
                                {
                                    ///# z = 1: maximum stickiness
                                    double X = Rand.NextDouble();
                                    //# Create a random number
                                    if (X > 1 - z)
                                    {
                                        ///#Success
                                        A[x, y] = 1;
                                        // The stick test passes when a uniform draw in [0, 1)
                                        // exceeds 1 − z. For example, z = 0.3 sticks when X > 0.7,
                                        // which is 30% of the time.
                                        I += 1;
                                        pgbDLAsimulation.Value += 1;
                                        Bol = true;
                                    }
                                }
                                else
                                {
                                    ///# Marker is placed
                                    A[x, y] = 1;
                                    I += 1;
                                    pgbDLAsimulation.Value += 1;
                                    Bol = true;
                                }
                                // Redrawn after every touch, including ones that did not stick, so
                                // the image and progress bar follow the growth.
                                br.ImageSource = CreateBitmap(A, j, J);
                                DLACanvas.Background = br;
                                // Lets the dispatcher render and handle input while this handler
                                // keeps running on the UI thread.
                                DoEvents(this.Dispatcher);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Queues an empty action at Background priority and waits for it. Invoke only returns
        /// after work of higher priority, such as rendering and input, has run.
        /// </summary>
        public static void DoEvents(Dispatcher dispatch)
        {
            dispatch.Invoke(new Action(DoEventsHandler), DispatcherPriority.Background);
        }

        private static void DoEventsHandler()
        {
            // do nothing - we just want to clear the disatcher
        }

        /// <summary>
        /// generates the starting point for the next walker
        /// </summary>
        private Point GenerateStartPoint(int width, int height)
        {
            // Picks one of the four edges with equal chance and a random position along it. Y
            // holds the x coordinate and Z the y coordinate.
            int Y = 0;
            int Z = 0;
            // Rand.Next(1, 5) returns 1 to 4: left, top, right and bottom edge.
            switch (Rand.Next(1, 5))
            {
                case 1:
                    Y = 0;
                    // The upper bound of Rand.Next is exclusive, so the position along the edge
                    // runs from 0 to height − 2.
                    Z = Rand.Next(0, height - 1);
                    break;
                case 2:
                    Y = Rand.Next(0, width - 1);
                    Z = 0;
                    break;
                case 3:
                    Y = width - 1;
                    Z = Rand.Next(0, height - 1);
                    break;
                case 4:
                    Y = Rand.Next(0, width - 1);
                    Z = height - 1;
                    break;
            }
            return new Point(Y, Z);
        }

        /// <summary>
        /// randomly moves the Point to one of the 8 neighbors
        /// </summary>
        /// <remarks>if point is at edge of viewing area will warp around</remarks>
        private Point MoveToNeighbor(Point CurrentPoint, int height, int width)
        {
            // The grid wraps like a torus: stepping past 0 lands on width − 1 or height − 1, and
            // stepping past those lands on 0.
            int X = (int)CurrentPoint.X;
            int Y = (int)CurrentPoint.Y;
            // Rand.Next(1, 9) returns 1 to 8 with equal chance. The cases are left, up-left, up,
            // right, down-right, down, right-up and left-down, where up means y − 1.
            switch (Rand.Next(1, 9))
            {
                case 1:
                    if (X == 0)
                    {
                        X = width - 1;
                    }
                    else
                    {
                        X -= 1;
                    }
                    break;
                case 2:
                    if (X == 0)
                    {
                        X = width - 1;
                    }
                    else
                    {
                        X -= 1;
                    }
                    if (Y == 0)
                    {
                        Y = height - 1;
                    }
                    else
                    {
                        Y -= 1;
                    }
                    break;
                case 3:
                    if (Y == 0)
                    {
                        Y = height - 1;
                    }
                    else
                    {
                        Y -= 1;
                    }
                    break;
                case 4:
                    if (X == width - 1)
                    {
                        X = 0;
                    }
                    else
                    {
                        X += 1;
                    }
                    break;
                case 5:
                    if (X == width - 1)
                    {
                        X = 0;
                    }
                    else
                    {
                        X += 1;
                    }
                    if (Y == height - 1)
                    {
                        Y = 0;
                    }
                    else
                    {
                        Y += 1;
                    }
                    break;
                case 6:
                    if (Y == height - 1)
                    {
                        Y = 0;
                    }
                    else
                    {
                        Y += 1;
                    }
                    break;
                case 7:
                    if (X == width - 1)
                    {
                        X = 0;
                    }
                    else
                    {
                        X += 1;
                    }
                    if (Y == 0)
                    {
                        Y = height - 1;
                    }
                    else
                    {
                        Y -= 1;
                    }
                    break;
                case 8:
                    if (X == 0)
                    {
                        X = width - 1;
                    }
                    else
                    {
                        X -= 1;
                    }
                    if (Y == height - 1)
                    {
                        Y = 0;
                    }
                    else
                    {
                        Y += 1;
                    }
                    break;
            }
            return new Point(X, Y);
        }

        private void btnSunFlower_Click(object sender, RoutedEventArgs e)
        {
            double alpha = 0;
            double rad = 0;
            double tx = 0;
            double ty = 0;
            double Gold = 0;
            // Golden ratio φ ≈ 1.618, used both as the exponent of the radius and as the turn per
            // seed.
            Gold = (Math.Sqrt(5) + 1) / 2;
            // Plots 3001 gold seeds on a spiral around (300, 300), redrawing after each one.
            SunFlowerCanvas.Children.Clear();
            int jmax = 3000;
            SunFlowerCanvas.Background = System.Windows.Media.Brushes.SaddleBrown;
            for (int j = 0; j <= jmax; j++)
            {
                // jmax / 2 is the integer 1500. At j = 3000 the radius is about 3000^1.618 / 1500
                // ≈ 281, so the pattern stays within about 300 of the center.
                rad = (Math.Pow(j, Gold) / (jmax / 2));
                // Each seed turns by 2π·φ from the last, so the angle moved, taken modulo 2π, is
                // always 2π(φ − 1) ≈ 222.5°.
                alpha = 2 * Math.PI * Gold * j;
                tx = rad * Math.Sin(alpha) + 300;
                ty = rad * Math.Cos(alpha) + 300;
                // j / (jmax / 10) is integer division by 300, so the size goes up in whole steps:
                // 0 for j below 300, 1 up to 599, and 10 at j = 3000.
                DrawEllipse(new Point(tx, ty), j / (jmax / 10));
                // Pumping the dispatcher on every seed makes the spiral appear as it grows.
                DoEvents(this.Dispatcher);
            }
        }

        public void DrawEllipse(Point P, double w)
        {
            Ellipse e = new Ellipse();
            e.Height = w;
            e.Width = w;
            e.Fill = System.Windows.Media.Brushes.Gold;
            // The position is measured from the canvas's right edge, so x increases leftward; the
            // top is at P.Y − w/2.
            Canvas.SetRight(e, P.X - w / 2);
            Canvas.SetTop(e, P.Y - w / 2);
            SunFlowerCanvas.Children.Add(e);
        }

        /// <summary>
        /// Turns an array of color indices into a Pbgra32 bitmap. The outer loop runs over the
        /// first index and the inner over the second, so the first index is the row. This layout
        /// matches the stride only because the callers pass 400 × 400.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapSource CreateBitmap(int[,] IntegerArray, int Width, int Height, bool NotDistinctColor)
        {
            List<Color> ColorList;
            if (NotDistinctColor)
            {
                ColorList = SmoothColorList;
            }
            else
            {
                ColorList = UniqueColorList;
            }
            List<byte> PixelArray = new List<byte>();
            for (int i = 0; i <= Width - 1; i++)
            {
                for (int ii = 0; ii <= Height - 1; ii++)
                {
                    // Each value is a color index, such as an iteration count from 0 to 201 or a
                    // Newton root index.
                    int C = IntegerArray[i, ii];
                    PixelArray.Add(ColorList[C].B); // B
                    PixelArray.Add(ColorList[C].G); // G
                    PixelArray.Add(ColorList[C].R); // R
                    // Alpha is 255, so the premultiplied color bytes equal the plain ones.
                    PixelArray.Add(255);
                }
            }

            double dpiX = 96;
            double dpiY = 96;
            System.Windows.Media.PixelFormat format = System.Windows.Media.PixelFormats.Pbgra32;
            // Pbgra32 has 32 bits, so (32 + 7) / 8 gives 4 bytes per pixel.
            int Bytesperpixel = (format.BitsPerPixel + 7) / 8;
            int stride = Bytesperpixel * Width;
            return System.Windows.Media.Imaging.BitmapSource.Create(Width, Height, dpiX, dpiY, format, null, PixelArray.ToArray(), stride);
        }

        /// <summary>
        /// Unlike the int overload, this one takes the first index as x: the outer loop walks rows
        /// over the second index. It sizes the image from the array and ignores the Width and
        /// Height arguments.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapSource CreateBitmap(double[,] DoubleArray, int Width, int Height)
        {
            List<byte> PixelArray = new List<byte>();
            for (int i = 0; i <= DoubleArray.GetLength(1) - 1; i++)
            {
                for (int ii = 0; ii <= DoubleArray.GetLength(0) - 1; ii++)
                {
                    // The value is truncated to int and used as an index into UniqueColorList,
                    // where 0 is black and 1 is white.
                    int C = (int)DoubleArray[ii, i];
                    PixelArray.Add(UniqueColorList[C].B);
                    PixelArray.Add(UniqueColorList[C].G);
                    PixelArray.Add(UniqueColorList[C].R);
                    PixelArray.Add(255);
                }
            }

            double dpiX = 96;
            double dpiY = 96;
            System.Windows.Media.PixelFormat format = System.Windows.Media.PixelFormats.Pbgra32;
            int Bytesperpixel = (format.BitsPerPixel + 7) / 8;
            // The stride spans a full array row, and the bitmap is one pixel narrower and one row
            // shorter than the array, so the last column and row are left out.
            int stride = Bytesperpixel * DoubleArray.GetLength(0);
            return System.Windows.Media.Imaging.BitmapSource.Create(DoubleArray.GetLength(0) - 1, DoubleArray.GetLength(1) - 1, dpiX, dpiY, format, null, PixelArray.ToArray(), stride);
        }

        private void FillInColorList()
        {
            // SmoothColorList takes the generator's list as it is, while UniqueColorList is built
            // up below.
            SmoothColorGenerator Smoot = new SmoothColorGenerator();
            SmoothColorList = Smoot.ColorList;
            ColourGenerator C = new ColourGenerator();
            // Indices 0 and 1 are fixed as black and white for the DLA and Kronecker grids.
            UniqueColorList.Add(Color.FromRgb(0, 0, 0));
            UniqueColorList.Add(Color.FromRgb(255, 255, 255));
            // Adds 896 generated colors after the first two, giving 898 entries.
            for (int I = 0; I <= 895; I++)
            {
                // NextColour's result is prefixed with "#" and parsed as a hex color.
                Color MyColor = (Color)ColorConverter.ConvertFromString("#" + C.NextColour());
                UniqueColorList.Add(MyColor);
            }
        }

        private Complex GenerateComplexNumberFromString(string input)
        {
            // Spaces are removed and commas become dots. For example, "-0,74543 + 0,11301i"
            // becomes "-0.74543+0.11301i".
            input = input.Replace(" ", "");
            input = input.Replace(",", ".");

            // Tries the Real pattern first and the Img pattern second at each position. In the
            // example, "-0.74543" matches Real; "0.11301" cannot match Real because an "i" follows
            // it, so "0.11301i" matches Img. The "+" between them matches neither and is skipped.
            string MyString = "((?<Real>(" + Real + "))|(?<Imag>(" + Img + ")))";
            double re = 0;
            double im = 0;
            // A later match of the same kind overwrites an earlier one, and a part that never
            // matches stays 0.
            foreach (Match S in System.Text.RegularExpressions.Regex.Matches(input, MyString))
            {
                if (S.Groups["Real"].Value != string.Empty)
                {
                    re = double.Parse(S.Groups["Real"].Value, CultureInfo.InvariantCulture);
                }
                if (S.Groups["Imag"].Value != string.Empty)
                {
                    if (S.Groups["Imag"].Value.Replace(" ", "") == "-i")
                    {
                        im = -1;
                    }
                    else if (S.Groups["Imag"].Value.Replace(" ", "") == "i")
                    {
                        im = 1;
                    }
                    else
                    {
                        // Removes the "i" and parses the rest, so "0.11301i" gives 0.11301 and
                        // "-0.12i" gives −0.12.
                        im = double.Parse(S.Groups["Imag"].Value.Replace("i", ""), CultureInfo.InvariantCulture);
                    }
                }
            }
            return new Complex(re, im);
        }
    }
}
