/*
 * Tests how PlotGenerator pulls numbers out of an input summary text file. Each test writes a
 * small temporary summary in which each heading is followed by a line of space-separated numbers.
 * It then asks ReadInputSummary for one heading and checks the list that call fills by ref. A
 * heading that is absent from the file must leave the caller's list untouched.
 */
using System.Collections.Generic;
using System.IO;
using ObleNor;
using Xunit;

namespace ObleNor.Tests
{
    public class PlotGeneratorTests
    {
        /// <summary>
        /// Headings are whole lines and their numbers sit on the very next line; the first line is
        /// a title that no test asks for.
        /// </summary>
        private static string WriteSummary()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[]
            {
                "Input summary",
                "Order of the different geomaterials",
                "2 1 3",
                "Bench height",
                "10 15",
            });
            return path;
        }

        [Fact]
        public void InputSummaryNumbersAreReadFromTheLineAfterTheHeading()
        {
            string path = WriteSummary();
            var order = new List<double>();
            var heights = new List<double>();

            new PlotGenerator(null).ReadInputSummary(path, ref order, "Order of the different geomaterials");
            new PlotGenerator(null).ReadInputSummary(path, ref heights, "Bench height");

            Assert.Equal(new List<double> { 2, 1, 3 }, order);
            Assert.Equal(new List<double> { 10, 15 }, heights);
            File.Delete(path);
        }

        [Fact]
        public void AnAbsentHeadingLeavesTheListAsItWas()
        {
            string path = WriteSummary();
            // The list starts non-empty, so the test can tell that nothing was cleared or
            // appended.
            var angles = new List<double> { 70 };

            new PlotGenerator(null).ReadInputSummary(path, ref angles, "BenchFaceAngle");

            Assert.Equal(new List<double> { 70 }, angles);
            File.Delete(path);
        }
    }
}
