/*
 * Holds the editable material and bench inputs of one section part and mirrors each change into
 * the part's view through setSectionPartOCAFProperties. It also supplies a text writer that shows
 * colored task status in a WPF rich text box. SectionPartProperties wraps every input in a
 * NumberEntryViewModel. Its constructor keeps the owning SectionPart and at once subscribes to
 * each input's PropertyChanged, so later edits are pushed by key name with the part's tag and
 * parent tag. A bench height edit does the most: it clamps the value, asks the view to rebuild the
 * benches, copies the returned bench geometry into the parent's properties and fills in a default
 * minimum berm width. LogOutput owns a single paragraph in the rich text box's document and
 * appends a bold task label and a colored status run on each Print call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Policy;
using log4net;
using WinForms = System.Windows.Forms;

namespace ObleNor
{
    #region Sub Part Objects
    /// <summary>
    /// Each input property replaces its backing view model only when the new one differs by Equals,
    /// then raises PropertyChanged under the property's own name. The handlers wired in bindToOcaf
    /// stay on the instances created by the field initializers, so a view model assigned later
    /// through a setter is not subscribed.
    /// </summary>
    public class SectionPartProperties : BaseViewModel
    {
        #region Other Props

        /// <summary>
        /// The range 0 to 360 degrees travels with the view model as its Min and Max.
        /// </summary>
        private ViewModel.Input.NumberEntryViewModel phi = new ViewModel.Input.NumberEntryViewModel { Label = "Friction Angle", Tip = "The Angle of Internal Friction", Units = " °", Max = 360, Min = 0 };
        public ViewModel.Input.NumberEntryViewModel Phi
        {
            get => phi;
            set
            {
                if (Equals(phi, value)) return;

                phi = value;
                RaisePropertyChanged("Phi");
            }
        }

        /// <summary>
        /// Unlike the other inputs, cohesion is created with no Min or Max.
        /// </summary>
        private ViewModel.Input.NumberEntryViewModel cohesion = new ViewModel.Input.NumberEntryViewModel { Label = "Cohesion", Tip = "KPA Cohesion", Units = " kPa" };
        public ViewModel.Input.NumberEntryViewModel Cohesion
        {
            get => cohesion;
            set
            {
                if (Equals(cohesion, value)) return;

                cohesion = value;
                RaisePropertyChanged("Cohesion");
            }
        }

        /// <summary>
        /// Created with a Min of 0 and IsConstricted set; unit weight is the only other input built
        /// with IsConstricted.
        /// </summary>
        private ViewModel.Input.NumberEntryViewModel sigma_ci = new ViewModel.Input.NumberEntryViewModel { Label = "σ_ci", Tip = "Unconfined Compressive Strength of the intact rock", Units = " MPa", Min = 0, IsConstricted = true };
        public ViewModel.Input.NumberEntryViewModel Sigma_ci
        {
            get => sigma_ci;
            set
            {
                if (Equals(sigma_ci, value)) return;

                sigma_ci = value;
                RaisePropertyChanged("Sigma_ci");
            }
        }

        /// <summary>
        /// Bounded 0 to 100 through the view model's Min and Max.
        /// </summary>
        private ViewModel.Input.NumberEntryViewModel geologicalStrengthIndex = new ViewModel.Input.NumberEntryViewModel { Label = "Geological Strength Index", Tip = "Geological Strength Index for the rock mass", Units = " ", Min = 0, Max = 100 };
        public ViewModel.Input.NumberEntryViewModel GeologicalStrengthIndex
        {
            get => geologicalStrengthIndex;
            set
            {
                if (Equals(geologicalStrengthIndex, value)) return;

                geologicalStrengthIndex = value;
                RaisePropertyChanged("GeologicalStrengthIndex");
            }
        }

        /// <summary>
        /// Bounded 0 to 35; the property, its PropertyChanged name and the key sent to the view are
        /// all m_i.
        /// </summary>
        private ViewModel.Input.NumberEntryViewModel intactRockMi = new ViewModel.Input.NumberEntryViewModel { Label = "Intact rock m_i value", Tip = "Value ruling the Hoek-Brown curvature", Units = " ", Min = 0, Max = 35 };
        public ViewModel.Input.NumberEntryViewModel m_i
        {
            get => intactRockMi;
            set
            {
                if (Equals(intactRockMi, value)) return;

                intactRockMi = value;
                RaisePropertyChanged("m_i");
            }
        }

        /// <summary>
        /// Min is -1 so that the value the label offers for an unknown σ3_max stays inside the
        /// allowed range.
        /// </summary>
        private ViewModel.Input.NumberEntryViewModel sigma3_max = new ViewModel.Input.NumberEntryViewModel { Label = "σ3_max (If unavailable use -1)", Tip = "Minor principal stress averaged along the likley slope failure surface", Units = " MPa", Min = -1, };
        public ViewModel.Input.NumberEntryViewModel Sigma3_max
        {
            get => sigma3_max;
            set
            {
                if (Equals(sigma3_max, value)) return;

                sigma3_max = value;
                RaisePropertyChanged("Sigma3_max");
            }
        }

        /// <summary>
        /// Bounded 0 to 1.
        /// </summary>
        private ViewModel.Input.NumberEntryViewModel disturbanceFactor = new ViewModel.Input.NumberEntryViewModel { Label = "DisturbanceFactor Factor", Tip = "Factor accounting for rock mass strength reduction due to stress relaxation and blasting", Units = " ", Min = 0, Max = 1 };
        public ViewModel.Input.NumberEntryViewModel DisturbanceFactor
        {
            get => disturbanceFactor;
            set
            {
                if (Equals(disturbanceFactor, value)) return;

                disturbanceFactor = value;
                RaisePropertyChanged("DisturbanceFactor");
            }
        }

        private ViewModel.Input.NumberEntryViewModel unitWeight = new ViewModel.Input.NumberEntryViewModel { Label = "Unit Weight", Tip = "Unit Weight in KN/m³", Units = " kN/m³", Min = 0, IsConstricted = true };
        public ViewModel.Input.NumberEntryViewModel UnitWeight
        {
            get => unitWeight;
            set
            {
                if (Equals(unitWeight, value)) return;

                unitWeight = value;
                RaisePropertyChanged("UnitWeight");
            }
        }

        /// <summary>
        /// Bounded 0 to 90 degrees.
        /// </summary>
        private ViewModel.Input.NumberEntryViewModel benchFaceAngle = new ViewModel.Input.NumberEntryViewModel { Label = "Bench Face Angle", Tip = "Bench Face Inclination", Units = " °", Min = 0, Max = 90 };
        public ViewModel.Input.NumberEntryViewModel BenchFaceAngle
        {
            get => benchFaceAngle;
            set
            {
                if (Equals(benchFaceAngle, value)) return;

                benchFaceAngle = value;
                RaisePropertyChanged("BenchFaceAngle");
            }
        }

        /// <summary>
        /// Min of 1 m. When this input has no value, the BenchHeight and MinBermWidth handlers fill
        /// it with 4.5 + 0.2 × bench height.
        /// </summary>
        private ViewModel.Input.NumberEntryViewModel minBermWidth = new ViewModel.Input.NumberEntryViewModel { Label = "Min Berm Width", Tip = "Minimum Berm width", Units = " m", Min = 1 };
        public ViewModel.Input.NumberEntryViewModel MinBermWidth
        {
            get => minBermWidth;
            set
            {
                if (Equals(minBermWidth, value)) return;

                minBermWidth = value;
                RaisePropertyChanged("MinBermWidth");
            }
        }

        /// <summary>
        /// Min of 1 m; the BenchHeight handler also raises any entry at or below zero to 1 and caps
        /// it at the parent's slope height.
        /// </summary>
        private ViewModel.Input.NumberEntryViewModel benchHeight = new ViewModel.Input.NumberEntryViewModel { Label = "Bench Height", Tip = "Bench Height", Units = " m", Min = 1 };
        public ViewModel.Input.NumberEntryViewModel BenchHeight
        {
            get => benchHeight;
            set
            {
                if (Equals(benchHeight, value)) return;

                benchHeight = value;
                RaisePropertyChanged("BenchHeight");
            }
        }

        private ViewModel.Input.NumberEntryViewModel numberOfBenches = new ViewModel.Input.NumberEntryViewModel { Label = "No. of benches", Min = 1, Tip = "Will calculate bench height based on slope height" };
        public ViewModel.Input.NumberEntryViewModel NumberOfBenches
        {
            get => numberOfBenches;
            set
            {
                if (Equals(numberOfBenches, value)) return;

                numberOfBenches = value;
                RaisePropertyChanged("NumberOfBenches");
            }
        }


        /// <summary>
        /// Compared with ==, and the class's own PropertyChanged handler sends it to the view as
        /// its ToString text.
        /// </summary>
        private BenchDef _benchDef;
        public BenchDef benchDef
        {
            get => _benchDef;

            set
            {
                if (_benchDef == value) return;
                _benchDef = value;
                RaisePropertyChanged("benchDef");
            }
        }

        /// <summary>
        /// Like benchPropDef and hoekBrownDef, this raises PropertyChanged but is not forwarded to
        /// the view; its name falls into the handler's error-logging branch.
        /// </summary>
        private MohrCoulombDef _mohrCoulombDef;
        public MohrCoulombDef mohrCoulombDef
        {
            get => _mohrCoulombDef;

            set
            {
                if (_mohrCoulombDef == value) return;
                _mohrCoulombDef = value;
                RaisePropertyChanged("mohrCoulombDef");
            }
        }


        private BenchPropDef _benchPropDef;
        public BenchPropDef benchPropDef
        {
            get => _benchPropDef;

            set
            {
                if (_benchPropDef == value) return;
                _benchPropDef = value;
                RaisePropertyChanged("benchPropDef");
            }
        }

        private HoekBrownDef _hoekBrownDef;
        public HoekBrownDef hoekBrownDef
        {
            get => _hoekBrownDef;

            set
            {
                if (_hoekBrownDef == value) return;
                _hoekBrownDef = value;
                RaisePropertyChanged("hoekBrownDef");
            }
        }

        private StrengthModel _strengthModel;
        public StrengthModel strengthModel
        {
            get => _strengthModel;

            set
            {
                if (_strengthModel == value) return;
                _strengthModel = value;
                RaisePropertyChanged("strengthModel");
            }
        }
        #endregion

        #region Logic
        /// <summary>
        /// Owning part. Every handler reads its tag, ParentTag and View, and the bench height
        /// handler also reaches its Parent's properties; ParentTag is read through .Value, so
        /// handlers expect it to be set.
        /// </summary>
        public SectionPart ofSection { get; }
        /// <summary>
        /// Binding runs at the end of construction, after ofSection is assigned, because every
        /// handler dereferences it.
        /// </summary>
        public SectionPartProperties(SectionPart shape)
        {
            this.ofSection = shape;
            bindToOcaf();
        }

        /// <summary>
        /// Joins a whole part and a thousandths part into one double. 12 and 345 give 12 + 345/1000
        /// = 12.345, and 12 and 5 give 12.005, so fracPrt is read as three decimal places rather
        /// than as literal digits. Math.Pow returns a double, so the division is not integer
        /// division.
        /// </summary>
        protected double convertToDouble(Int64 intPrt, int fracPrt)
        {
            double powerBase = 3;
            return intPrt + (fracPrt / Math.Pow(10, powerBase));
        }

        /// <summary>
        /// Each input handler casts the sender back to NumberEntryViewModel and forwards its
        /// current value under a fixed key that matches the property name. Calling this method a
        /// second time would attach every handler twice.
        /// </summary>
        public void bindToOcaf()
        {

            //mohrCoulombDef binds
            Phi.PropertyChanged += (s, e) =>
            {
                // The handler ignores the event arguments, so any property the view model raises,
                // not only its value, triggers a write to the view.
                log.Debug("Setting Phi");
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                ofSection.View.setSectionPartOCAFProperties((IntPtr)ofSection.tag, (IntPtr)ofSection.ParentTag.Value, "Phi", view.GetValue());
            };

            Cohesion.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting Cohesion");
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                ofSection.View.setSectionPartOCAFProperties((IntPtr)ofSection.tag, (IntPtr)ofSection.ParentTag.Value, "Cohesion", view.GetValue());
            };

            Sigma_ci.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting Sigma_ci");
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                ofSection.View.setSectionPartOCAFProperties((IntPtr)ofSection.tag, (IntPtr)ofSection.ParentTag.Value, "Sigma_ci", view.GetValue());
            };

            GeologicalStrengthIndex.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting GeologicalStrengthIndex");
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                ofSection.View.setSectionPartOCAFProperties((IntPtr)ofSection.tag, (IntPtr)ofSection.ParentTag.Value, "GeologicalStrengthIndex", view.GetValue());
            };

            m_i.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting m_i");
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                ofSection.View.setSectionPartOCAFProperties((IntPtr)ofSection.tag, (IntPtr)ofSection.ParentTag.Value, "m_i", view.GetValue());
            };

            Sigma3_max.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting Sigma3_max");
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                ofSection.View.setSectionPartOCAFProperties((IntPtr)ofSection.tag, (IntPtr)ofSection.ParentTag.Value, "Sigma3_max", view.GetValue());
            };

            DisturbanceFactor.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting DisturbanceFactor");
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                ofSection.View.setSectionPartOCAFProperties((IntPtr)ofSection.tag, (IntPtr)ofSection.ParentTag.Value, "DisturbanceFactor", view.GetValue());
            };

            UnitWeight.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting UnitWeight");
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                ofSection.View.setSectionPartOCAFProperties((IntPtr)ofSection.tag, (IntPtr)ofSection.ParentTag.Value, "UnitWeight", view.GetValue());
            };

            BenchFaceAngle.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting BenchFaceAngle");
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                ofSection.View.setSectionPartOCAFProperties((IntPtr)ofSection.tag, (IntPtr)ofSection.ParentTag.Value, "BenchFaceAngle", view.GetValue());
            };

            MinBermWidth.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting MinBermWidth");
                var view = (ViewModel.Input.NumberEntryViewModel)s;

                // When the berm width is cleared and a bench height exists, this fills in 4.5 +
                // 0.2 × bench height: a bench height of 10 m gives 4.5 + 2 = 6.5 m. The write goes
                // to the backing field, which is the same object as view.
                if (view.Value == null && BenchHeight.Value != null)
                {

                    double m = 4.5;
                    double n = 0.2;
                    double? bh = BenchHeight.Value;
                    double? t = n * bh;
                    double? x = m + t;
                    minBermWidth.Value = x;
                }

                // Sent after the default is applied, so when a width was computed, the stored
                // value is that filled-in width.
                ofSection.View.setSectionPartOCAFProperties(
                    (IntPtr)ofSection.tag,
                    (IntPtr)ofSection.ParentTag.Value,
                    "MinBermWidth",
                    view.GetValue());
            };

            BenchHeight.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting BenchHeight");
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                // x is the value used from here on; the writes back to BenchHeight.Value keep the
                // input in step with it.
                var x = view.GetValue();

                // Zero or negative heights become 1, matching the input's Min of 1.
                if (x <= 0)
                {
                    x = 1;
                    BenchHeight.Value = x;
                }

                // Clamps to the parent's slope height only when that height is known and positive:
                // with a slope height of 20 and an entry of 25, x becomes 20. A missing or zero
                // slope height leaves x unchanged.
                if (ofSection.Parent.Properties.SlopeHeight.Value != null &&
                    ofSection.Parent.Properties.SlopeHeight.Value > 0 &&
                    x > ofSection.Parent.Properties.SlopeHeight.Value)
                {
                    x = (double)ofSection.Parent.Properties.SlopeHeight.Value;
                    BenchHeight.Value = x;
                }

                // Sends the clamped x, not the raw entry, so the stored height matches the height
                // the benches are rebuilt from.
                ofSection.View.setSectionPartOCAFProperties(
                    (IntPtr)ofSection.tag,
                    (IntPtr)ofSection.ParentTag.Value,
                    "BenchHeight",
                    x);

                // Gathers the parent's bench definition and turns the slope side and crest display
                // flags into 1 or 0 for the UpdateBenches call.
                var SectionParentProperties = ofSection.Parent.Properties;
                var BenchDefinition = ofSection.Parent.Properties.getBenchDefinition(SectionParentProperties);
                var SectionSide = ofSection.Parent.Properties.SlopeSide ? 1 : 0;
                var CrestCheck = ofSection.Parent.Properties.DisplayCrestChecked ? 1 : 0;

                // These lists start empty and are read only after UpdateBenches returns, so they
                // carry its results as OCAF handles.
                var origin_x = new List<IntPtr>();
                var atElav = new List<IntPtr>(); // At elavation
                var atHorz = new List<IntPtr>(); // At Horz
                var atHeight = new List<IntPtr>();
                var endLineX = new List<IntPtr>();
                var benchIDs = new List<IntPtr>();

                // Benches are rebuilt only when both crest position and slope height are set.
                // Otherwise only the height is stored, and the default berm width check below
                // still runs.
                if (ofSection.Parent.Properties.CrestPosition.Value != null && ofSection.Parent.Properties.SlopeHeight.Value != null)
                {
                    ofSection.View.UpdateBenches(
                        (IntPtr)ofSection.Parent.tag,
                        ofSection.Parent.Properties.CrestPosition.GetValue(),
                        ofSection.Parent.Properties.SlopeHeight.GetValue(),
                        SectionSide,
                        BenchDefinition,
                        origin_x,
                        benchIDs,
                        atHeight,
                        atElav,
                        atHorz,
                        endLineX,
                        CrestCheck);

                    //cancel water
                    var wtg = new WatertableGenerator(ofSection.Parent);
                    wtg.CancelWaterDrawing(true, true);

                    //update estimated section height
                    double est_slopeHeight = convertToDouble(((IntPtr)origin_x[0]).ToInt64(), ((IntPtr)origin_x[1]).ToInt32());
                    // The first two entries of origin_x are decoded as the whole and thousandths
                    // parts by convertToDouble; a result of zero or less leaves
                    // EstimatedSlopeHeight as it was.
                    if (est_slopeHeight > 0)
                    {
                        ofSection.Parent.Properties.EstimatedSlopeHeight.Value = est_slopeHeight;
                    }

                    //Sets materials for benches
                    ofSection.Parent.SetMaterialOrder(benchIDs);

                    //converts IntPtr List to List<double>
                    var tmpB_ints = ofSection.Parent.ConvertRealArrayFromOCAF(atHeight);
                    // Each returned list is converted to doubles and replaces the parent's
                    // matching bench array: heights here, then global Z, start X and end X.
                    ofSection.Parent.Properties.Benches_Height = tmpB_ints;

                    var tmpz = ofSection.Parent.ConvertRealArrayFromOCAF(atElav);
                    ofSection.Parent.Properties.Benches_GlobalZ = tmpz;

                    var tmpstartLx = ofSection.Parent.ConvertRealArrayFromOCAF(atHorz);
                    ofSection.Parent.Properties.Benches_GlobalX_Start = tmpstartLx;

                    var tmpendLx = ofSection.Parent.ConvertRealArrayFromOCAF(endLineX);
                    ofSection.Parent.Properties.Benches_GlobalX_End = tmpendLx;
                }

                // Same default as in the MinBermWidth handler, but computed from the clamped x: a
                // bench height of 15 m gives 4.5 + 0.2 × 15 = 7.5 m.
                if (MinBermWidth.Value == null)
                {
                    double? minBermWidthVal = 4.5 + 0.2 * x;
                    MinBermWidth.Value = minBermWidthVal;
                }
            };

            NumberOfBenches.PropertyChanged += (s, e) =>
            {
                log.Debug("Setting NumberOfBenches");
                // Logs the sender's ToString before forwarding the count unchanged.
                log.Debug(s.ToString());
                var view = (ViewModel.Input.NumberEntryViewModel)s;
                ofSection.View.setSectionPartOCAFProperties(
                    (IntPtr)ofSection.tag,
                    (IntPtr)ofSection.ParentTag.Value,
                    "NumberOfBenches",
                    view.GetValue());
            };


            // Handles the class's own PropertyChanged. Only benchDef and strengthModel are
            // forwarded, as their ToString text. Any other name, including the input properties
            // and the other definition objects raised by their setters, is logged at error level
            // and not sent.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "benchDef")
                {
                    log.Debug("Setting benchDef");
                    var view = (SectionPartProperties)s;
                    ofSection.View.setSectionPartOCAFProperties(
                        (IntPtr)ofSection.tag,
                        (IntPtr)ofSection.ParentTag.Value,
                        "benchDef",
                        ((SectionPartProperties)s).benchDef.ToString());
                }
                else if (e.PropertyName == "strengthModel")
                {
                    log.Debug("Setting strengthModel");
                    var view = (SectionPartProperties)s;
                    var item = view.strengthModel.ToString();
                    ofSection.View.setSectionPartOCAFProperties(
                        (IntPtr)ofSection.tag,
                        (IntPtr)ofSection.ParentTag.Value,
                        "strengthModel",
                        ((SectionPartProperties)s).strengthModel.ToString());
                }
                else
                {
                    log.Error("Ouch that hurt");
                }
            };
        }

        #endregion
    }
    #endregion

    #region Logger for UI
    /// <summary>
    /// Text written through the TextWriter API is not shown in the rich text box; visible output
    /// comes only from the Print overloads.
    /// </summary>
    public class LogOutput : TextWriter
    {
        System.Windows.Controls.RichTextBox textBox;

        /// <summary>
        /// The single paragraph that every Print appends to; it is public, so callers can read or
        /// clear it directly.
        /// </summary>
        public System.Windows.Documents.Paragraph paragraph;

        /// <summary>
        /// Replaces the box's document with a new FlowDocument that holds only this paragraph, so
        /// any earlier content is discarded.
        /// </summary>
        public LogOutput(System.Windows.Controls.RichTextBox outputBox)
        {
            textBox = outputBox;
            paragraph = new System.Windows.Documents.Paragraph();
            textBox.Document = new System.Windows.Documents.FlowDocument(paragraph);
        }

        /// <summary>
        /// Appends a bold black "task: " label, then customMessage in a color chosen by logMode:
        /// green for completed, red for failed, orange for warning, blue for busy and goldenrod for
        /// starting. A LogType outside these five adds only the label. Entries are separated only
        /// by a trailing space run, not by new lines.
        /// </summary>
        public void Print(string fromTask, LogType logMode, string customMessage)
        {
            try
            {
                paragraph.Inlines.Add(new System.Windows.Documents.Bold(
                new System.Windows.Documents.Run(fromTask + ": ")) { Foreground = System.Windows.Media.Brushes.Black }
                );

                switch (logMode)
                {
                    case LogType.TASK_COMPLETED:
                        paragraph.Inlines.Add(new System.Windows.Documents.Run(customMessage) { Foreground = System.Windows.Media.Brushes.DarkGreen }
                        );
                        break;
                    case LogType.TASK_FAILED:
                        paragraph.Inlines.Add(new System.Windows.Documents.Run(customMessage) { Foreground = System.Windows.Media.Brushes.DarkRed }
                        );
                        break;
                    case LogType.TASK_WARNING:
                        paragraph.Inlines.Add(new System.Windows.Documents.Run(customMessage) { Foreground = System.Windows.Media.Brushes.DarkOrange }
                        );
                        break;
                    case LogType.TASK_BUSY:
                        paragraph.Inlines.Add(new System.Windows.Documents.Run(customMessage) { Foreground = System.Windows.Media.Brushes.DarkBlue }
                        );
                        break;
                    case LogType.TASK_STARTING:
                        paragraph.Inlines.Add(new System.Windows.Documents.Run(customMessage) { Foreground = System.Windows.Media.Brushes.DarkGoldenrod }
                        );
                        break;
                }

                // Any exception from these appends is caught and reported on the console instead
                // of reaching the caller.
                textBox.Document.Blocks.Add(paragraph);
                paragraph.Inlines.Add(new System.Windows.Documents.Run(" ") { Foreground = System.Windows.Media.Brushes.Black });
                textBox.Document.Blocks.Add(paragraph);
            }
            catch
            {
                Console.WriteLine("Logging failed!\n", Console.ForegroundColor);
            }

            // Resets the console colors whether or not the append succeeded.
            Console.ResetColor();
        }

        /// <summary>
        /// Same layout as the other overload, but the status word is fixed by logMode: Completed,
        /// Failed, Warning, Running or Starting.
        /// </summary>
        public void Print(string fromTask, LogType logMode)
        {
            try
            {
                paragraph.Inlines.Add(new System.Windows.Documents.Bold(
                    new System.Windows.Documents.Run(fromTask + ": ")) { Foreground = System.Windows.Media.Brushes.Black }
                );

                switch (logMode)
                {
                    case LogType.TASK_COMPLETED:
                        paragraph.Inlines.Add(new System.Windows.Documents.Run("Completed") { Foreground = System.Windows.Media.Brushes.DarkGreen }
                        );
                        break;
                    case LogType.TASK_FAILED:
                        paragraph.Inlines.Add(new System.Windows.Documents.Run("Failed") { Foreground = System.Windows.Media.Brushes.DarkRed }
                        );
                        break;
                    case LogType.TASK_WARNING:
                        paragraph.Inlines.Add(new System.Windows.Documents.Run("Warning") { Foreground = System.Windows.Media.Brushes.DarkOrange }
                        );
                        break;
                    case LogType.TASK_BUSY:
                        paragraph.Inlines.Add(new System.Windows.Documents.Run("Running") { Foreground = System.Windows.Media.Brushes.DarkBlue }
                        );
                        break;
                    case LogType.TASK_STARTING:
                        paragraph.Inlines.Add(new System.Windows.Documents.Run("Starting") { Foreground = System.Windows.Media.Brushes.DarkGoldenrod }
                        );
                        break;
                }

                textBox.Document.Blocks.Add(paragraph);
                paragraph.Inlines.Add(new System.Windows.Documents.Run(" ") { Foreground = System.Windows.Media.Brushes.Black });
                textBox.Document.Blocks.Add(paragraph);
            }
            catch
            {
                Console.WriteLine("Logging failed!\n", Console.ForegroundColor);
            }

            Console.ResetColor();
        }

        /// <summary>
        /// Defers to TextWriter's own Write(char), which does not touch the rich text box.
        /// </summary>
        public override void Write(char value)
        {
            base.Write(value);
        }

        /// <summary>
        /// Reports UTF-8 as the writer's encoding.
        /// </summary>
        public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;
    }
    #endregion

}
