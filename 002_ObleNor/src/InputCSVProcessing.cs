/*
 * Turns a simulation input definition into a set of named, comma-separated rows, one per MATLAB
 * input variable, and writes the row texts line by line to a CSV file. GetSimulationCase runs
 * first: it counts the Mohr-Coulomb and Hoek-Brown materials named in Material_Order, checks for a
 * surcharge, and sets a case number and the homogeneous flag. BuildInitialInputMatrix then creates
 * the rows and fills those common to every case. ProcessHomogenous or ProcessNonHomogenous fills
 * the face, road and berm geometry rows and checks the angles through VerifyProcessing. All rows
 * share InputMatrix and are padded with -98 up to N_Segments + 1 columns by
 * WriteSingleEntryProperty and WriteVectorProperty, so N_Segments must be set before either is
 * called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Documents;
using static System.Windows.Forms.LinkLabel;
using ObleNor.ViewModel.Application.Explorer;

namespace ObleNor
{
    /// <summary>
    /// Each property setter returns early when the new value equals the stored one and otherwise
    /// stores it and calls RaisePropertyChanged with the property's name, so bound views only hear
    /// of real changes.
    /// </summary>
    public class InputCSVProcessing : BaseViewModel
    {
        #region Constructors


        /// <summary>
        /// Only stores the section; no processing method here reads SliceItem, as they all take the
        /// definition as an argument.
        /// </summary>
        public InputCSVProcessing(SectionItem slice)
        {
            SliceItem = slice;
        }

        /// <summary>
        /// InputMatrix and RequiredParamsForProcessing stay null until BuildInitialInputMatrix
        /// creates them, so the write and process methods must not run before it.
        /// </summary>
        public InputCSVProcessing()
        {

        }
        #endregion Constructors
        #region Public Properties

        private SectionItem _sliceItem;
        public SectionItem SliceItem
        {
            get
            {
                return _sliceItem;
            }
            set
            {
                // For reference types the static Equals compares with the type's own Equals, which
                // is reference identity unless the type overrides it.
                if (Equals(_sliceItem, value))
                    return;
                _sliceItem = value;
                RaisePropertyChanged("SliceItem");
            }
        }

        private SimulationInputDefinition inputParameters;
        public SimulationInputDefinition InputParameters
        {
            get
            {
                return inputParameters;
            }
            set
            {
                if (Equals(inputParameters, value))
                    return;
                inputParameters = value;
                RaisePropertyChanged("InputParameters");
            }
        }

        /// <summary>
        /// Set twice by GetSimulationCase; the value that stays is the number of distinct
        /// Mohr-Coulomb Ids named in Material_Order, not the count over all layers.
        /// </summary>
        private int mC_materials;
        public int MC_materials
        {
            get
            {
                return mC_materials;
            }
            set
            {
                if (mC_materials == value)
                    return;
                mC_materials = value;
                RaisePropertyChanged("MC_materials");
            }
        }

        /// <summary>
        /// Like MC_materials, ends as the number of distinct Hoek-Brown Ids named in
        /// Material_Order; BuildInitialInputMatrix uses it to choose how the Hoek-Brown rows are
        /// built.
        /// </summary>
        private int hB_materials;
        public int HB_materials
        {
            get
            {
                return hB_materials;
            }
            set
            {
                if (hB_materials == value)
                    return;
                hB_materials = value;
                RaisePropertyChanged("HB_materials");
            }
        }

        /// <summary>
        /// Holds 1 or 0 as returned by IsSurchargeProvided.
        /// </summary>
        private int _surchargeProvided;
        public int SurchargeProvided
        {
            get
            {
                return _surchargeProvided;
            }
            set
            {
                if (_surchargeProvided == value)
                    return;
                _surchargeProvided = value;
                RaisePropertyChanged("SurchargeProvided");
            }
        }

        /// <summary>
        /// One of 1 to 10, or -99 when GetSimulationCase matches no combination; written to the
        /// Case row.
        /// </summary>
        private int simulationCase;
        public int SimulationCase
        {
            get
            {
                return simulationCase;
            }
            set
            {
                if (simulationCase == value)
                    return;
                simulationCase = value;
                RaisePropertyChanged("SimulationCase");
            }
        }

        private GeneralProperties generalProperties;
        public GeneralProperties GeneralProperties
        {
            get
            {
                return generalProperties;
            }
            set
            {
                if (Equals(generalProperties, value))
                    return;
                generalProperties = value;
                RaisePropertyChanged("GeneralProperties");
            }
        }

        private OptimiserSettings optimiserProperties;
        public OptimiserSettings OptimiserProperties
        {
            get
            {
                return optimiserProperties;
            }
            set
            {
                if (Equals(optimiserProperties, value))
                    return;
                optimiserProperties = value;
                RaisePropertyChanged("OptimiserProperties");
            }
        }

        /// <summary>
        /// Set only inside GetSimulationCase's matched branches, so a -99 case leaves the previous
        /// value in place.
        /// </summary>
        private bool isHomogenous;
        public bool IsHomogenous
        {
            get
            {
                return isHomogenous;
            }
            set
            {
                if (isHomogenous == value)
                    return;
                isHomogenous = value;
                RaisePropertyChanged("IsHomogenous");
            }
        }

        /// <summary>
        /// Equal to N_Benches; every padded row has N_Segments + 1 columns.
        /// </summary>
        private int n_segments;
        public int N_Segments
        {
            get
            {
                return n_segments;
            }
            set
            {
                if (n_segments == value)
                    return;
                n_segments = value;
                RaisePropertyChanged("N_Segments");
            }
        }

        /// <summary>
        /// Counts Material_Order entries, repeats included, so an Id listed twice makes two
        /// benches.
        /// </summary>
        private int n_benches;
        public int N_Benches
        {
            get
            {
                return n_benches;
            }
            set
            {
                if (n_benches == value)
                    return;
                n_benches = value;
                RaisePropertyChanged("N_Benches");
            }
        }

        /// <summary>
        /// 0 when RoadVertical holds -99, otherwise the number of RoadVertical entries; each road
        /// later gives two RoadPosition values.
        /// </summary>
        private int n_roads;
        public int N_Roads
        {
            get
            {
                return n_roads;
            }
            set
            {
                if (n_roads == value)
                    return;
                n_roads = value;
                RaisePropertyChanged("N_Roads");
            }
        }

        /// <summary>
        /// Always N_Segments + 1 after BuildInitialInputMatrix; written to the n_points row and
        /// used as the limit in VerifyProcessing.
        /// </summary>
        private int n_points;
        public int N_Points
        {
            get
            {
                return n_points;
            }
            set
            {
                if (n_points == value)
                    return;
                n_points = value;
                RaisePropertyChanged("N_Points");
            }
        }

        private int n_berms;
        public int N_Berms
        {
            get
            {
                return n_berms;
            }
            set
            {
                if (n_berms == value)
                    return;
                n_berms = value;
                RaisePropertyChanged("N_Berms");
            }
        }

        private int n_layers;
        public int N_Layers
        {
            get
            {
                return n_layers;
            }
            set
            {
                if (n_layers == value)
                    return;
                n_layers = value;
                RaisePropertyChanged("N_Layers");
            }
        }

        #region InputFileProcessing

        /// <summary>
        /// Maps each MATLAB variable name to its row text; the keys and their order come from
        /// AddInputParameters.
        /// </summary>
        private IDictionary<string, string> inputMatrix;

        public IDictionary<string, string> InputMatrix
        {
            get
            {
                return inputMatrix;
            }
            set
            {
                if (Equals(inputMatrix, value))
                    return;
                inputMatrix = value;
                RaisePropertyChanged("InputMatrix");
            }
        }

        /// <summary>
        /// Holds two rows, MinBermWidth and BenchFaceAngle, each a comma list of one value per
        /// bench followed by N_Segments as a last entry; they are parsed by the process methods and
        /// never written to the CSV.
        /// </summary>
        private IDictionary<string, string> requiredParamsForProcessing;

        public IDictionary<string, string> RequiredParamsForProcessing
        {
            get
            {
                return requiredParamsForProcessing;
            }
            set
            {
                if (Equals(requiredParamsForProcessing, value))
                    return;
                requiredParamsForProcessing = value;
                RaisePropertyChanged("RequiredParamsForProcessing");
            }
        }


        //Those are the variables, whose name is needed for the variable name in .m file (MATLAB).
        public void AddInputParameters()
        {

            // WriteToCSV writes only the values, in the dictionary's enumeration order, so the
            // output carries no names and a row is known only by its position; the numbered
            // comments give that position.
            InputMatrix.Add("Phi", "");  //0 
            InputMatrix.Add("Cohesion", ""); //1
            InputMatrix.Add("UnitWeight", "");  //2
            InputMatrix.Add("SlopeHeight", "");  //3
            InputMatrix.Add("FoS", "");    //4
            InputMatrix.Add("FaceAngle", ""); //5
            InputMatrix.Add("RoadAngle", "");//6
            InputMatrix.Add("RoadPosition", "");  //7
            InputMatrix.Add("n_points", "");  //8   
            InputMatrix.Add("StartProfile", "");  //9
            InputMatrix.Add("SurchargeLoad", "");  //10
            InputMatrix.Add("InclinationSurchargeLoad", ""); //11
            InputMatrix.Add("H_load", "(not needed was used with overburden)");  //12
            InputMatrix.Add("SurchargeDistanceFromCrest", ""); //13
            InputMatrix.Add("mc_materials_number", ""); //14
            InputMatrix.Add("MaterialOrder", ""); //15
            InputMatrix.Add("Sigma_ci", ""); //16
            InputMatrix.Add("GeologicalStrengthIndex", ""); //17
            InputMatrix.Add("m_i", ""); //18
            InputMatrix.Add("DisturbanceFactor", ""); //19
            InputMatrix.Add("Sigma3_max", ""); //20
            InputMatrix.Add("max_beta_plan_geometry_lim", ""); //21 
            InputMatrix.Add("Case", "");  //22
            InputMatrix.Add("MaxFoSIterations", "");  //23
            InputMatrix.Add("FoSTolerance", "");  //24
            InputMatrix.Add("NWorkers", "");  //25
            InputMatrix.Add("Watertable_X", "");  //26
            InputMatrix.Add("hb_materials_number", "");  //27
            InputMatrix.Add("StartOSA", "");//28
            InputMatrix.Add("PowerFitType", "");//29
            InputMatrix.Add("Watertable_Z", "");//30
            InputMatrix.Add("GridResolution", ""); //31
            InputMatrix.Add("TensionCrack", "");  //32
            InputMatrix.Add("TolBind", "");  //33
            InputMatrix.Add("MaxIterations", "");  //34
            InputMatrix.Add("MeshTolerance", "");  //35
            InputMatrix.Add("Threshold1", "");//36
            InputMatrix.Add("MinBermWidth", "");//37
            InputMatrix.Add("SimulationName", "");//38

            // Both rows start empty and are built by appending in BuildInitialInputMatrix;
            // MinBermWidth here is separate from the InputMatrix row of the same name.
            RequiredParamsForProcessing.Add("MinBermWidth", ""); //37
            RequiredParamsForProcessing.Add("BenchFaceAngle", "");

        }

        /// <summary>
        /// Keeps the definition read from the JSON. A null definition, from an empty file, stays
        /// null, and the caller then builds nothing.
        /// </summary>
        public void InitParameters(SimulationInputDefinition inputParameters)
        {
            InputParameters = inputParameters;
        }

        /// <summary>
        /// Creates the matrix with every row of AddInputParameters and fills the rows that do not
        /// depend on the homogeneous or non-homogeneous processing. FaceAngle, RoadAngle,
        /// RoadPosition, MinBermWidth and max_beta_plan_geometry_lim stay empty for
        /// ProcessHomogenous and ProcessNonHomogenous. H_load keeps its text. Must run after
        /// GetSimulationCase, whose case and material counts are written here.
        /// Each bench in Material_Order is one segment, so a row has N_Segments + 1 columns. The
        /// materials are the layers named in Material_Order, by ascending Id.
        /// </summary>
        public void BuildInitialInputMatrix(SimulationInputDefinition inputParameters)
        {
            // New dictionaries each time, because AddInputParameters cannot add its keys twice.
            InputMatrix = new Dictionary<string, string>();
            RequiredParamsForProcessing = new Dictionary<string, string>();
            AddInputParameters();

            // The process methods read GeneralProperties from this property, not from their
            // argument, so they rely on this assignment having run; their changes to RoadWidth
            // also land in this same object.
            GeneralProperties = inputParameters.GeneralProperties;
            OptimiserProperties = inputParameters.OptimiserSettings;

            N_Layers = inputParameters.Layers.Count;
            N_Benches = GeneralProperties.Material_Order.Count;
            N_Segments = N_Benches;
            // Example: Material_Order 1,2,2 gives 3 benches, 3 segments and 4 points, so each row
            // ends up with 4 columns.
            N_Points = N_Segments + 1;
            // The -99 pair written by PropertyDefinition means no roads.
            N_Roads = GeneralProperties.RoadVertical.Contains(-99) ? 0 : GeneralProperties.RoadVertical.Count;
            // Every bench but one ends on a berm or a road. Example: 3 benches and no roads give 2
            // berms.
            N_Berms = N_Benches - N_Roads - 1;

            // An Id repeated in Material_Order still selects its layer once. Example:
            // Material_Order 2,1,2 with layers 1, 2 and 3 gives layers 1 and 2, in that order;
            // layer 3 is left out.
            List<Layer> materials = inputParameters.Layers.Where(l => GeneralProperties.Material_Order.Contains(l.Id)).OrderBy(l => l.Id).ToList();

            // Phi and cohesion of the Mohr-Coulomb materials only, by ascending Id.
            List<double> phi = new List<double>();
            List<double> cohesion = new List<double>();
            // GetSortedMCLayerIDs also skips layers whose name starts with Water_table and keeps
            // any model other than Hoek-Brown; First takes the first layer with a matching Id.
            foreach (double id in GetSortedMCLayerIDs(materials))
            {
                MohrCoulomb mohrCoulomb = materials.First(l => l.Id == id).StrengthModel.MohrCoulomb;
                phi.Add(mohrCoulomb.Phi);
                cohesion.Add(mohrCoulomb.Cohesion);
            }
            WriteVectorProperty("Phi", phi);
            WriteVectorProperty("Cohesion", cohesion);
            // UnitWeight covers every selected material of both models, in ascending Id order,
            // while Phi and Cohesion cover only the Mohr-Coulomb ones.
            WriteVectorProperty("UnitWeight", materials.Select(l => l.BenchProperties.UnitWeight).ToList());

            // Hoek-Brown rows have one column per material, and a Mohr-Coulomb material's column
            // holds its -1000 - Id notation. With no Hoek-Brown material they hold only -98.
            string[] hoekBrownRows = { "Sigma_ci", "GeologicalStrengthIndex", "m_i", "DisturbanceFactor", "Sigma3_max" };
            if (HB_materials > 0)
            {
                // putComma is false only for the first material, so the first value is not
                // preceded by a comma; the Hoek-Brown values are appended to rows that are still
                // empty at this point.
                bool putComma = false;
                foreach (Layer layer in materials)
                {
                    if (layer.StrengthModel.SelectedModel == "Hoek-Brown")
                    {
                        HoekBrown hoekBrown = layer.StrengthModel.HoekBrown;
                        // An unavailable Sigma3_max is written as -1, as its entry asks.
                        double[] values = { hoekBrown.Sigma_ci, hoekBrown.GeologicalStrengthIndex, hoekBrown.m_i, hoekBrown.DisturbanceFactor, hoekBrown.Sigma3_max ?? -1 };
                        for (int i = 0; i < hoekBrownRows.Length; i++)
                        {
                            InputMatrix[hoekBrownRows[i]] += (putComma ? "," : "") + values[i].ToString("0.####");
                        }
                    }
                    else
                    {
                        // For a Mohr-Coulomb layer the same five rows get its notation; on the
                        // first material it assigns the rows rather than appending.
                        SetMCNotationForMixedCase(layer.Id, putComma);
                    }
                    putComma = true;
                }
                // Pads from the number of written materials up to N_Segments + 1. Example: 2
                // materials and 3 segments add ",-98" twice, giving 4 columns.
                foreach (string row in hoekBrownRows)
                {
                    for (int i = materials.Count; i < N_Segments + 1; i++)
                    {
                        InputMatrix[row] += ",-98";
                    }
                }
            }
            else
            {
                foreach (string row in hoekBrownRows)
                {
                    // Each row becomes "-98" followed by N_Segments ",-98" entries, so it still
                    // has N_Segments + 1 columns.
                    WriteSingleEntryProperty(row, "-98");
                }
            }

            // One entry per bench, taken from the layer named in Material_Order, or -98 when no
            // layer has that Id. The number of segments closes each list.
            foreach (double id in GeneralProperties.Material_Order)
            {
                // Looks the Id up in all layers, not only the selected materials, and repeats in
                // Material_Order give repeated entries. Example: Material_Order 1,2 with widths 5
                // and 6 gives "5,6," before the segment count.
                Layer layer = inputParameters.Layers.FirstOrDefault(l => l.Id == id);
                RequiredParamsForProcessing["MinBermWidth"] += (layer != null ? layer.BenchProperties.MinBermWidth : -98) + ",";
                RequiredParamsForProcessing["BenchFaceAngle"] += (layer != null ? layer.BenchProperties.BenchFaceAngle : -98) + ",";
            }
            // Appends the segment count as the last entry. Example: "5,6," becomes "5,6,2"; the
            // process methods drop this entry after splitting.
            RequiredParamsForProcessing["MinBermWidth"] += N_Segments;
            RequiredParamsForProcessing["BenchFaceAngle"] += N_Segments;

            // Single values go through WriteSingleEntryProperty, so with 2 segments a SlopeHeight
            // of 60 becomes "60,-98,-98".
            WriteSingleEntryProperty("SlopeHeight", GeneralProperties.SlopeHeight.ToString());
            WriteSingleEntryProperty("FoS", GeneralProperties.FoS.ToString());
            WriteSingleEntryProperty("n_points", N_Points.ToString());
            WriteSingleEntryProperty("StartProfile", OptimiserProperties.StartProfile);
            WriteSingleEntryProperty("SurchargeLoad", GeneralProperties.SurchargeLoad.ToString());
            WriteSingleEntryProperty("InclinationSurchargeLoad", GeneralProperties.InclinationSurchargeLoad.ToString());
            WriteSingleEntryProperty("SurchargeDistanceFromCrest", GeneralProperties.SurchargeDistanceFromCrest.ToString());
            // MC_materials, HB_materials and SimulationCase come from GetSimulationCase; if it has
            // not run they are written as 0.
            WriteSingleEntryProperty("mc_materials_number", MC_materials.ToString());
            // Lists the Ids in bench order, repeats included, padded to N_Segments + 1; with one
            // Id per bench there is one -98 at the end.
            WriteVectorProperty("MaterialOrder", GeneralProperties.Material_Order);
            WriteSingleEntryProperty("Case", SimulationCase.ToString());
            WriteSingleEntryProperty("MaxFoSIterations", OptimiserProperties.MaxFoSIterations.ToString());
            WriteSingleEntryProperty("FoSTolerance", OptimiserProperties.FoSTolerance.ToString());
            WriteSingleEntryProperty("NWorkers", OptimiserProperties.NWorkers.ToString());
            // Without a water table both rows hold only -98.
            WriteVectorProperty("Watertable_X", inputParameters.Watertable.X_water ?? new List<double>());
            WriteSingleEntryProperty("hb_materials_number", HB_materials.ToString());
            WriteSingleEntryProperty("StartOSA", OptimiserProperties.StartOSA.ToString());
            WriteSingleEntryProperty("PowerFitType", OptimiserProperties.PowerFitType);
            WriteVectorProperty("Watertable_Z", inputParameters.Watertable.Z_water ?? new List<double>());
            WriteSingleEntryProperty("GridResolution", OptimiserProperties.GridResolution.ToString());
            WriteSingleEntryProperty("TensionCrack", GeneralProperties.TensionCrack.ToString());
            WriteSingleEntryProperty("TolBind", OptimiserProperties.TolBind.ToString());
            WriteSingleEntryProperty("MaxIterations", OptimiserProperties.MaxIterations.ToString());
            WriteSingleEntryProperty("MeshTolerance", OptimiserProperties.MeshTolerance.ToString());
            WriteSingleEntryProperty("Threshold1", OptimiserProperties.Threshold1.ToString());
            WriteSingleEntryProperty("SimulationName", inputParameters.SimulationName);
        }

        #endregion InputFileProcessing

        /// <summary>
        /// Returns the flag set by GetSimulationCase, which callers use to choose between
        /// ProcessHomogenous and ProcessNonHomogenous.
        /// </summary>
        public bool IsSimulationHomogeneous()
        {
            return IsHomogenous;
        }


        /// <summary>
        /// MC_materials and HB_materials are first counted over all layers, then replaced by the
        /// counts of distinct Material_Order Ids of each model, and only those final counts choose
        /// the case. Example: Material_Order 1,2,1 with layer 1 Mohr-Coulomb, layer 2 Hoek-Brown
        /// and a full surcharge gives MC 1, HB 1, surcharge 1, case 10, non-homogeneous.
        /// </summary>
        public int GetSimulationCase(SimulationInputDefinition inputParameters)
        {
            MC_materials = GetMaterialsMC(inputParameters.Layers);
            HB_materials = GetMaterialsHB(inputParameters.Layers);
            int surcharge = 0;
            surcharge = IsSurchargeProvided(inputParameters.GeneralProperties);
            // Because surcharge is always 0 or 1, -99 remains only when both counts are 0, for
            // example when Material_Order is empty or names no layer.
            int s_case = -99;

            List<int> uniqueEntriesHB = new List<int>();
            List<int> uniqueEntriesMC = new List<int>();
            // When Material_Order is empty this call leaves both lists empty, so both counts
            // become 0.
            GetMaterials_InMaterialOrder(inputParameters, ref uniqueEntriesHB, ref uniqueEntriesMC);

            MC_materials = uniqueEntriesMC.Count;
            HB_materials = uniqueEntriesHB.Count;

            // Computed again from the same properties, so it equals surcharge.
            SurchargeProvided = IsSurchargeProvided(inputParameters.GeneralProperties);

            //No surcharge.
            if ((MC_materials == 1) && (surcharge == 0) && (HB_materials == 0))
            {
                s_case = 1;
                IsHomogenous = true;
            }

            //Surcharge has been applied.
            else if ((MC_materials == 1) && (surcharge == 1) && (HB_materials == 0))
            {
                s_case = 2;
                IsHomogenous = true;
            }

            else if ((MC_materials > 1) && (surcharge == 0) && (HB_materials == 0))
            {
                s_case = 3;
                IsHomogenous = false;
            }

            else if ((MC_materials > 1) && (surcharge == 1) && (HB_materials == 0))
            {
                s_case = 4;
                IsHomogenous = false;
            }

            else if ((MC_materials == 0) && (surcharge == 0) && (HB_materials == 1))
            {
                s_case = 5;
                IsHomogenous = true;
            }

            else if ((MC_materials == 0) && (surcharge == 1) && (HB_materials == 1))
            {
                s_case = 6;
                IsHomogenous = true;
            }

            else if ((MC_materials == 0) && (surcharge == 0) && (HB_materials > 1))
            {
                s_case = 7;
                IsHomogenous = false;
            }

            else if ((MC_materials == 0) && (surcharge == 1) && (HB_materials > 1))
            {
                s_case = 8;
                IsHomogenous = false;
            }

            else if ((MC_materials >= 1) && (surcharge == 0) && (HB_materials >= 1))
            {
                s_case = 9;
                IsHomogenous = false;
            }

            else if ((MC_materials >= 1) && (surcharge == 1) && (HB_materials >= 1))
            {
                s_case = 10;
                IsHomogenous = false;
            }

            // The case is both stored, to be written to the Case row, and returned.
            SimulationCase = s_case;
            return s_case;
        }

        /// <summary>
        /// Counts layers whose SelectedModel is exactly "Mohr-Coulomb", with a case-sensitive
        /// match; the rockLayers.Count check only skips an empty loop.
        /// </summary>
        public int GetMaterialsMC(List<Layer> rockLayers)
        {
            int materials = 0;
            if (rockLayers.Count > 0)
            {
                foreach (var layer in rockLayers)
                {
                    if (layer.StrengthModel.SelectedModel.Equals("Mohr-Coulomb"))
                    {
                        materials++;
                    }
                       
                }
            }
                return materials;
        }
        /// <summary>
        /// Same count as GetMaterialsMC but for an exact "Hoek-Brown".
        /// </summary>
        public int GetMaterialsHB(List<Layer> rockLayers)
        {
            int materials = 0;
            if (rockLayers.Count > 0)
            {
                foreach (var layer in rockLayers)
                {
                    if (layer.StrengthModel.SelectedModel.Equals("Hoek-Brown"))
                    {
                        materials++;
                    }
                      
                }
            }
            return materials;
        }

        /// <summary>
        /// Splits the Ids named in Material_Order by the model of the layer with that Id, dropping
        /// entries that match no layer. Ids are cast to int, which truncates, so 2.7 becomes 2.
        /// When Material_Order is empty the ref lists are left as passed.
        /// </summary>
        public void GetMaterials_InMaterialOrder(SimulationInputDefinition inputParameters, ref List<int> uniqueEntriesHB, ref List<int> uniqueEntriesMC)
        {
            // Access Material_Order from generalProperties
            if (inputParameters.GeneralProperties.Material_Order.Count > 0)
            {
                var materialOrder = inputParameters.GeneralProperties.Material_Order;

                // Access Layers from inputParameters
                var layers = inputParameters.Layers;
                List<int> identifiersHB = new List<int>();
                List<int> identifiersMC = new List<int>();
                List<int> uniqueIdentifiersHB = new List<int>();
                List<int> uniqueIdentifiersMC = new List<int>();
                // Assuming the ID of the layer corresponds to the material order in Material_Order
                foreach (var layer in layers)
                {
                    // Hoek-Brown is tested first, and in the loop below an Id found among the
                    // Hoek-Brown layers is never counted as Mohr-Coulomb, even if a Mohr-Coulomb
                    // layer shares it.
                    if (layer.StrengthModel.SelectedModel.Equals("Hoek-Brown"))
                    {
                        identifiersHB.Add((int)layer.Id);
                    }
                    else if (layer.StrengthModel.SelectedModel.Equals("Mohr-Coulomb"))
                    {
                        identifiersMC.Add((int)layer.Id);
                    }
                }

                

                // Example: Material_Order 3,1,3 with layer 3 Hoek-Brown and layer 1 Mohr-Coulomb
                // gives HB 3,3 and MC 1 before duplicates are removed.
                foreach (var entry in materialOrder)
                {
                    int identifier = (int)entry;
                    if (identifiersHB.Contains(identifier))
                    {
                        uniqueIdentifiersHB.Add(identifier);
                    }
                    else if (identifiersMC.Contains(identifier))
                    {
                        uniqueIdentifiersMC.Add(identifier);
                    }
                   
                }

                // Removing duplicates while preserving the order
                uniqueEntriesHB = uniqueIdentifiersHB.Distinct().ToList();
                // Distinct removes the repeat, so the HB list becomes just 3 and its count, not
                // the number of benches, is used for the case.
                uniqueEntriesMC = uniqueIdentifiersMC.Distinct().ToList();

            }

        }

        //CHANGED TO INT (BECAUSE IT'S MORE CONVINIENT)
        public int IsSurchargeProvided(GeneralProperties generalProperties)
        {
            // Returns 1 only when none of load, crest distance and inclination equals -99,
            // otherwise 0. Example: 20, 5 and 0 give 1; a load of -99 gives 0.
            double load = -99;
            double DistanceToOrigin = -99;
            double surchargeLoadInclination = -99;

            // Each value is turned to text and parsed back; a failed parse sets the out value to
            // 0, not -99, and so does not by itself mark the surcharge as missing.
            double.TryParse(generalProperties.SurchargeLoad.ToString(), out load);
            double.TryParse(generalProperties.SurchargeDistanceFromCrest.ToString(), out DistanceToOrigin);
            double.TryParse(generalProperties.InclinationSurchargeLoad.ToString(), out surchargeLoadInclination);

            if (load != -99 && DistanceToOrigin != -99 && surchargeLoadInclination != -99)
            {
                return 1;
            }

            //In other cases it should be something wrong, and provided with '-99', but in this case, the surcharge load has not 
            //been provided at all.
            else
            {
                return 0;
            }

        }



        /// <summary>
        /// Replaces the whole row, and adds the key if it is absent. Example: "60" with N_Segments
        /// 3 gives "60,-98,-98,-98"; with N_Segments 0 only "60" is written.
        /// </summary>
        public void WriteSingleEntryProperty(string propertyName, string propertyValue)
        {

            string TempBlank = "";

            // Adds N_Segments entries, so together with the value the row has N_Segments + 1
            // columns.
            for (int i = 0; i < N_Segments; i++)
            {
                TempBlank += ",-98";
            }
            InputMatrix[propertyName] = propertyValue + TempBlank;
        }

        /// <summary>
        /// This appends to the current row value rather than replacing it, so the row should be
        /// empty beforehand. Example: values 4 and 6 with N_Segments 3 give "4,6,-98,-98". When
        /// there are N_Segments + 1 or more values, no padding is added.
        /// </summary>
        public void WriteVectorProperty(string propertyName, List<double> propertyValues)
        {
            // Each value is written with "0.####", so at most four decimals, and is followed by a
            // comma. The property name must already be a key, because += reads the current row
            // first.
            int notBlank = 0;
            foreach (double value in propertyValues)
            {
                InputMatrix[propertyName] += value.ToString("0.####") + ",";
                notBlank += 1;
            }
            // The first pad has no leading comma because the last value already ended with one.
            // Example: an empty list with N_Segments 2 gives "-98,-98,-98".
            for (int i = notBlank; i < N_Segments + 1; i++)
            {
                if (i == notBlank)
                {
                    InputMatrix[propertyName] += "-98";
                }
                else
                {
                    InputMatrix[propertyName] += ",-98";
                }
            }
            // Removes the trailing comma left when the values fill or exceed N_Segments + 1 and no
            // padding was added.
            InputMatrix[propertyName] = InputMatrix[propertyName].TrimEnd(',');

            string cu = InputMatrix["Cohesion"];
            string phi = InputMatrix["Phi"];
        }

        /// <summary>
        /// Uses the first layer's bench properties for every bench and writes one FaceAngle, the
        /// MinBermWidth row, the road rows and max_beta_plan_geometry_lim, then returns the result
        /// of VerifyProcessing.
        /// </summary>
        public bool ProcessHomogenous(SimulationInputDefinition inputParameters)
        {
            BenchProperties benchProperties = inputParameters.Layers[0].BenchProperties;
            // Angle of one bench plus one berm, in degrees. Example: bench height 10, berm 5, face
            // 45 degrees give a horizontal run of 10 + 5 = 15 and atan(10/15) of about 33.69.
            double overallSlopeAngle = 180 / Math.PI * Math.Atan(benchProperties.BenchHeight / (benchProperties.MinBermWidth + benchProperties.BenchHeight / Math.Tan(benchProperties.BenchFaceAngle * Math.PI / 180)));
            WriteSingleEntryProperty("FaceAngle", overallSlopeAngle.ToString("0.####"));

            // The appended segment count is dropped, and only the first bench's width is kept,
            // repeated for every bench.
            double[] minBermWidths = Array.ConvertAll(RequiredParamsForProcessing["MinBermWidth"].Split(','), double.Parse);
            Array.Resize(ref minBermWidths, minBermWidths.Length - 1);
            List<double> BermWidth = new List<double>(GeneralProperties.Material_Order.Count);
            for (int i = 0; i < GeneralProperties.Material_Order.Count; i++)
            {
                BermWidth.Add(minBermWidths[0]);
            }
            WriteVectorProperty("MinBermWidth", BermWidth.ToList());

            List<double> RoadAngle = new List<double>(2 * N_Roads);
            List<double> RoadPosition = new List<double>(GeneralProperties.RoadVertical.Count * 2);
            if (N_Roads > 0)
            {
                // Like the face angle but with half the first road width plus half the berm.
                // Example: height 10, road 20, berm 5, face 45 give 10 + 2.5 + 10 = 22.5 and about
                // 23.96 degrees.
                float overallSlopeAngleRoad = (float)(180 / Math.PI * Math.Atan(benchProperties.BenchHeight / (0.5 * GeneralProperties.RoadWidth[0] + 0.5 * benchProperties.MinBermWidth + benchProperties.BenchHeight / Math.Tan(benchProperties.BenchFaceAngle * Math.PI / 180))));
                for (int i = 0; i < N_Roads; i++)
                {
                    // Each road height divided by the bench height, rounded, gives a bench index.
                    // Math.Round rounds halves to even, so 25/10 gives 2. Example: 30 with height
                    // 10 gives 3.
                    RoadPosition.Add((float)Math.Round(GeneralProperties.RoadVertical[i] / benchProperties.BenchHeight));
                }

                for (int i = N_Roads; i < 2 * N_Roads; i++)
                {
                    // Each road also gives the next index, so a road at 3 yields positions 3 and
                    // 4.
                    RoadPosition.Add((float)Math.Round(GeneralProperties.RoadVertical[i - N_Roads] / benchProperties.BenchHeight) + 1);
                }
                for (int i = 0; i < 2 * N_Roads; i++)
                {
                    RoadAngle.Add(overallSlopeAngleRoad);
                }
                // The sorted positions are written, while VerifyProcessing receives RoadPosition
                // in its unsorted order.
                var FinalRoadPosition = RoadPosition.OrderBy(i => i).ToList();
                WriteVectorProperty("RoadPosition", FinalRoadPosition.ToList());
                WriteVectorProperty("RoadAngle", RoadAngle.ToList());

            }
            else
            {
                WriteSingleEntryProperty("RoadAngle", "-98");
                WriteSingleEntryProperty("RoadPosition", "-98");
            }

            if (N_Roads == 0)
            {
                // With no roads the road width is set to 0 in the shared GeneralProperties, so it
                // adds nothing below. RoadWidth must hold at least one entry at this point.
                GeneralProperties.RoadWidth[0] = 0;
            }

            // Total horizontal width is one face run per bench, N_Berms + 1 berms and one width
            // per road. Example: 3 benches of height 10 at 45 degrees, berm 5, no roads give 30 +
            // 3 × 5 = 45.
            double BermTotalWidth = N_Benches * (benchProperties.BenchHeight / Math.Tan(benchProperties.BenchFaceAngle * Math.PI / 180)) + (N_Berms + 1) * benchProperties.MinBermWidth + N_Roads * GeneralProperties.RoadWidth[0];
            // Continuing the example, a slope height of 30 gives atan(30/45) of 33.69, rounded to
            // one decimal as 33.7.
            double overallSlopeAngleGlobal = Math.Round(Math.Atan(GeneralProperties.SlopeHeight / BermTotalWidth) * 180 / Math.PI, 1);
            WriteSingleEntryProperty("max_beta_plan_geometry_lim", overallSlopeAngleGlobal.ToString("0.####"));


            List<double> FaceAngle = new List<double>();
            FaceAngle.Add(overallSlopeAngle);

            // Only the single face angle is checked, along with the road lists.
            return VerifyProcessing(FaceAngle, RoadAngle, RoadPosition);
        }
        /// <summary>
        /// Builds one face angle per bench from its own face angle and the mean of the berm widths
        /// on either side of it, places road widths into those berm slots, and returns the result
        /// of VerifyProcessing. The bench height for the angles comes from the first layer, while
        /// the total width uses each bench's height from Benches_Height.
        /// </summary>
        public bool ProcessNonHomogenous(SimulationInputDefinition inputParameters)
        {
            BenchProperties benchProperties = inputParameters.Layers[0].BenchProperties;

            double[] minBermWidths = Array.ConvertAll(RequiredParamsForProcessing["MinBermWidth"].Split(','), double.Parse);
            double[] benchFaceAngles = Array.ConvertAll(RequiredParamsForProcessing["BenchFaceAngle"].Split(','), double.Parse);
            //Last value Is the number of segments.
            Array.Resize(ref minBermWidths, minBermWidths.Length - 1);
            Array.Resize(ref benchFaceAngles, benchFaceAngles.Length - 1);

            // Berm slot i lies below bench i and slot i + 1 above it, so there is one more slot
            // than there are benches. Slots and angles for benches marked -98 keep the default 0.
            double[] aux_minBermWidths = new double[GeneralProperties.Material_Order.Count + 1];
            double[] aux_benchFaceAngles = new double[GeneralProperties.Material_Order.Count];
            // Slot 0 takes the first bench's width with no -98 check, and slot i takes bench i -
            // 1's width. Example: widths 5,6 give slots 5,5,6.
            aux_minBermWidths[0] = minBermWidths[0];
            for (int i = 1; i < GeneralProperties.Material_Order.Count + 1; i++)
            {
                if (minBermWidths[i - 1] != -98)
                {
                    aux_minBermWidths[i] = minBermWidths[i - 1];
                }
            }
            for (int i = 0; i < GeneralProperties.Material_Order.Count; i++)
            {
                if (benchFaceAngles[i] != -98)
                {
                    aux_benchFaceAngles[i] = benchFaceAngles[i];
                }
            }

            List<double> FaceAngle = new List<double>(GeneralProperties.Material_Order.Count);
            for (int i = 0; i < GeneralProperties.Material_Order.Count; i++)
            {
                // Example with height 10, slots 5,5,6 and faces 45 and 60: bench 0 gives
                // atan(10/15) of about 33.69; bench 1 gives atan(10/(5.5 + 5.77)) of about 41.6.
                // An angle left at 0 makes the run infinite and the face angle 0, which
                // VerifyProcessing rejects.
                FaceAngle.Add(180 / Math.PI * Math.Atan(benchProperties.BenchHeight / (0.5 * (aux_minBermWidths[i] + aux_minBermWidths[i + 1]) + benchProperties.BenchHeight / Math.Tan(aux_benchFaceAngles[i] * Math.PI / 180))));
            }
            WriteVectorProperty("FaceAngle", FaceAngle.ToList());

            // Writes the per-bench widths, not the slot array.
            var BermWidth = minBermWidths.ToList();
            WriteVectorProperty("MinBermWidth", BermWidth.ToList());

            List<double> RoadAngle = new List<double>(2 * N_Roads);
            List<double> aux_Road_angles = new List<double>(GeneralProperties.Material_Order.Count);
            List<double> RoadPosition = new List<double>(2 * N_Roads);
            if (N_Roads > 0)
            {

                for (int i = 0; i < N_Roads; i++)
                {
                    RoadPosition.Add(Math.Round(GeneralProperties.RoadVertical[i] / benchProperties.BenchHeight));
                    // The road width replaces the berm width in the slot at the road's index.
                    // Example: road height 20 with bench height 10 puts the road width in slot 2.
                    // The index must lie between 0 and the number of benches.
                    aux_minBermWidths[Convert.ToInt32(RoadPosition[i])] = GeneralProperties.RoadWidth[i];
                }
                for (int i = N_Roads; i < 2 * N_Roads; i++)
                {
                    // As in ProcessHomogenous, each road also gives the next index; the list is
                    // sorted before use.
                    RoadPosition.Add(Math.Round(GeneralProperties.RoadVertical[i - N_Roads] / benchProperties.BenchHeight) + 1);
                }
                RoadPosition.Sort();
                for (int i = 0; i < GeneralProperties.Material_Order.Count; i++)
                {
                    aux_Road_angles.Add(180 / Math.PI * Math.Atan(benchProperties.BenchHeight / (0.5 * (aux_minBermWidths[i] + aux_minBermWidths[i + 1]) + benchProperties.BenchHeight / Math.Tan(aux_benchFaceAngles[i] * Math.PI / 180))));
                }
                for (int i = 0; i < 2 * N_Roads; i++)
                {
                    // Position p takes the angle of bench p - 1. Example: a road at 2 gives
                    // positions 2 and 3, the angles of benches 1 and 2, which are the two benches
                    // bordering slot 2. A position of 0 has no bench below it.
                    RoadAngle.Add(aux_Road_angles[Convert.ToInt32(RoadPosition[i]) - 1]);
                }
                WriteVectorProperty("RoadAngle", RoadAngle.ToList());
                WriteVectorProperty("RoadPosition", RoadPosition.ToList());
            }
            else
            {
                WriteSingleEntryProperty("RoadPosition", "-98");
                WriteSingleEntryProperty("RoadAngle", "-98");
            }

            if (N_Roads == 0)
            {
                // Same shared change as in ProcessHomogenous; RoadWidth must have a first entry.
                GeneralProperties.RoadWidth[0] = 0;
            }

            // Adds each bench's horizontal face run from its own height in Benches_Height, which
            // needs one entry per bench.
            double hypotenuseSum = 0;
            double widthSum = 0;
            for (int i = 0; i < aux_benchFaceAngles.Length; i++)
            {
                hypotenuseSum += GeneralProperties.Benches_Height[i] / Math.Tan(aux_benchFaceAngles[i] * Math.PI / 180);
                // Adds only the inner slots, 1 to Length - 2; the two outer slots are added at
                // half width below. Example: slots 5,5,6 add 5 here.
                if (i + 1 < aux_minBermWidths.Length - 1)
                    widthSum += aux_minBermWidths[i + 1];
            }
            // Continuing the example, with heights 10 and faces 45 and 60 the runs are 10 + 5.77,
            // the widths 5 + 3 + 2.5, about 26.27 in all; a slope height of 20 gives about 37.3
            // degrees.
            double BermTotalWidth = hypotenuseSum + widthSum + aux_minBermWidths[aux_minBermWidths.Length - 1] / 2 + aux_minBermWidths[0] / 2;
            double overallSlopeAngle = Math.Round(Math.Atan(GeneralProperties.SlopeHeight / BermTotalWidth) * 180 / Math.PI, 1);
            WriteSingleEntryProperty("max_beta_plan_geometry_lim", overallSlopeAngle.ToString("0.####"));
            return VerifyProcessing(FaceAngle, RoadAngle, RoadPosition);
        }

        /// <summary>
        /// Returns the Ids of layers that are not Hoek-Brown and whose names do not start with
        /// Water_table, in ascending order and with duplicates kept.
        /// </summary>
        public List<double> GetSortedMCLayerIDs(List<Layer> layers)
        {
            List<double> IDs = new List<double>();
            foreach (var layer in layers)
            {
                if (layer.Name.StartsWith("Water_table")) continue;
                if (layer.StrengthModel.SelectedModel == "Hoek-Brown")
                {
                    continue;
                }

                IDs.Add(layer.Id);
            }
            IDs.Sort();
            return IDs;
        }

        /// <summary>
        /// Writes the five Hoek-Brown rows for a Mohr-Coulomb material: Sigma_ci gets 5, the other
        /// four get -1000 - Id. Example: Id 2 gives 5 and four entries of -1002.
        /// </summary>
        public void SetMCNotationForMixedCase(double layerID, bool putComma)
        {
            double abstractID = (-1000 - layerID);
            // For the first material the rows are assigned, overwriting any earlier text;
            // afterwards entries are appended after a comma.
            if (putComma == false)
            {
                InputMatrix["Sigma_ci"] = "5";
                InputMatrix["GeologicalStrengthIndex"] = abstractID.ToString();
                InputMatrix["m_i"] = abstractID.ToString();
                InputMatrix["DisturbanceFactor"] = abstractID.ToString();
                InputMatrix["Sigma3_max"] = abstractID.ToString();
            }
            else
            {
                InputMatrix["Sigma_ci"] += ",5";
                InputMatrix["GeologicalStrengthIndex"] += "," + abstractID.ToString();
                InputMatrix["m_i"] += "," + abstractID.ToString();
                InputMatrix["DisturbanceFactor"] += "," + abstractID.ToString();
                InputMatrix["Sigma3_max"] += "," + abstractID.ToString();
            }
        }

        /// <summary>
        /// Each row's text becomes one line, with no key and no header. An empty matrix writes no
        /// file and shows a warning instead.
        /// </summary>
        public void WriteToCSV(string fileName)
        {
            try
            {
                if (InputMatrix.Count > 0)
                {
                    // The StreamWriter constructor creates or overwrites the file.
                    using (StreamWriter outputfile = new StreamWriter(fileName))
                    {
                        foreach (var entry in InputMatrix)
                        {
                            outputfile.WriteLine(entry.Value.ToString());
                        }
                    }
                }
                else
                    System.Windows.MessageBox.Show("The input matrix is empty!", "Input Matrix", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
            catch (Exception)
            {
                // Every exception, whatever its cause, gets this same message box, and nothing is
                // rethrown.
                System.Windows.MessageBox.Show("File is opened by another program!", "Cant't write to a file", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Each failed check shows its own message box, so up to three can appear, and the method
        /// returns false if any check failed.
        /// </summary>
        public bool VerifyProcessing(List<double> FaceAngle, List<double> RoadAngle, List<double> RoadPosition)
        {
            bool verify = true;
            // Face angles must be strictly between 0 and 90 degrees; an empty list passes, as
            // TrueForAll is true for no elements.
            if (!FaceAngle.TrueForAll(value => value > 0) || !FaceAngle.TrueForAll(value => value < 90))
            {
                verify = false;
                System.Windows.MessageBox.Show("Face Angle = " + string.Join(",", FaceAngle) + "\nFace angle must be between 0 & 90 degrees.\n", "Input Error",
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
            if (N_Roads > 0)
            {
                // Road angles must be above 0 and may equal 90; road checks run only when N_Roads
                // is above 0, which guarantees 2 × N_Roads entries.
                if (!RoadAngle.TrueForAll(value => value > 0) || !RoadAngle.TrueForAll(value => value <= 90))
                {
                    verify = false;
                    System.Windows.MessageBox.Show("Road Angle = " + string.Join(",", RoadAngle) + "\nRoad angle must be between 0 & 90 degrees.\n", "Input Error",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }
                // All positions must be at least 0, and only the last entry is compared with
                // N_Points + 1.
                if (!RoadPosition.TrueForAll(value => value >= 0) || RoadPosition[RoadPosition.Count - 1] > N_Points + 1)
                {
                    verify = false;
                    System.Windows.MessageBox.Show("Road position = " + string.Join(",", RoadPosition) + "\nRoad position must be between 0 & " + N_Points + ".\n", "Input Error",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }
            }
            return verify;
        }

        #endregion Public Properties
    }
}
