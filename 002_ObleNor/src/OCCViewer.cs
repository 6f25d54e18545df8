/*
 * Hosts the 3D view of one project as a WinForms control and routes its mouse input. The
 * constructor builds the OCCTProxy from the project path, and later calls drive it. Pressing the
 * mouse records a pixel that the move and release handlers share. A left drag rotates, a middle
 * drag pans and a plain move updates the crest or water tool preview. On release, a left click
 * that did not move either confirms the tool's point or picks shapes, and the project then gets
 * the resulting pick codes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using ObleNor.ViewModel.Application.Explorer;

namespace ObleNor
{
    /// <summary>
    /// The WinForms control that hosts a project's 3D view. It owns the project's OCCTProxy and
    /// turns mouse input into view navigation, picking and the section drawing tools.
    /// </summary>
    public class OCCViewer : UserControl
    {
        public OCCTProxy View { get; }
        public ApplicationViewModel AVM { get; }
        public double? MousePointerPosX { get; set; }
        public double? MousePointerPosY { get; set; }
        public double? MousePointerPosZ { get; set; }
        public int? PickStatus { get; set; }
        public int? PickStatusShift { get; set; }

        /// <summary>
        /// Holds the file the document is saved to; when it is null or empty, Save makes the user
        /// choose a file instead of writing.
        /// </summary>
        public string OcafPath { get; private set; }
        /// <summary>
        /// Pixel of the last press. OnMouseDown sets it, a middle drag moves it along so Pan gets
        /// step deltas, and OnMouseUp compares the release pixel with it to tell a click from a
        /// drag.
        /// </summary>
        private int myXmin;
        private int myYmin;

        public OCCViewer(ApplicationViewModel avm, string name, string ocafPath)
        {
            AVM = avm;
            OcafPath = ocafPath;
            // With an empty path the proxy starts a new document called name; otherwise it reads
            // the saved project file.
            View = new OCCTProxy(name, ocafPath);
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// A project that was never saved asks for a file first.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(OcafPath))
            {
                // Nothing is written here in this case; the proxy is only saved through a path
                // that has been set.
                AVM.SelectionViewModel.LastSelectedProject.SaveAs();
                return;
            }
            View.SaveOCAFDoc();
        }

        public void SaveAs(string filePath)
        {
            // The path is set on the control and on the proxy before saving, so this write and
            // every later Save go to the new file.
            OcafPath = filePath;
            View.SetOCAFPath(filePath);
            View.SaveOCAFDoc();
        }

        public void SelectionChanged()
        {
            SelectionChanged(0);
        }

        /// <summary>
        /// A checked cross-section (11) or layer (13) shows its section axis; other codes hide it.
        /// </summary>
        public void SelectionChanged(int code)
        {
            int tag = 0;
            // A layer takes the tag of the section it belongs to, and any other kind of item
            // leaves tag at 0.
            if (AVM.SelectionViewModel.LastSelectedItem is SectionPart part)
            {
                tag = (int)part.Parent.tag;
            }
            else if (AVM.SelectionViewModel.LastSelectedItem is SectionItem section)
            {
                tag = (int)section.tag;
            }
            // Code 11 passes mode 1 and code 13 passes mode 2; the parameterless overload passes
            // 0, which gives mode 0.
            View.ReDisplayAxis(code == 11 ? 1 : code == 13 ? 2 : 0, tag, true);
            View.UpdateCurrentViewer();
        }

        /// <summary>
        /// Asks for a file and writes the section's simulation input there as JSON.
        /// </summary>
        public void ExportAsJSON(SectionItem section, int tag)
        {
            var dlg = new SaveFileDialog { Filter = "JSON Files (*.json)|*.json", FileName = section.Name };
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // If the dialog is cancelled, nothing is written.
                section.SimulationInput.GenerateJSON(dlg.FileName, 7);
            }
        }

        public void updateStatusBar(string text)
        {
            AVM.StatusBar.Text = text;
            // Pairs with resetStatusBar, which clears the text and hides the progress bar again.
            AVM.StatusBar.ProgressBar = Visibility.Visible;
        }

        public void resetStatusBar()
        {
            AVM.StatusBar.Text = string.Empty;
            AVM.StatusBar.ProgressBar = Visibility.Hidden;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus lets this control receive the wheel events that follow.
            Focus();
            myXmin = e.X;
            myYmin = e.Y;
            if (e.Button == MouseButtons.Left)
            {
                // The press pixel is the anchor that later Rotation calls in OnMouseMove measure
                // from.
                View.StartRotation(e.X, e.Y);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                View.Rotation(e.X, e.Y);
            }
            else if (e.Button == MouseButtons.Middle)
            {
                // The Y difference is reversed because screen Y grows downward; moving from
                // (100,100) to (110,90) pans by (10,10).
                View.Pan(e.X - myXmin, myYmin - e.Y);
                myXmin = e.X;
                myYmin = e.Y;
            }
            else if (e.Button == MouseButtons.None)
            {
                var svm = AVM.SelectionViewModel;
                // When no button is held, mode 1 moves the crest selector preview, and mode 2
                // tracks the water point only when a section is selected. Any other mode does
                // nothing.
                switch (AVM.MousePointer.GetMousePointerUpdate(svm))
                {
                    case 1:
                        AVM.MousePointer.UpdateCrestSelector(svm, e.X, e.Y);
                        break;
                    case 2:
                        if (svm.LastSelectedSectionItem != null)
                        {
                            AVM.MousePointer.UpdateWaterTable(svm, e.X, e.Y);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A click without a drag picks: with Shift it toggles, otherwise it replaces the selection.
        /// With a drawing tool on, the click confirms the crest or water point under the pointer.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Any movement between press and release cancels the click; a press at (50,60) and
            // release at (51,60) was a rotation, not a pick.
            if (e.Button != MouseButtons.Left || e.X != myXmin || e.Y != myYmin)
            {
                return;
            }
            var svm = AVM.SelectionViewModel;
            switch (AVM.MousePointer.GetMousePointerUpdate(svm))
            {
                case 1:
                    // The drawing tool takes the click, so no shape is picked. In mode 2 without a
                    // section the switch falls through to a normal pick.
                    ConfirmCrest(svm.LastSelectedSectionItem);
                    return;
                case 2:
                    if (svm.LastSelectedSectionItem != null)
                    {
                        ConfirmWaterPoint(svm.LastSelectedSectionItem);
                        return;
                    }
                    break;
            }
            // The proxy fills status, and its first entry is the pick code. A Shift pick updates
            // only PickStatusShift and keeps the previous PickStatus, and the project receives
            // both codes.
            var status = new List<IntPtr>();
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                View.ShiftSelect(status);
                PickStatusShift = (int)status[0];
            }
            else
            {
                View.Select(status);
                PickStatus = (int)status[0];
            }
            svm.LastSelectedProject?.UpdateSelected(PickStatus, PickStatusShift);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // One standard wheel notch of 120 gives a step of 15, so the zoom runs from (x,y) to
            // (x+15,y+15); a notch toward the user gives a negative step.
            int step = e.Delta / 8;
            View.Zoom(e.X, e.Y, e.X + step, e.Y + step);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The null check covers a resize that runs before the constructor has assigned View.
            View?.UpdateView();
        }

        private void ConfirmCrest(SectionItem section)
        {
            // The previewed position becomes the crest, and disabling the selector ends the crest
            // tool.
            section.Properties.CrestPosition.Value = section.Properties.CrestSelectorPosition.Value;
            section.IsCrestSelectorEnabled = false;
        }

        /// <summary>
        /// The hovered point is confirmed, one per bench line and a single boundary point, never
        /// above the boundary. Once the boundary is reached the water table is generated.
        /// </summary>
        private void ConfirmWaterPoint(SectionItem section)
        {
            var points = section.Properties.WaterDrawerPoints;
            // A click with no valid hovered point is ignored.
            if (!points.UconfirmedValidPointAdded)
            {
                return;
            }
            WaterDrawerPoint point = points.latestUnconfirmedValidPoint;
            if (points.IsAboveBoundaryPnt(point))
            {
                return;
            }
            bool wasAccepted = false;
            // The boundary rule is tried first, and the one-per-bench-line rule applies only when
            // the point was not taken as the boundary point.
            points.AllowSingleBoundaryPoint(point, section, ref wasAccepted);
            if (!wasAccepted)
            {
                points.AllowSinglePerBenchLine(point, section);
            }
            bool wasAdded = false;
            points.AddConfirmedValidPoint(point, ref wasAdded);
            // The unconfirmed preview is cleared so that hovering starts fresh for the next point.
            points.ClearUnconfirmedPoints();

            // The points are redrawn after every click. If generation reports failure, the tool
            // stays on so the user can keep drawing.
            var generator = new WatertableGenerator(section);
            generator.DrawNewPoints();
            if (generator.IsBoundaryPointAdded())
            {
                generator.GenerateWaterTable();
                if (generator.Status)
                {
                    section.IsWaterDrawerEnabled = false;
                }
            }
        }
    }
}
