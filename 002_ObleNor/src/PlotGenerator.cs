/*
 * Turns rows of numbers from a plot file into a cross-section chart on a ScottPlot WPF control.
 * GeneratePlot calls ReadPlotFile, which reads three lists (material order, bench face angle,
 * bench height) from an input summary file two folders above the plot file, and then turns each
 * plot file line into one row of doubles. ConstructPlotWithBenches gives fixed row numbers fixed
 * roles (profiles, markers, material fills, labels, arrows) and reads MaterialOder, so
 * ReadPlotFile must run before it. ConstructPlot draws a different row layout. AddBenches and
 * ParseResultSummary read a result summary file.
 */
using Newtonsoft.Json;
using ScottPlot;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ObleNor
{
    /// <summary>
    /// Holds the slice and the lists read from the input summary; the three lists stay null until
    /// ReadPlotFile runs with a non-empty path.
    /// </summary>
    public class PlotGenerator : BaseViewModel
    {

        /// <summary>
        /// Backing field for SimulationSlice; the constructor sets it through the property, so a
        /// change notification is raised during construction.
        /// </summary>
        private SimulationSliceViewModel simulationSlice;

        private List<double> _materialOrder;
        private List<double> _benchFaceAngle;
        private List<double> _benchHeight;
        public PlotGenerator(SimulationSliceViewModel slice)
        {
            SimulationSlice = slice;
        }
        public SimulationSliceViewModel SimulationSlice
        {
            get { return simulationSlice; }
            set
            {
                // Equals checks whether the value is the same before it is stored, so setting the
                // slice that is already held raises no notification.
                if (Equals(simulationSlice, value))
                {
                    return;
                }

                simulationSlice = value;
                RaisePropertyChanged("SimulationSlice");
            }
        }

        public List<double> MaterialOder
        {
            get { return _materialOrder; }
            set
            {
                // For lists, Equals compares references, so a new list holding the same numbers
                // still replaces the old one and raises a notification.
                if (Equals(_materialOrder, value))
                {
                    return;
                }

                _materialOrder = value;
                RaisePropertyChanged("MaterialOder");
            }
        }

        public List<double> BenchFaceAngle
        {
            get { return _benchFaceAngle; }
            set
            {
                if (Equals(_benchFaceAngle, value))
                {
                    return;
                }

                _benchFaceAngle = value;
                RaisePropertyChanged("BenchFaceAngle");
            }
        }

        public List<double> BenchHeight
        {
            get { return _benchHeight; }
            set
            {
                if (Equals(_benchHeight, value))
                {
                    return;
                }

                _benchHeight = value;
                RaisePropertyChanged("BenchHeight");
            }
        }

        /// <summary>
        /// Only a file name; ReadPlotFile joins it to the folder two levels above the plot file.
        /// </summary>
        private string _inputSummaryFile = "input_summary.txt";

        public string InputSummaryFile
        {
            get { return _inputSummaryFile; }
            set
            {
                // An ordinal comparison, so a name that differs only in letter case counts as a
                // change.
                if (string.Equals(_inputSummaryFile, value, StringComparison.Ordinal))
                {
                    return;
                }

                _inputSummaryFile = value;
                RaisePropertyChanged("InputSummaryFile");
            }
        }

        /// <summary>
        /// Generates the plot.
        /// </summary>
        /// <param name="plotFile">The plot file.</param>
        /// <param name="plotObj">The plot object.</param>
        /// <param name="resultSummaryPath">The result summary path.</param>
        public void GeneratePlot(string plotFile, ScottPlot.WPF.WpfPlot plotObj, string resultSummaryPath)
        {
            List<List<double>> plotInfo;

            // For an empty plotFile this is an empty list, and the properties keep their old
            // values.
            plotInfo = ReadPlotFile(plotFile);

            // With no rows, nothing is cleared or drawn and the control keeps its previous
            // content.
            if (plotInfo.Count > 0)
            {
                ConstructPlotWithBenches(plotInfo, plotObj, resultSummaryPath);
            }


        }

        /// <summary>
        /// Reads the latest (temp) plot file as made for optimum profile.
        /// </summary>
        /// <param name="plotFile">The plot file path.</param>
        /// <returns></returns>
        private List<List<double>> ReadPlotFile(string plotFile)
        {
            List<List<double>> finalPlottingInfo = new List<List<double>>();

            // An empty path skips all reading, so the result is an empty list.
            if (plotFile != "")
            {
                // Takes the second-to-last backslash and cuts the path there, which drops the file
                // name and its folder. For example, C:\run\out\plot.txt becomes C:\run. A path
                // with fewer than two backslashes gives a negative index here, and LastIndexOfAny
                // or Remove throws.
                string temp = plotFile.Remove(plotFile.LastIndexOfAny(new char[] { '\\' }, plotFile.LastIndexOf('\\') - 1));

                // The joining literal is two backslash characters, which sit between the folder
                // and the summary file name.
                string path = temp + "\\\\" + InputSummaryFile;

                List<double> matOrder = new List<double>();
                // Each search text must match the start of a line in the summary; the numbers on
                // the next line fill the list.
                ReadInputSummary(path, ref matOrder, "Order of the different geomaterials");
                MaterialOder = matOrder;

                List<double> benchFaceAngle = new List<double>();
                ReadInputSummary(path, ref benchFaceAngle, "BenchFaceAngle");
                BenchFaceAngle = benchFaceAngle;

                List<double> benchHeight = new List<double>();
                ReadInputSummary(path, ref benchHeight, "Bench height");
                BenchHeight = benchHeight;

                List<string> temp2;
                string[] delimiterChars = { "   ", "  " };


                foreach (string line in File.ReadLines(plotFile))
                {
                    // Empty entries are dropped, so leading spaces and longer runs of spaces make
                    // no empty tokens.
                    temp2 = (line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries)).ToList();
                    List<double> temp3 = new List<double>();
                    for (int i = 0; i < temp2.Count; i++)
                    {
                        temp3.Add(Convert.ToDouble(temp2[i]));
                    }
                    finalPlottingInfo.Add(temp3);
                }
            }
            return finalPlottingInfo;
        }
        /// <summary>
        /// Reads the content of input summary text file and assigns the numbers on the line following the search pattern.
        /// </summary>
        /// <param name="inputSummaryFile">The path to the input summary file.</param>
        public void ReadInputSummary(string inputSummaryFile, ref List<double> assignToThis, string searchPattern)
        {
            // File.ReadLines is lazy, so Count, the foreach and ElementAt below each go through
            // the file again.
            var filecontents = File.ReadLines(inputSummaryFile);
            // An empty file leaves assignToThis as it was.
            if (filecontents.Count() > 0)
            {
                //search about the material order
                int index = -1;
                int i = 0;
                foreach (string line in filecontents)
                {
                    // The first line that starts with the pattern wins; later matches are ignored.
                    if (line.StartsWith(searchPattern))
                    {
                        index = i;
                        break;
                    }
                    i++;
                }
                // The numbers are taken from the line after the match. If nothing matches, index
                // stays -1 and this reads the first line, but the check below then keeps the
                // result from being assigned. If the match is the last line, ElementAt throws.
                string[] geomaterialOrder = filecontents.ElementAt(index + 1).Split(' ');
                // Split always gives at least one element, so the index check is what decides
                // whether the list is replaced.
                if ((geomaterialOrder.Count() > 0) && (index != -1))
                {
                    List<double> geomat = new List<double>();
                    for (int geomatIndex = 0; geomatIndex < geomaterialOrder.Length; geomatIndex++)
                    {
                        // Tokens that are not numbers, such as the empty strings that double
                        // spaces leave, are skipped. For example, "1  2 3" gives [1, 2, 3].
                        if (double.TryParse(geomaterialOrder[geomatIndex], out double value))
                        {
                            geomat.Add(value);
                        }
                    }
                    // Through ref, the caller's list is swapped for the new one; the list passed
                    // in is not filled.
                    assignToThis = geomat;
                }
            }
        }

        public void ConstructPlotWithBenches(List<List<double>> plotInfo, ScottPlot.WPF.WpfPlot plotObj, string resultSummaryPath)
        {
            // Clears earlier plottables, so the chart shows only this call's data.
            plotObj.Plot.Clear();
            bool toDraw = false;
            HashSet<int> hash = new HashSet<int>();
            // Collects the distinct material numbers, truncated to int; MaterialOder must be
            // non-null here.
            for (int i = 0; i < MaterialOder.Count; i++)
            { hash.Add((int)MaterialOder[i]); }
            // With one distinct material (or none), the fill loop below stops after its first
            // fill.
            if (hash.Count != 1)
            { toDraw = true; }
            // Puts the palette on the plot and keeps the same instance for the colour lookups
            // below.
            var pal = plotObj.Plot.Add.Palette = new ScottPlot.Palettes.Microcharts();
            var newPalette = pal;

            List<ScottPlot.Color> paletteColors = new List<ScottPlot.Color>();
            // Each entry matches exactly one value in hash, so paletteColors gets one colour per
            // MaterialOder entry, in the same order. For example, order [2, 1, 2] gives colours
            // for 2, 1 and 2.
            foreach (double mat in MaterialOder)
            {
                foreach (int hashMaterial in hash)
                {
                    if ((int)mat == hashMaterial)
                    {
                        ScottPlot.Color tempColor = newPalette.GetColor((int)mat);
                        paletteColors.Add(tempColor);
                    }
                }
            }

            // From row 21 on, each pair of rows is the x and y of one material boundary.
            int xIndex = 21;
            int yIndex = 22;
            // The last four rows hold arrows, so the pairs stop before them. For example, with 29
            // rows the limit is 25, and rows 21/22 and 23/24 are filled.
            int totalPlotInfoCount = plotInfo.Count - 4;
            int loopIndex = 0;
            while (xIndex < totalPlotInfoCount)
            {
                //Add the material boundary boxes as FillY
                double[] tempPlanarProfX = plotInfo[xIndex].ToArray();
                double[] tempPlanarProfY = plotInfo[yIndex].ToArray();
                double[] fillYend = new double[tempPlanarProfX.Length];
                for (int i = 0; i < fillYend.Length; i++)
                { fillYend[i] = tempPlanarProfY[tempPlanarProfY.Length - 1]; }
                var fillY = plotObj.Plot.Add.FillY(tempPlanarProfX, tempPlanarProfY, fillYend);
                fillY.LineStyle.Width = 1f;

                // The fill uses the colour of the material at the same position. There must be at
                // least as many MaterialOder entries as boundary pairs, or this index goes out of
                // range.
                fillY.FillStyle.Color = paletteColors[loopIndex];

                // Breaking after the first fill means a single-material order draws only rows
                // 21/22.
                if (toDraw == false)
                { break; }
                xIndex = xIndex + 2;
                yIndex = yIndex + 2;
                loopIndex++;
            }

            //Plots the intersection points of planar profile and optimal profile on the same scatter plot.
            var scatterplotUB = plotObj.Plot.Add.Scatter(plotInfo[0].ToArray(), plotInfo[1].ToArray());
            // Rows 0 and 1 hold x and y for the UB points, drawn as crosses with no connecting
            // line.
            scatterplotUB.MarkerStyle.Shape = MarkerShape.Cross;
            scatterplotUB.MarkerSize = 10;
            scatterplotUB.MarkerStyle.FillColor = ScottPlot.Color.FromHex("#008000");
            scatterplotUB.MarkerStyle.OutlineWidth = 1.5f;
            scatterplotUB.MarkerStyle.OutlineColor = ScottPlot.Color.FromHex("#008000");
            scatterplotUB.LineStyle = ScottPlot.LineStyle.None;
            scatterplotUB.Label = "UB";

            var scatterplotLB = plotObj.Plot.Add.Scatter(plotInfo[2].ToArray(), plotInfo[3].ToArray());
            scatterplotLB.MarkerStyle.Shape = MarkerShape.Cross;
            scatterplotLB.MarkerSize = 8;
            scatterplotLB.MarkerStyle.FillColor = ScottPlot.Color.FromHex("#00FFFF");
            scatterplotLB.MarkerStyle.OutlineWidth = 1.5f;
            scatterplotLB.MarkerStyle.OutlineColor = ScottPlot.Color.FromHex("#00FFFF");
            scatterplotLB.LineWidth = 0;
            scatterplotLB.Label = "LB";

            //Builds the optimal profile with bench profile.
            var optimalProfile = plotObj.Plot.Add.Scatter(plotInfo[4].ToArray(), plotInfo[5].ToArray());
            // Rows 4 and 5 hold the optimal profile; the material labels further down also take
            // their positions from these rows.
            optimalProfile.MarkerStyle.Shape = MarkerShape.FilledCircle;
            optimalProfile.MarkerSize = 8;
            optimalProfile.MarkerStyle.FillColor = ScottPlot.Color.FromHex("#8B4513");
            optimalProfile.LineWidth = 2;
            optimalProfile.LineStyle.Color = ScottPlot.Color.FromHex("#8B4513");
            optimalProfile.Label = "optimal profile";

            var planarProfile = plotObj.Plot.Add.Scatter(plotInfo[6].ToArray(), plotInfo[7].ToArray());
            planarProfile.MarkerStyle.Shape = MarkerShape.FilledCircle;
            planarProfile.MarkerSize = 0;
            planarProfile.LineWidth = 1;
            planarProfile.LineStyle.Pattern = LinePattern.Dashed;
            planarProfile.LineStyle.Color = ScottPlot.Color.FromHex("#696969");
            planarProfile.Label = "planar profile";


            //Building optimal profile with bench profile if n_bench>0
            if ((plotInfo[8][0] != -99) && (plotInfo[9][0] != -99))
            {
                // Rows 8 and 9 hold the benched profile; a first value of -99 in either row means
                // there are none, and the series is left out.
                var benchProfile = plotObj.Plot.Add.Scatter(plotInfo[8].ToArray(), plotInfo[9].ToArray());
                benchProfile.MarkerStyle.Shape = MarkerShape.FilledCircle;
                benchProfile.MarkerSize = 0;
                benchProfile.LineWidth = 2;
                benchProfile.LineStyle.Pattern = LinePattern.Solid;
                benchProfile.LineStyle.Color = ScottPlot.Color.FromHex("#000000");
                benchProfile.Label = "benched profile";
            }


            // Rows 10 and 11 hold the failure mechanism line.
            var probableFM = plotObj.Plot.Add.Scatter(plotInfo[10].ToArray(), plotInfo[11].ToArray());
            probableFM.MarkerStyle.Shape = MarkerShape.FilledCircle;
            probableFM.MarkerSize = 0;
            probableFM.LineWidth = 2;
            probableFM.LineStyle.Pattern = LinePattern.Solid;
            probableFM.LineStyle.Color = ScottPlot.Color.FromHex("#FF0000");
            probableFM.Label = "failure meachanism";

            // Only the first values of rows 12 and 13 are used, as one point.
            var markerCir = plotObj.Plot.Add.Marker(plotInfo[12][0], plotInfo[13][0], MarkerShape.FilledCircle, 10);
            markerCir.MarkerStyle.Shape = MarkerShape.FilledCircle;
            markerCir.Size = 8;
            markerCir.LineWidth = 2;
            markerCir.Color = ScottPlot.Color.FromHex("#FF0000");
            markerCir.Label = "CIR";

            //Building piezometric line
            if ((plotInfo[14][0] != -99) && (plotInfo[15][0] != -99))
            {
                // Each point of rows 14 and 15 gets its own marker. Only the first marker has a
                // label, so the legend shows one entry. Row 15 must be at least as long as row 14.
                for (int i = 0; i < plotInfo[14].Count; i++)
                {
                    var temp = plotObj.Plot.Add.Marker(plotInfo[14][i], plotInfo[15][i], MarkerShape.FilledTriangleUp, 12, ScottPlot.Color.FromHex("#6495ED"));
                    if (i == 0)
                    { temp.Label = "piezometric line"; }
                }
            }
            //Building the boundary boxes.
            var boundaryBoxX = plotObj.Plot.Add.Scatter(plotInfo[16].ToArray(), plotInfo[17].ToArray());
            // Rows 16/17 and 18/19 are two dashed red series with no label, so neither appears in
            // the legend.
            boundaryBoxX.MarkerStyle.Shape = MarkerShape.FilledCircle;
            boundaryBoxX.MarkerSize = 0;
            boundaryBoxX.LineWidth = 2;
            boundaryBoxX.LineStyle.Pattern = LinePattern.Dashed;
            boundaryBoxX.LineStyle.Color = ScottPlot.Color.FromHex("#FF0000");

            var boundaryBoxY = plotObj.Plot.Add.Scatter(plotInfo[18].ToArray(), plotInfo[19].ToArray());
            boundaryBoxY.MarkerStyle.Shape = MarkerShape.FilledCircle;
            boundaryBoxY.MarkerSize = 0;
            boundaryBoxY.LineWidth = 2;
            boundaryBoxY.LineStyle.Pattern = LinePattern.Dashed;
            boundaryBoxY.LineStyle.Color = ScottPlot.Color.FromHex("#FF0000");

            // Write the material number on the graph;
            for (int i = 0; i < plotInfo[20].Count; i++)
            {
                // Row 20 holds one material number per optimal-profile point. Entries whose text
                // is "NaN" are skipped, and each label is drawn 3 m right of and 2 m below point i
                // of rows 4/5. Row 4 must be at least as long as row 20.
                if (plotInfo[20][i].ToString() != "NaN")
                {
                    ScottPlot.Plottables.Text materialNumber = plotObj.Plot.Add.Text(plotInfo[20][i].ToString(), plotInfo[4][i] + 3, plotInfo[5][i] - 2);
                    materialNumber.FontSize = 17;
                    materialNumber.Color = ScottPlot.Color.FromHex("#000000");
                }
            }

            // The last row is an arrow coordinate row; -99 as its first value means there are no
            // arrows.
            int xforcelist = plotInfo.Count - 1;
            if (plotInfo[xforcelist][0] != -99)
            {
                for (int i = 0; i < plotInfo[xforcelist].Count; i++)
                {
                    // The last four rows, taken in order, give the two endpoints of each arrow.
                    // For example, with 29 rows, rows 25 to 28 are used. The three rows before the
                    // last must be at least as long as it.
                    ScottPlot.Plottables.Arrow arrow = plotObj.Plot.Add.Arrow(plotInfo[xforcelist - 3][i], plotInfo[xforcelist - 2][i], plotInfo[xforcelist - 1][i], plotInfo[xforcelist][i]);
                    arrow.ArrowFillColor = arrow.ArrowLineColor = ScottPlot.Color.FromHex("#000000");
                    arrow.ArrowheadLength = 9;
                    arrow.ArrowheadWidth = 6;
                    arrow.ArrowLineWidth = 2;
                }
            }

            // The legend lists only the series that were given a Label.
            plotObj.Plot.ShowLegend();
            plotObj.Plot.Legend.FontSize = 12;
            plotObj.Plot.Legend.Location = Alignment.UpperRight;
            plotObj.Plot.XLabel("X_section [m]");
            plotObj.Plot.YLabel("Z_section [m]");
            // Squares the axis units so one metre spans the same length on both axes and slopes
            // keep their real angles.
            plotObj.Plot.Axes.SquareUnits();
            plotObj.Refresh();

        }//End of ConstructPlotWithBenches
        /// <summary>
        /// Constructs the plot.
        /// </summary>
        /// <param name="plotInfo">The plot information.</param>
        /// <param name="plotObj">The plot object.</param>
        /// <param name="resultSummaryPath">The result summary path.</param>
        public void ConstructPlot(List<List<double>> plotInfo, ScottPlot.WPF.WpfPlot plotObj, string resultSummaryPath)
        {
            // Clears the plot first, as ConstructPlotWithBenches does.
            plotObj.Plot.Clear();


            // In this layout, material fills start at rows 25/26, not 21/22.
            int indexForX = 25;
            int indexForY = 26;
            bool toDraw = false;


            //Need to build the plot for each material due to boundary boxes issues. 
            var pal = plotObj.Plot.Add.Palette = new ScottPlot.Palettes.Microcharts();
            var newPalette = pal;
            // MaterialOder must be non-null, and it must be non-empty for any fill to be drawn.
            // With toDraw left false, the loop adds the rows 25/26 fill and exits.
            for (int i = 0; i < MaterialOder.Count; i++)
            {
                //Add the material boundary boxes as FillY
                double[] tempPlanarProfX = plotInfo[indexForX].ToArray();
                double[] tempPlanarProfY = plotInfo[indexForY].ToArray();
                double[] fillYend = new double[tempPlanarProfX.Length];
                // The fill reaches down to z = 0, not to the row's last value as in
                // ConstructPlotWithBenches.
                for (int j = 0; j < fillYend.Length; j++)
                { fillYend[j] = 0; }
                var fillY = plotObj.Plot.Add.FillY(tempPlanarProfX, tempPlanarProfY, fillYend);
                fillY.LineStyle.Width = 1f;

                // Every material gets the same fixed colour here, not a palette colour.
                fillY.FillStyle.Color = ScottPlot.Color.FromHex("#a1793a");
                if (toDraw == false)
                { break; }
                indexForX = indexForX + 2;
                indexForY = indexForY + 2;
            }


            //Build the bench crest and toes profiles
            List<double> x = new List<double>();
            List<double> z = new List<double>();
            // Rows 8 to 11 are read as bench crest x/z and bench toe x/z.
            double[] benchCrestX = plotInfo[8].ToArray();
            double[] benchCrestZ = plotInfo[9].ToArray();
            double[] benchTopesX = plotInfo[10].ToArray();
            double[] benchTopesZ = plotInfo[11].ToArray();
            // Each pass adds two values to x and two to z, so both arrays end up twice the length
            // of row 8. Rows 9 to 11 must be at least as long as row 8.
            for (int i = 0; i < benchCrestX.Length; i++)
            {
                x.Add(benchCrestX[i]);
                x.Add(benchCrestZ[i]);
                z.Add(benchTopesX[i]);
                z.Add(benchTopesZ[i]);
            }

            // One series with no markers: consecutive points are joined by a black line.
            var benches = plotObj.Plot.Add.Scatter(x.ToArray(), z.ToArray());
            benches.MarkerStyle.Shape = MarkerShape.None;
            benches.LineWidth = 2;
            benches.LineStyle.Color = ScottPlot.Color.FromHex("#000000");
            benches.Label = "benches";



            //Plots the intersection points of planar profile and optimal profile on the same scatter plot.
            var scatterplotUB = plotObj.Plot.Add.Scatter(plotInfo[4].ToArray(), plotInfo[5].ToArray());
            // Despite its name, this series draws rows 4/5 and carries the optimal profile label.
            scatterplotUB.MarkerStyle.Shape = MarkerShape.FilledCircle;
            scatterplotUB.MarkerSize = 7;
            scatterplotUB.MarkerStyle.FillColor = ScottPlot.Color.FromHex("#000000");
            scatterplotUB.LineWidth = 2;
            scatterplotUB.LineStyle.Color = ScottPlot.Color.FromHex("#0000FF");
            scatterplotUB.Label = "optimal profile";



            var planarProfile = plotObj.Plot.Add.Scatter(plotInfo[6].ToArray(), plotInfo[7].ToArray());
            planarProfile.MarkerStyle.Shape = MarkerShape.FilledCircle;
            planarProfile.MarkerSize = 0;
            planarProfile.LineWidth = 2;
            planarProfile.LineStyle.Pattern = LinePattern.Dashed;
            planarProfile.LineStyle.Color = ScottPlot.Color.FromHex("#696969");
            planarProfile.Label = "planar profile";


            // Rows 16/17 are the failure mechanism in this layout, where ConstructPlotWithBenches
            // uses rows 10/11.
            var probableFM = plotObj.Plot.Add.Scatter(plotInfo[16].ToArray(), plotInfo[17].ToArray());
            probableFM.MarkerStyle.Shape = MarkerShape.FilledCircle;
            probableFM.MarkerSize = 0;
            probableFM.LineWidth = 2;
            probableFM.LineStyle.Pattern = LinePattern.Solid;
            probableFM.LineStyle.Color = ScottPlot.Color.FromHex("#FF0000");
            probableFM.Label = "failure meachanism";


            //Building the boundary boxes
            var boundaryBoxX = plotObj.Plot.Add.Scatter(plotInfo[20].ToArray(), plotInfo[21].ToArray());
            // Rows 20 to 23 hold the two dashed boundary lines. They have no labels and stay out
            // of the legend.
            boundaryBoxX.MarkerStyle.Shape = MarkerShape.FilledCircle;
            boundaryBoxX.MarkerSize = 0;
            boundaryBoxX.LineWidth = 2;
            boundaryBoxX.LineStyle.Pattern = LinePattern.Dashed;
            boundaryBoxX.LineStyle.Color = ScottPlot.Color.FromHex("#FF0000");

            var boundaryBoxY = plotObj.Plot.Add.Scatter(plotInfo[22].ToArray(), plotInfo[23].ToArray());
            boundaryBoxY.MarkerStyle.Shape = MarkerShape.FilledCircle;
            boundaryBoxY.MarkerSize = 0;
            boundaryBoxY.LineWidth = 2;
            boundaryBoxY.LineStyle.Pattern = LinePattern.Dashed;
            boundaryBoxY.LineStyle.Color = ScottPlot.Color.FromHex("#FF0000");
            //Plot the CIR as marker.
            var markerCir = plotObj.Plot.Add.Marker(plotInfo[18][0], plotInfo[19][0], MarkerShape.FilledCircle, 10);
            // The CIR point comes from the first values of rows 18 and 19; it has no label, so it
            // is not in the legend.
            markerCir.MarkerStyle.Shape = MarkerShape.FilledCircle;
            markerCir.Size = 8;
            markerCir.LineWidth = 2;
            markerCir.Color = ScottPlot.Color.FromHex("#FF0000");



            plotObj.Plot.ShowLegend();
            plotObj.Plot.Legend.FontSize = 12;
            plotObj.Plot.Legend.Location = Alignment.UpperRight;
            plotObj.Plot.XLabel("x [m]");
            plotObj.Plot.YLabel("z [m]");

            // Fits both axes to the data without inverting either; unlike the other layout, units
            // are not forced to be square.
            plotObj.Plot.Axes.AutoScale(false, false);
            plotObj.Refresh();

        }//End of ConstructPlot
        /// <summary>
        /// Reads the benches from the result summary.
        /// </summary>
        /// <param name="resultSummaryPath">The result summary path.</param>
        public void AddBenches(string resultSummaryPath)
        {
            // The lines are read lazily; Count opens the file, and the parse below reads it again.
            IEnumerable<string> content = File.ReadLines(resultSummaryPath);
            // An empty file skips parsing.
            if (content.Count() > 0)
            {
                //Benches here means bench toes.
                List<double> benchX = new List<double>();
                List<double> benchZ = new List<double>();
                List<double> benchAlpha = new List<double>();

                // The three lists start empty and are passed by reference.
                ParseResultSummary(content, ref benchX, ref benchZ, ref benchAlpha);
            }
        }

        /// <summary>
        /// Parses the result summary up to its separator line.
        /// </summary>
        /// <param name="outputLines">The output file containing result summary.</param>
        /// <param name="x">The output bench X.</param>
        /// <param name="z">The output bench Z.</param>
        /// <param name="alpha">The output bench alpha.</param>
        public void ParseResultSummary(IEnumerable<string> outputLines, ref List<double> x, ref List<double> z, ref List<double> alpha)
        {
            // Counts the lines before the first line that starts with a run of dashes. If there is
            // none, i ends equal to the number of lines.
            int i = 0;
            foreach (string line in outputLines)
            {
                // The check is StartsWith, so any line that begins with this run of dashes ends
                // the count.
                if (line.StartsWith("------------------"))
                { break; }
                else
                { i++; }
            }
            // Copies every line, including those after the separator, into an array.
            string[] benchToeCoordinates = outputLines.ToArray();
        }
    }
}
