/*
 * Checks the CSV that CSVGenerator builds from a slope definition. NewLayer and NewSlope build the
 * definition. ConvertToCSV follows the application's path: it writes the definition to JSON,
 * converts it, saves the result and returns the 39 rows. Each test picks rows through the index
 * constants and compares whole rows. In every row checked here except the water table rows, there
 * is one more cell than Material_Order has entries, and -98 fills the unused cells.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ObleNor;
using Xunit;

namespace ObleNor.Tests
{
    public class CSVGeneratorTests
    {
        // Rows of InputCSVProcessing.AddInputParameters.
        private const int Phi = 0, UnitWeight = 2, RoadAngle = 6, RoadPosition = 7, NPoints = 8, MCNumber = 14, MaterialOrder = 15,
            SigmaCi = 16, GSI = 17, Sigma3Max = 20, Case = 22, WatertableX = 26, HBNumber = 27, WatertableZ = 30, MinBermWidth = 37;

        /// <summary>
        /// Values are offset by id so each material can be recognised in the output; for example,
        /// id 1 gives Phi 31 and unit weight 21.
        /// </summary>
        private static Layer NewLayer(double id, string model)
        {
            var layer = new Layer { Name = "Layer " + id, Id = id };
            layer.BenchProperties = new BenchProperties { BenchHeight = 10, MinBermWidth = 5, UnitWeight = 20 + id, BenchFaceAngle = 70 };
            layer.StrengthModel.SelectedModel = model;
            layer.StrengthModel.MohrCoulomb = new MohrCoulomb { Phi = 30 + id, Cohesion = 100 };
            layer.StrengthModel.HoekBrown = new HoekBrown { Sigma_ci = 120, GeologicalStrengthIndex = 60, m_i = 25, DisturbanceFactor = 1 };
            return layer;
        }

        // The definition as PropertyDefinition writes it: -99 for no surcharge, crack or roads.
        private static SimulationInputDefinition NewSlope(List<double> materialOrder, params Layer[] layers)
        {
            var input = new SimulationInputDefinition { SimulationName = "Section A" };
            input.Layers.AddRange(layers);
            // Each bench is 10 high, so SlopeHeight is 10 times the number of benches, for example
            // 30 for three.
            input.GeneralProperties = new GeneralProperties
            {
                TensionCrack = -99, SurchargeLoad = -99, InclinationSurchargeLoad = -99, SurchargeDistanceFromCrest = -99,
                SlopeHeight = 10 * materialOrder.Count, FoS = 1.3,
                Material_Order = materialOrder, Benches_Height = materialOrder.Select(id => 10.0).ToList(),
                RoadVertical = new List<double> { -99 }, RoadWidth = new List<double> { -99 },
            };
            input.OptimiserSettings = new OptimiserSettings { NWorkers = 4, MaxFoSIterations = 20, MaxIterations = -99, StartOSA = -99, PowerFitType = "power-2", StartProfile = "Planar" };
            return input;
        }

        // JSON file, then CSV, as SimulationSliceViewModel.GenerateInput does.
        private static string[] ConvertToCSV(SimulationInputDefinition input)
        {
            string json = Path.GetTempFileName(), csv = Path.GetTempFileName();
            File.WriteAllText(json, JsonConvert.SerializeObject(input, Formatting.Indented));
            var generator = new CSVGenerator();
            generator.GenerateInputCSV(json, 9);
            // Saving succeeds only after a build; the last test shows it fails before one.
            Assert.True(generator.SaveCSVFile(csv));
            string[] rows = File.ReadAllLines(csv);
            File.Delete(json);
            File.Delete(csv);
            // The row count is fixed at 39 whatever the number of layers or benches.
            Assert.Equal(39, rows.Length);
            return rows;
        }

        [Fact]
        public void HomogeneousMohrCoulombSlopeIsCaseOne()
        {
            string[] rows = ConvertToCSV(NewSlope(new List<double> { 1, 1, 1 }, NewLayer(1, "Mohr-Coulomb")));

            // A single Mohr-Coulomb material gives case 1, with one Mohr-Coulomb and no Hoek-Brown
            // material.
            Assert.Equal("1,-98,-98,-98", rows[Case]);
            Assert.Equal("1,-98,-98,-98", rows[MCNumber]);
            Assert.Equal("0,-98,-98,-98", rows[HBNumber]);
            Assert.Equal("1,1,1,-98", rows[MaterialOrder]);
            Assert.Equal("4,-98,-98,-98", rows[NPoints]);
            Assert.Equal("31,-98,-98,-98", rows[Phi]);
            // With no Hoek-Brown material, the Sigma_ci row holds padding only.
            Assert.Equal("-98,-98,-98,-98", rows[SigmaCi]);
            // One minimum berm width per bench, each 5 from NewLayer.
            Assert.Equal("5,5,5,-98", rows[MinBermWidth]);
            // A road given as -99, like an empty water table, leaves only -98 in the row.
            Assert.Equal("-98,-98,-98,-98", rows[RoadPosition]);
            Assert.Equal("-98,-98,-98,-98", rows[WatertableX]);
        }

        [Fact]
        public void HomogeneousHoekBrownSlopeIsCaseFive()
        {
            string[] rows = ConvertToCSV(NewSlope(new List<double> { 2, 2 }, NewLayer(2, "Hoek-Brown")));

            Assert.Equal("5,-98,-98", rows[Case]);
            Assert.Equal("0,-98,-98", rows[MCNumber]);
            Assert.Equal("1,-98,-98", rows[HBNumber]);
            Assert.Equal("2,2,-98", rows[MaterialOrder]);
            // A Hoek-Brown-only slope leaves Phi empty, while Sigma_ci and GSI carry 120 and 60
            // from NewLayer.
            Assert.Equal("-98,-98,-98", rows[Phi]);
            Assert.Equal("120,-98,-98", rows[SigmaCi]);
            Assert.Equal("60,-98,-98", rows[GSI]);
            // No Sigma3_max is sent as -1.
            Assert.Equal("-1,-98,-98", rows[Sigma3Max]);
        }

        [Fact]
        public void LayeredSlopeWithRoadAndWaterTableIsCaseNine()
        {
            // The layers are given in descending Id to show that the output sorts them.
            SimulationInputDefinition input = NewSlope(new List<double> { 1, 1, 2, 2, 3 },
                NewLayer(3, "Mohr-Coulomb"), NewLayer(2, "Hoek-Brown"), NewLayer(1, "Mohr-Coulomb"));
            input.GeneralProperties.RoadVertical = new List<double> { 20 };
            input.GeneralProperties.RoadWidth = new List<double> { 15 };
            input.Watertable.X_water = new List<double> { 0, 10, 20, 30, 40, 50, 60 };
            input.Watertable.Z_water = new List<double> { 45, 40, 35, 30, 25, 20, 15 };

            string[] rows = ConvertToCSV(input);

            Assert.Equal("9,-98,-98,-98,-98,-98", rows[Case]);
            // Materials 1 and 3 count as Mohr-Coulomb and material 2 as Hoek-Brown, which gives
            // case 9.
            Assert.Equal("2,-98,-98,-98,-98,-98", rows[MCNumber]);
            Assert.Equal("1,-98,-98,-98,-98,-98", rows[HBNumber]);
            Assert.Equal("1,1,2,2,3,-98", rows[MaterialOrder]);
            // Materials by ascending Id; Mohr-Coulomb ones fill the Hoek-Brown rows with -1000 - Id.
            Assert.Equal("31,33,-98,-98,-98,-98", rows[Phi]);
            Assert.Equal("21,22,23,-98,-98,-98", rows[UnitWeight]);
            Assert.Equal("5,120,5,-98,-98,-98", rows[SigmaCi]);
            // Material 1 gives -1000 - 1 = -1001 and material 3 gives -1003, while material 2
            // shows its GSI of 60.
            Assert.Equal("-1001,60,-1003,-98,-98,-98", rows[GSI]);
            Assert.Equal("-1001,-1,-1003,-98,-98,-98", rows[Sigma3Max]);
            // The road 20 m below the crest takes benches 2 and 3.
            Assert.Equal("2,3,-98,-98,-98,-98", rows[RoadPosition]);
            // Only the width of the road angle row is checked, six cells for five benches.
            Assert.Equal(6, rows[RoadAngle].Split(',').Length);
            // More water points than columns: no padding and no trailing comma.
            Assert.Equal("0,10,20,30,40,50,60", rows[WatertableX]);
            Assert.Equal("45,40,35,30,25,20,15", rows[WatertableZ]);
        }

        [Fact]
        public void SaveWritesNothingBeforeASuccessfulBuild()
        {
            // A fresh name makes sure no earlier file can be mistaken for one written here.
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");

            // Without GenerateInputCSV, saving fails and no file is created.
            Assert.False(new CSVGenerator().SaveCSVFile(csv));
            Assert.False(File.Exists(csv));
        }
    }
}
