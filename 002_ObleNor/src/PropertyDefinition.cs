/*
 * Builds the JSON inputs for one slice. AssignJSONProperties fills the SimulationInputDefinition
 * reached through SliceItem.SimulationInput with optimiser settings, general properties, water
 * table, topography and layers, then writes it as indented JSON; AssignSlicePoints fills the
 * slice's SlicePointsDefinition with layer outlines only. Projection is done by SliceItem.View,
 * which fills caller-supplied X/Y/Z lists with local coordinates, given the slope side as 1 or 0,
 * and RemoveDuplicatesAndSync thins those lists. Both templates are changed in place and several
 * of their lists are appended to, so each should be fresh before a call. Text inputs that do not
 * parse become -99, and missing required inputs raise a message box without stopping the export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows;
using ObleNor.Settings;
using ObleNor.ViewModel.Application.Explorer;
using ObleNor.ViewModel.Input;


namespace ObleNor
{
    public partial class PropertyDefinition : BaseViewModel
    {
        private SectionItem _sliceItem;

        public SectionItem SliceItem
        {
            get => _sliceItem;
            set
            {
                if (Equals(_sliceItem, value)) return;
                _sliceItem = value;
                RaisePropertyChanged("SliceItem");
            }
        }
        public PropertyDefinition(SectionItem slice)
        {
            SliceItem = slice;
        }

        public void AssignJSONProperties(string aFileName)
        {
            Settings.OptimiserSettings OptimiserProperties = SliceItem.SliceSettings.OptimiserSettings;
            SectionItemProperties GeneralProperties = SliceItem.Properties;
            WaterDrawerPoints WaterTablePoints = SliceItem.Properties.WaterDrawerPoints;
            // The template is the slice's own object and is filled in place, so after this call it
            // still holds the written values, including everything appended to its lists.
            SimulationInputDefinition inputTemplate = SliceItem.SimulationInput.SimulationInputDef;
            inputTemplate.SimulationName = SliceItem.Name;
            
            // A step that finds missing input shows a message box and carries on, so the file
            // below is still written with whatever the steps managed to fill.
            AssignOptimiserSettings(OptimiserProperties, inputTemplate);
            AssignGeneralProperties(GeneralProperties, inputTemplate);
            AssignWaterTable(WaterTablePoints, inputTemplate, SliceItem.Properties.SlopeSide);
            AssignTopographyLayer(inputTemplate, SliceItem.Properties.SlopeSide);

            AssignLayerProperties(inputTemplate);

            // File.WriteAllText replaces any existing file at aFileName.
            string jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(inputTemplate, Newtonsoft.Json.Formatting.Indented);
            System.IO.File.WriteAllText(aFileName, jsonData);

        }

        public void AssignOptimiserSettings(Settings.OptimiserSettings OptimiserProperties, SimulationInputDefinition inputTemplate)
        {
            double aValue = 0;

            // Only an exact empty string falls back to the default; any other text, including
            // whitespace, is copied as entered.
            inputTemplate.OptimiserSettings.PowerFitType = OptimiserProperties.PowerFitType.Value == "" ? "power-2" : OptimiserProperties.PowerFitType.Value;
            inputTemplate.OptimiserSettings.StartProfile = OptimiserProperties.StartProfile.Value == "" ? "Planar" : OptimiserProperties.StartProfile.Value;
            // double.TryParse uses the current culture; text that fails to parse, such as an empty
            // entry, becomes -99, the placeholder this class writes for a missing number.
            bool parsableValue1 = double.TryParse(OptimiserProperties.StartOSA.Value, out aValue);
            inputTemplate.OptimiserSettings.StartOSA = parsableValue1 ? aValue : -99;
            bool parsableValue = double.TryParse(OptimiserProperties.MaxIterations.Value, out aValue);
            // MaxIterations is parsed as a double and then truncated, so "12.7" is written as 12.
            inputTemplate.OptimiserSettings.MaxIterations = parsableValue ? (int)aValue : -99;

            // The remaining settings are cast directly with no -99 fallback; the int casts drop
            // any fractional part.
            inputTemplate.OptimiserSettings.NWorkers = (int) OptimiserProperties.NWorkers.Value;
            inputTemplate.OptimiserSettings.MaxFoSIterations = (int)OptimiserProperties.MaxFoSIterations.Value;
            inputTemplate.OptimiserSettings.GridResolution = (double)OptimiserProperties.GridResolution.Value;
            inputTemplate.OptimiserSettings.FoSTolerance = (double)OptimiserProperties.FoSTolerance.Value;
            inputTemplate.OptimiserSettings.TolBind = (double)OptimiserProperties.TolBind.Value;
            inputTemplate.OptimiserSettings.MeshTolerance = (double)OptimiserProperties.MeshTolerance.Value;
            inputTemplate.OptimiserSettings.Threshold1 = (double)OptimiserProperties.Threshold1.Value;
        }
        public void AssignWaterTable(WaterDrawerPoints waterTablePoints, SimulationInputDefinition inputTemplate, bool slopeSide)
        {
            List<double> X_water, Z_water;
            // Without confirmed points the template's water table is left as it was.
            if (waterTablePoints.confirmedValidPoints.Count > 0)
            {
                WaterDrawerPoint toePoint = new WaterDrawerPoint();


                List<WatertableGlobalPoint> global_watertable = new List<WatertableGlobalPoint>();

                foreach (var point in SliceItem.Properties.GroundWater)
                {
                    global_watertable.Add(point);
                }
                X_water = new List<double>();
                Z_water = new List<double>();
                // Each confirmed point is projected on its own and only the first X and Z the view
                // returns are kept, giving one local X/Z pair per point in the confirmed order; Y
                // is discarded.
                foreach (var point in waterTablePoints.confirmedValidPoints)
                {
                    List<double> local_X = new List<double>();
                    List<double> local_Y = new List<double>();
                    List<double> local_Z = new List<double>();
                    // The mirroring flag comes from the slice's SlopeSide property: true is passed
                    // as 1, false as 0.
                    int iSlopeSide = this.SliceItem.Properties.SlopeSide ? 1 : 0;
                    SliceItem.View.AlignToXZAndMirrorPoint((int)SliceItem.tag, point.X, point.Y, point.Z, local_X, local_Y, local_Z, iSlopeSide);

                    X_water.Add(local_X.ElementAt(0)); Z_water.Add(local_Z.ElementAt(0));
                }
                // Both lists replace any earlier water table and are built in step, so X_water[i]
                // and Z_water[i] describe the same point.
                inputTemplate.Watertable.X_water = X_water; 
                inputTemplate.Watertable.Z_water = Z_water;
            }

        }

        public void AssignSlicePoints(string aFileName)
        {
            // Layers are appended to the slice's own SlicePointsDefinition, so it must hold none
            // before this call or the file will repeat layers.
            SlicePointsDefinition sliceTemplate = SliceItem.SimulationInput.SlicePointsDef;
            foreach (SectionPart layer in SliceItem.Items)
            {
                LayerPoints inLayer = new LayerPoints();

                List<List<double>> X_section = new List<List<double>>();
                List<List<double>> Y_section = new List<List<double>>();
                List<List<double>> Z_section = new List<List<double>>();
                int iSlopeSide = this.SliceItem.Properties.SlopeSide ? 1 : 0;
                // The layer and slice tags are passed to the view as native handles; the view
                // fills the three nested lists with the layer's outline in local coordinates.
                this.SliceItem.View.AlignToXZAndMirrorLayer((IntPtr)(long)layer.tag, (IntPtr)(int)this.SliceItem.tag, X_section, Y_section, Z_section, iSlopeSide);


                // Y is dropped and repeated X/Z points are removed; the returned lists end with
                // their first row again, and that extra row is serialized too.
                var (X, Z) = RemoveDuplicatesAndSync(X_section, Z_section);


                inLayer.X_section = X;
                inLayer.Z_section = Z;

                inLayer.Name = layer.Name;
                // The Id is the layer's tag, the same value AssignLayerProperties writes, so both
                // files identify a layer alike.
                inLayer.Id = (int)layer.tag;
                sliceTemplate.Layers.Add(inLayer);
            }
            // Only the slice points template is written here; the simulation input template is
            // untouched.
            string jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(sliceTemplate, Newtonsoft.Json.Formatting.Indented);
            System.IO.File.WriteAllText(aFileName, jsonData);
        }

        /// <summary>
        /// Writes one layer per section part: its bench and strength-model properties, and its
        /// outline in local X/Z as AssignSlicePoints gives it. An empty entry is written as 0,
        /// except Sigma3_max, which stays null. Layers are appended, so the template must start
        /// with none.
        /// </summary>
        public void AssignLayerProperties(SimulationInputDefinition inputTemplate)
        {
            foreach (SectionPart layer in SliceItem.Items)
            {
                Layer inLayer = new Layer();
                SectionPartProperties layerProperties = layer.Properties;

                inLayer.Name = layer.Name;
                inLayer.Id = (int)layer.tag;
                inLayer.BenchDefinedBy = layerProperties.benchDef.ToString();

                inLayer.BenchProperties.BenchHeight = layerProperties.BenchHeight.GetValue();
                inLayer.BenchProperties.MinBermWidth = layerProperties.MinBermWidth.GetValue();
                inLayer.BenchProperties.UnitWeight = layerProperties.UnitWeight.GetValue();
                inLayer.BenchProperties.BenchFaceAngle = layerProperties.BenchFaceAngle.GetValue();

                // The model id maps 2 to Mohr-Coulomb, 1 to Hoek-Brown and any other id to None;
                // the parameters of both models are written whatever the selected model.
                inLayer.StrengthModel.SelectedModel = ConvertStrengthModelIDToName((int)layerProperties.strengthModel);
                inLayer.StrengthModel.MohrCoulomb.Phi = layerProperties.Phi.GetValue();
                inLayer.StrengthModel.MohrCoulomb.Cohesion = layerProperties.Cohesion.GetValue();
                inLayer.StrengthModel.HoekBrown.Sigma_ci = layerProperties.Sigma_ci.GetValue();
                inLayer.StrengthModel.HoekBrown.GeologicalStrengthIndex = layerProperties.GeologicalStrengthIndex.GetValue();
                inLayer.StrengthModel.HoekBrown.m_i = layerProperties.m_i.GetValue();
                inLayer.StrengthModel.HoekBrown.DisturbanceFactor = layerProperties.DisturbanceFactor.GetValue();
                inLayer.StrengthModel.HoekBrown.Sigma3_max = layerProperties.Sigma3_max.Value;

                List<List<double>> X_section = new List<List<double>>();
                List<List<double>> Y_section = new List<List<double>>();
                List<List<double>> Z_section = new List<List<double>>();
                int iSlopeSide = this.SliceItem.Properties.SlopeSide ? 1 : 0;
                // Same projection and deduplication as AssignSlicePoints, so a layer's outline
                // matches in both files.
                this.SliceItem.View.AlignToXZAndMirrorLayer((IntPtr)(long)layer.tag, (IntPtr)(int)this.SliceItem.tag, X_section, Y_section, Z_section, iSlopeSide);

                var (X, Z) = RemoveDuplicatesAndSync(X_section, Z_section);
                inLayer.X_section = X;
                inLayer.Z_section = Z;

                inputTemplate.Layers.Add(inLayer);
            }
        }

        /// <summary>
        /// Unlike the other geometry steps, the mirroring flag here comes from the slopeSide
        /// argument rather than from the slice's properties.
        /// </summary>
        public void AssignTopographyLayer(SimulationInputDefinition inputTemplate, bool slopeSide)
        {
            List<List<double>> Topo_Layer_X = new List<List<double>>();
            List<List<double>> Topo_Layer_Y = new List<List<double>>();
            List<List<double>> Topo_Layer_Z = new List<List<double>>();
            int iSlopeSide = slopeSide ? 1 : 0;
            // The view is expected to return exactly one row per list; the branches below handle
            // one, several or none.
            this.SliceItem.View.GetTopoLayer((int) this.SliceItem.tag, Topo_Layer_X, Topo_Layer_Y, Topo_Layer_Z, iSlopeSide);


            // If X has one row but Z does not, none of the branches runs and the template's
            // topography is left unchanged.
            if(Topo_Layer_X.Count == 1 && Topo_Layer_Z.Count == 1)
            {
                var (X, Z) = RemoveDuplicatesAndSync(Topo_Layer_X, Topo_Layer_Z);


                // After deduplication the second row is the same list object as the first, so each
                // distinct row is trimmed once: [a,b,c,d,e,f] ends as [b,c,d,e]. X and Z are
                // trimmed alike, so they stay paired.
                foreach (var segment in X.Distinct())
                {
                   if(segment.Count > 0) segment.RemoveAt(0);

                    if (segment.Count > 0) segment.RemoveAt(segment.Count - 1);
                }

                foreach (var segment in Z.Distinct())
                {
                    if (segment.Count > 0) segment.RemoveAt(0);
                    if (segment.Count > 0) segment.RemoveAt(segment.Count - 1);
                }

                inputTemplate.Topo_Layer.Topo_Layer_X = X.ElementAt(0); ;
                inputTemplate.Topo_Layer.Topo_Layer_Z = Z.ElementAt(0);
            }
            else if(Topo_Layer_X.Count > 1)
            {

                // Several rows: after the warning both topography fields are set to null, and the
                // export still goes on.
                MessageBox.Show("More than one topography layer has been generated. \n Only a single layer is allowed. ", "Topography Layer Generation", MessageBoxButton.OK, MessageBoxImage.Hand);
                inputTemplate.Topo_Layer.Topo_Layer_X = null;
                inputTemplate.Topo_Layer.Topo_Layer_Z = null;
            }
            else if (Topo_Layer_X.Count == 0)
            {
                // No row at all: the fields are nulled and the user is told; the rest of the
                // export is unaffected.
                inputTemplate.Topo_Layer.Topo_Layer_X = null;
                inputTemplate.Topo_Layer.Topo_Layer_Z = null;

                MessageBox.Show("Could not generate topography layer. ", "Topography Layer Generation", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Copies slope-level inputs into the template: local crest point, surcharge and
        /// tension-crack numbers, slope side, slope height, FoS, bench and material order lists,
        /// and road positions. It appends to CrestPoint_Local, RoadWidth and RoadVertical, so those
        /// lists should start empty.
        /// </summary>
        public void AssignGeneralProperties(SectionItemProperties GeneralProperties, SimulationInputDefinition inputTemplate)
        {

            double aValue = 0;
            double crestCoordX = 0, crestCoordY = 0, crestCoordZ = 0;

            List<double> X_crest = new List<double>();
            List<double> Y_crest = new List<double>();
            List<double> Z_crest = new List<double>();

            // MyCrestCoords must have at least three entries, read as global X, Y and Z; an entry
            // that fails to parse leaves its coordinate at 0.
            bool NumGoodness1 = double.TryParse(GeneralProperties.MyCrestCoords.ElementAt(0).Global, out crestCoordX);
            bool NumGoodness2 = double.TryParse(GeneralProperties.MyCrestCoords.ElementAt(1).Global, out crestCoordY);
            bool NumGoodness3 = double.TryParse(GeneralProperties.MyCrestCoords.ElementAt(2).Global, out crestCoordZ);

            int iSlopeSide = this.SliceItem.Properties.SlopeSide ? 1 : 0;
            // Only the first projected X and Z are used, so CrestPoint_Local becomes [x, z] when
            // it started empty.
            this.SliceItem.View.AlignToXZAndMirrorPoint((int)this.SliceItem.tag, crestCoordX, crestCoordY, crestCoordZ, X_crest, Y_crest, Z_crest, iSlopeSide);

            inputTemplate.GeneralProperties.CrestPoint_Local.Add(X_crest.ElementAt(0));
            inputTemplate.GeneralProperties.CrestPoint_Local.Add(Z_crest.ElementAt(0));

            bool parsableValue1 = double.TryParse(GeneralProperties.TensionCrack.Value, out aValue);
            inputTemplate.GeneralProperties.TensionCrack = parsableValue1 ? aValue : -99;
            parsableValue1 = double.TryParse(GeneralProperties.SurchargeLoad.Value, out aValue);
            inputTemplate.GeneralProperties.SurchargeLoad = parsableValue1 ? aValue : -99;
            parsableValue1 = double.TryParse(GeneralProperties.InclinationSurchargeLoad.Value, out aValue);
            inputTemplate.GeneralProperties.InclinationSurchargeLoad = parsableValue1 ? aValue : -99;
            parsableValue1 = double.TryParse(GeneralProperties.SurchargeDistanceFromCrest.Value, out aValue);
            inputTemplate.GeneralProperties.SurchargeDistanceFromCrest = parsableValue1 ? aValue : -99;

            // true is written as "right", false as "left".
            inputTemplate.GeneralProperties.SlopeSide = GeneralProperties.SlopeSide == true ? "right" : "left";

            // A missing entry shows a message and leaves the template's value unchanged; the
            // method keeps going, and FoS below is handled the same way.
            if (IsSinglePropertyProvided(GeneralProperties.SlopeHeight ))
            {
                inputTemplate.GeneralProperties.SlopeHeight = (double) GeneralProperties.EstimatedSlopeHeight.Value;
            }
            else
            {
                MessageBox.Show("Please define " + "SlopeHeight".ToString() + "!", "Input Missing", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            if (IsSinglePropertyProvided(GeneralProperties.FoS))
            {

                inputTemplate.GeneralProperties.FoS = (double) GeneralProperties.FoS.Value;
            }
            else
            {
                MessageBox.Show("Please define " + "FoS".ToString() + "!", "Input Missing", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }


            // The list object is assigned, not copied, so later edits to the slice's list also
            // show up in the template.
            if (IsDoubleListProvided(GeneralProperties.Benches_Height))
            {
                inputTemplate.GeneralProperties.Benches_Height = GeneralProperties.Benches_Height;
            }
            else
            {
                MessageBox.Show("Please provide height of benches and slope height to determine benches height order based on material. ", "Input Missing", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            if (IsDoubleListProvided(GeneralProperties.Material_Order))
            {
                inputTemplate.GeneralProperties.Material_Order = GeneralProperties.Material_Order;
            }
            else
            {
                MessageBox.Show("Please provide height of benches and slope height to determine material order bench by bench. ", "Input Missing", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            // No roads: both lists become the single placeholder [-99].
            if (GeneralProperties.MyRoads.Count == 0)
            {
                inputTemplate.GeneralProperties.RoadVertical = new List<double> {-99};
                inputTemplate.GeneralProperties.RoadWidth = new List<double> {-99};
            }
            else
            {
                foreach(Road road in GeneralProperties.MyRoads)
                {
                    // A zero width is skipped, which can leave the two lists with different
                    // lengths; the check after the loop catches that.
                    if (road.Width != 0)
                    {
                        inputTemplate.GeneralProperties.RoadWidth.Add(road.Width);
                    }
                    //convert road vertical position to local
                    if (SliceItem.Properties.MyCrestCoords.Count > 0)
                    {
                        try
                        {
                            double crestGlobal_Z = 0;
                            // The third crest entry is the crest's global Z; if it does not parse,
                            // the road's depth is measured from 0.
                            bool parseValue = double.TryParse(SliceItem.Properties.MyCrestCoords.ElementAt(2).Global, out crestGlobal_Z);


                            if (road.Vertical_Position_Z != 0)
                            {
                                // The stored value is the road's depth below the crest, e.g. crest
                                // Z 1200 and road Z 1150 give 50.
                                double crestLocal_Z = crestGlobal_Z - road.Vertical_Position_Z;
                                inputTemplate.GeneralProperties.RoadVertical.Add(crestLocal_Z);
                            }
                            else
                            {
                                // A road with a Z of 0 resets both lists to [-99], but later roads
                                // in the loop still append to those reset lists.
                                MessageBox.Show("Please define road vertical position! ", "Input Missing", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                inputTemplate.GeneralProperties.RoadVertical = new List<double> { -99 };
                                inputTemplate.GeneralProperties.RoadWidth = new List<double> { -99 };
                            }
                        }
                        catch(Exception e)
                        {
                            // Reached for instance when MyCrestCoords has only one or two entries,
                            // so ElementAt(2) throws; both lists are reset and the loop moves on
                            // to the next road.
                            MessageBox.Show("Please define a crest point! ", "Input Missing", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            inputTemplate.GeneralProperties.RoadVertical = new List<double> { -99 };
                            inputTemplate.GeneralProperties.RoadWidth = new List<double> { -99 };
                        }
                    }
                }
                // Both lists empty, e.g. every road had width 0 and there were no crest
                // coordinates: write the placeholder pair.
                if (inputTemplate.GeneralProperties.RoadWidth.Count == 0 && inputTemplate.GeneralProperties.RoadVertical.Count == 0)
                {
                    inputTemplate.GeneralProperties.RoadVertical = new List<double> { -99 };
                    inputTemplate.GeneralProperties.RoadWidth = new List<double> { -99 };
                }
                else if(inputTemplate.GeneralProperties.RoadWidth.Count != inputTemplate.GeneralProperties.RoadVertical.Count)
                {
                    inputTemplate.GeneralProperties.RoadVertical = new List<double> { -99 };
                    inputTemplate.GeneralProperties.RoadWidth = new List<double> { -99 };
                    MessageBox.Show("Road width and road vertical position should be provided in pairs! ", "Input Missing", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }



        }

        /// <summary>
        /// Joins a whole part and a three-digit fractional part, since fracPrt is always divided by
        /// 1000: (12, 345) gives 12.345 and (12, 5) gives 12.005.
        /// </summary>
        public double convertToDouble(long intPrt, int fracPrt)
        {
            double totalDigits = 3;

            return intPrt + fracPrt / Math.Pow(10, totalDigits);
        }

        /// <summary>
        /// True only when the entry exists and has a value; used to decide whether a required input
        /// was given.
        /// </summary>
        public bool IsSinglePropertyProvided(NumberEntryViewModel property)
        {
            if (property != null)
            {
                if (property.Value != null)
                {
                    return true;
                }
                else return false;
            }
            else return false;
        }
        /// <summary>
        /// True only for a non-null list with at least one item.
        /// </summary>
        public bool IsDoubleListProvided(List<double> property)
        {
            if (property != null)
            {
                if (property.Count > 0)
                {
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Same test as IsSinglePropertyProvided.
        /// </summary>
        public bool HasItems(NumberEntryViewModel property)
        {
            if (property != null)
            {
                if (property.Value != null)
                {
                    return true;
                }
                else return false;
            }
            else return false;
        }
        public string ConvertStrengthModelIDToName(int modelID)
        {
            if (modelID == 2) return "Mohr-Coulomb";
            if (modelID == 1) return "Hoek-Brown";
            return "None";
        }

        /// <summary>
        /// Takes the first confirmed water-table point flagged as the toe; when none is flagged,
        /// toePoint is left as passed in and false is returned.
        /// </summary>
        public bool GetToePoint(ref WaterDrawerPoint toePoint)
        {
            bool toePointConfirmed = false;
            foreach (WaterDrawerPoint point in SliceItem.Properties.WaterDrawerPoints.confirmedValidPoints)
            {
                if (point.IsToePoint)
                {
                    toePoint = point;
                    toePointConfirmed = true;
                    break;
                }
            }
            return toePointConfirmed;
        }

        /// <summary>
        /// Keeps the first occurrence of each exact (x, z) pair across all rows, so a point shared
        /// by two rows stays only in the earlier one, and drops rows left empty. Z[i] must have at
        /// least as many entries as X[i]. If either input has no rows, both inputs are returned
        /// unchanged.
        /// </summary>
        public static (List<List<double>>, List<List<double>>) RemoveDuplicatesAndSync(List<List<double>> X, List<List<double>> Z)
        {

            List<List<double>> X_unique = new List<List<double>>();
            List<List<double>> Z_unique = new List<List<double>>();

            if (X.Count > 0 && Z.Count > 0)
            {

                // One set serves all rows, so duplicates are removed across rows and not just
                // within a row.
                HashSet<(double, double)> seen = new HashSet<(double, double)>();

                for (int i = 0; i < X.Count; i++)
                {
                    List<double> X_row = new List<double>();
                    List<double> Z_row = new List<double>();

                    for (int j = 0; j < X[i].Count; j++)
                    {
                        double x = X[i][j];
                        double z = Z[i][j];
                        (double, double) aPoint = (x, z);
                        if (!seen.Contains(aPoint))
                        {
                            X_row.Add(x);
                            Z_row.Add(z);
                            seen.Add(aPoint);
                        }
                    }
                    if (X_row.Count > 0)
                    {
                        X_unique.Add(X_row);
                        Z_unique.Add(Z_row);
                    }
                }
                // The first row is appended again as the same list object, closing the outline:
                // X=[[0,1,1]] with Z=[[5,6,6]] becomes [[0,1],[0,1]] and [[5,6],[5,6]].
                X_unique.Add(X_unique[0]);
                Z_unique.Add(Z_unique[0]);

                return (X_unique, Z_unique);
            }
            return (X, Z);

        }
    }
}
