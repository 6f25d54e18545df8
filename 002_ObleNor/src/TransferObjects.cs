/*
 * Plain data classes grouped as the inputs to the optimiser, with SimulationInputDefinition as the
 * root object. The root holds the layers, the water table and topography coordinates, the general
 * slope properties, the optimiser settings and a simulation name. Each Layer nests its bench
 * geometry and a strength model that keeps Hoek-Brown and Mohr-Coulomb parameter sets side by
 * side. Trailing comments on properties give the matching optimiser variable names. Constructors
 * create nested objects and most lists so a fresh definition can be filled in without null checks,
 * but several lists stay null until assigned. ProcessedInput stands apart from the root and holds
 * a face angle plus road angle and position arrays.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace ObleNor
{
    #region Inputs to optimiser

    // Variable name in the optimiser is the corresponding field.
    public class ProcessedInput
    {
        public double FaceAngle { get; set; } //beta_out

        public double[] RoadAngle { get; set; } //road_angle

        public double[] RoadPosition { get; set; } //road_position
    }

    public class SimulationInputDefinition
    {
        public List<Layer> Layers { get; set; }

        public Watertable Watertable { get; set; }

        public Topo_Layer Topo_Layer { get; set; }

        public GeneralProperties GeneralProperties { get; set; }

        public OptimiserSettings OptimiserSettings { get; set; }

        public string SimulationName { get; set; }

        /// <summary>
        /// Every nested settings object is created here so a new definition can be filled field by
        /// field, but the lists inside Watertable and Topo_Layer are still null afterwards.
        /// </summary>
        public SimulationInputDefinition()
        {
            Layers = new List<Layer>();
            Watertable = new Watertable();
            Topo_Layer = new Topo_Layer();
            GeneralProperties = new GeneralProperties();
            OptimiserSettings = new OptimiserSettings();
        }
    }

    public class BenchProperties
    {
        // Variable name in the optimiser is the field name, .
        public double BenchHeight { get; set; } //new_bench_height

        public double MinBermWidth { get; set; } //new_berm_width

        public double UnitWeight { get; set; } //new_unit_weight

        public double BenchFaceAngle { get; set; }
    }

    public class HoekBrown
    {
        /// <summary>
        /// This is the only nullable input in these classes, so it can stay null while every other
        /// strength value defaults to 0.
        /// </summary>
        public double? Sigma3_max { get; set; }

        public double Sigma_ci { get; set; }

        public double GeologicalStrengthIndex { get; set; }

        public double m_i { get; set; }

        public double DisturbanceFactor { get; set; }
    }

    public class MohrCoulomb
    {
        public double Phi { get; set; }

        public double Cohesion { get; set; }
    }

    public class StrengthModelProperties
    {
        /// <summary>
        /// A string names which of the two parameter sets applies; both sets are always
        /// constructed, and nothing here checks the name against them.
        /// </summary>
        public string SelectedModel { get; set; }

        public HoekBrown HoekBrown { get; set; }

        public MohrCoulomb MohrCoulomb { get; set; }

        public StrengthModelProperties()
        {
            HoekBrown = new HoekBrown();
            MohrCoulomb = new MohrCoulomb();
        }
    }

    public class GeneralProperties
    {

        // Assuming all nullable fields cannot have a value of null.
        public double TensionCrack { get; set; } //tension_crack

        public double SurchargeLoad { get; set; } //surcharge_load

        public double InclinationSurchargeLoad { get; set; }

        public double SurchargeDistanceFromCrest { get; set; }

        /// <summary>
        /// The layer id is stored as a double, the same type as Layer.Id.
        /// </summary>
        public double CrestLayerID { get; set; }

        public List<double> CrestPoint_Local { get; set; }

        public double SlopeHeight { get; set; } //hb_toe_to_heel

        public List<double> Material_Order { get; set; } //material_order

        public List<double> Benches_Height { get; set; } //new_heights

        public string SlopeSide { get; set; } //slope_side

        public List<double> RoadWidth { get; set; } //road_width

        public List<double> RoadVertical { get; set; } //road_vertical

        public double FoS { get; set; } //FoS

        /// <summary>
        /// All five lists start empty rather than null, so callers can add to them at once.
        /// </summary>
        public GeneralProperties()
        {
            CrestPoint_Local = new List<double>();
            Material_Order = new List<double>();
            Benches_Height = new List<double>();
            RoadWidth = new List<double>();
            RoadVertical = new List<double>();

        }
    }

    public class Layer
    {
        public string Name { get; set; }

        public BenchProperties BenchProperties { get; set; }

        public StrengthModelProperties StrengthModel { get; set; }

        // Layer Id are in order from bottom [1] to top [4].
        public double Id { get; set; }

        public string BenchDefinedBy { get; set; }

        /// <summary>
        /// Neither section list is created by the constructor, so both stay null until assigned.
        /// </summary>
        public List<List<double>> X_section { get; set; }

        public List<List<double>> Z_section { get; set; }

        public Layer()
        {
            BenchProperties = new BenchProperties();
            StrengthModel = new StrengthModelProperties();
        }
    }

    /// <summary>
    /// There is no constructor, so numeric settings default to 0 and strings to null until
    /// assigned.
    /// </summary>
    public class OptimiserSettings
    {
        // Below parameters that are null should be converted to a null before being written to a file.
        public int NWorkers { get; set; } // avail_cpu

        public int MaxFoSIterations { get; set; } //iterationnn

        public double GridResolution { get; set; } //grid_resolution

        public double FoSTolerance { get; set; } //tolerance

        public double TolBind { get; set; } //tol_bind

        public double MeshTolerance { get; set; } //tol_mesh

        public double Threshold1 { get; set; } //threshold1

        public int MaxIterations { get; set; } //max_iterationsnn

        public double StartOSA { get; set; } //start_OSA

        public string PowerFitType { get; set; } //power_fittype

        public string StartProfile { get; set; } //start_profile
    }

    /// <summary>
    /// Both lists start null because no constructor creates them.
    /// </summary>
    public class Watertable
    {
        public List<double> X_water { get; set; }

        public List<double> Z_water { get; set; }
    }

    public class Topo_Layer
    {
        public List<double> Topo_Layer_X { get; set; }

        public List<double> Topo_Layer_Z { get; set; }
    }

    #endregion
}
