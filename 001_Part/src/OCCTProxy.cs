/*
 * Wraps an Open CASCADE 3D viewer behind managed methods for camera navigation, view presets,
 * selection, background colour, document saving and project name lookup. Nearly every method first
 * checks that the native pointer (pCXX) of the view or interactive context is non-null, then
 * forwards the call to Module1 with that pointer. The viewer, view, context, driver, application,
 * view cube and highlight handles are readonly fields that all these methods share, and Dispose
 * releases them in a fixed order. The unsafe pointer fields hold native objects, strings and point
 * lists that other members of the class read and write.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class OCCTProxy : IDisposable
{
    public int defaultColorsAvailable;
    public uint maxThreads;
    /// <summary>
    /// Static, so one counter is shared by every OCCTProxy instance rather than kept per viewer.
    /// </summary>
    public static int importedShapeCounter = 0;


    private readonly OcctViewer myViewer;
    private readonly ViewHandle myView;
    private readonly AisContext myAISContext;
    private readonly GraphicDriverHandle myGraphicDriver;
    private readonly AppHandle myapp;
    private readonly AisViewCube myCubeInteractive;
    private readonly ViewCubeObject myViewCube;
    private readonly ViewCubeTextStyle myViewCubeTextStyle;
    private readonly HighlightStyleHandle myHighlightStyle;
    private readonly AisShapeHandle SlicePlaneBorder_AIS;

    /// <summary>
    /// Raw native pointers; nothing in this part allocates or frees them, so their lifetime is
    /// managed wherever they are assigned.
    /// </summary>
    unsafe private std.ObjectHandle* objectToProcess;
    unsafe private std.SectionHandle* sectionToProcess;
    unsafe private std.ObjectHandle* lithologyToProcess;
    unsafe private std.ObjectAttributeHandle* objectToProcessHashCode;
    unsafe private std.ObjectAttributeHandle* objectToProcessParentTag;
    unsafe private std.ObjectColorHandle* objectToProcessColor;
    unsafe private std.PointListHandle* pointsToProcess;
    unsafe private double* azimuthToProcess;
    unsafe private gp_Pnt* rotationPntToProcess;
    unsafe private gp_Pnt* rotationDirToProcess;

    public unsafe std.AxesHandle* axesToProcess;
    public readonly AisShapeHandle SlicePlaneFace_AIS;
    public readonly AisShapeHandle SlopeRegionFace_AIS;

    /// <summary>
    /// Read by GetProjectName, which copies its characters into a managed string.
    /// </summary>
    public unsafe TCollection_ExtendedString* projectName;
    public unsafe TCollection_ExtendedString* myOCAFPath;
    public unsafe std.DisplayedShapesHandle* AIS_DisplayedShapes;
    public unsafe std.DisplayedShapesListHandle* AIS_DisplayedShapesList;
    public unsafe std.ViewPositionConfigHandle* ViewPositionConfig;

    public unsafe void UpdateView()
    {
        if (myView.pCXX != null)
        {

            Module1.UpdateView(myView.pCXX);
        }
    }

    /// <summary>
    /// The float zoom factor is widened to double because Module1.Place takes a double.
    /// </summary>
    public unsafe void Place(int theX, int theY, float theZoomFactor)
    {
        double theZoomFactor2 = theZoomFactor;
        if (myView.pCXX != null)
        {

            Module1.Place(myView.pCXX, theX, theY, theZoomFactor2);
        }
    }

    /// <summary>
    /// StartZoomAtPoint must run before ZoomAtPoint so the zoom is anchored at (theX1, theY1);
    /// ZoomAtPoint then scales by the drag from that point to (theX2, theY2).
    /// </summary>
    public unsafe void Zoom(int theX1, int theY1, int theX2, int theY2)
    {
        if (myView.pCXX != null)
        {

            Module1.StartZoomAtPoint(myView.pCXX, theX1, theY1);
            Module1.ZoomAtPoint(myView.pCXX, theX1, theY1, theX2, theY2);
        }
    }

    public unsafe void Pan(int theX, int theY)
    {
        if (myView.pCXX != null)
        {

            Module1.Pan(myView.pCXX, theX, theY, 1.0, true);
        }
    }

    public unsafe void Rotation(int theX, int theY)
    {
        if (myView.pCXX != null)
        {

            Module1.Rotation(myView.pCXX, theX, theY);
        }
    }

    /// <summary>
    /// Must be called at the start of a drag so later Rotation calls turn the view relative to this
    /// starting pixel.
    /// </summary>
    public unsafe void StartRotation(int theX, int theY)
    {
        if (myView.pCXX != null)
        {

            Module1.StartRotation(myView.pCXX, theX, theY, 0.0);
        }
    }

    /// <summary>
    /// Replaces the selection with every selectable object, then clears it at once. The status
    /// returned by SelectAll is cast through int into an IntPtr and appended to the caller's list,
    /// not returned.
    /// </summary>
    public unsafe void Select(List<IntPtr> pickStatus)
    {
        if (myAISContext.pCXX != null)
        {

            IntPtr item = (IntPtr)(int)Module1.SelectAll(myAISContext.pCXX, AIS_SelectionScheme.AIS_SelectionScheme_Replace);
            pickStatus.Add(item);
            Module1.ClearSelected(myAISContext.pCXX);
        }
    }

    public unsafe void Select()
    {
        if (myAISContext.pCXX != null)
        {

            Module1.SelectAll(myAISContext.pCXX, AIS_SelectionScheme.AIS_SelectionScheme_Replace);
            Module1.ClearSelected(myAISContext.pCXX);
        }
    }

    /// <summary>
    /// Enables dynamic highlighting on the context; ClearSelected below makes the same call.
    /// Neither checks for a null context pointer.
    /// </summary>
    public unsafe void ClearSelectedObjects()
    {
        Module1.SetDynamicHighlight(myAISContext.pCXX, true);
    }

    public unsafe void ClearSelected()
    {
        Module1.SetDynamicHighlight(myAISContext.pCXX, true);
    }

    /// <summary>
    /// Same sequence as Select(List) but with the XOR scheme, so objects already selected are
    /// toggled instead of replaced.
    /// </summary>
    public unsafe void ShiftSelect(List<IntPtr> pickStatusShift)
    {
        if (myAISContext.pCXX != null)
        {

            IntPtr item = (IntPtr)(int)Module1.SelectAll(myAISContext.pCXX, AIS_SelectionScheme.AIS_SelectionScheme_XOR);
            pickStatusShift.Add(item);
            Module1.ClearSelected(myAISContext.pCXX);
        }
    }

    public unsafe void ShiftSelect()
    {
        if (myAISContext.pCXX != null)
        {

            Module1.SelectAll(myAISContext.pCXX, AIS_SelectionScheme.AIS_SelectionScheme_XOR);
            Module1.ClearSelected(myAISContext.pCXX);
        }
    }

    public unsafe void UpdateCurrentViewer()
    {
        if (myAISContext.pCXX != null)
        {

            Module1.ClearSelected(myAISContext.pCXX);
        }
    }

    /// <summary>
    /// Each preset sets a fixed projection direction and then fits all objects with a 0.2 margin.
    /// The front view looks along the negative Y orientation, and the back view along positive Y.
    /// </summary>
    public unsafe void FrontView()
    {
        if (myView.pCXX != null)
        {

            Module1.SetProj(myView.pCXX, V3d_TypeOfOrientation.V3d_Yneg, false);
            Module1.FitAll(myView.pCXX, 0.2, true);
        }
    }

    public unsafe void TopView()
    {
        if (myView.pCXX != null)
        {

            Module1.SetProj(myView.pCXX, V3d_TypeOfOrientation.V3d_Zpos, false);
            Module1.FitAll(myView.pCXX, 0.2, true);
        }
    }

    public unsafe void LeftView()
    {
        if (myView.pCXX != null)
        {

            Module1.SetProj(myView.pCXX, V3d_TypeOfOrientation.V3d_Xneg, false);
            Module1.FitAll(myView.pCXX, 0.2, true);
        }
    }

    public unsafe void BackView()
    {
        if (myView.pCXX != null)
        {

            Module1.SetProj(myView.pCXX, V3d_TypeOfOrientation.V3d_Ypos, false);
            Module1.FitAll(myView.pCXX, 0.2, true);
        }
    }

    public unsafe void RightView()
    {
        if (myView.pCXX != null)
        {

            Module1.SetProj(myView.pCXX, V3d_TypeOfOrientation.V3d_Xpos, false);
            Module1.FitAll(myView.pCXX, 0.2, true);
        }
    }

    public unsafe void BottomView()
    {
        if (myView.pCXX != null)
        {

            Module1.SetProj(myView.pCXX, V3d_TypeOfOrientation.V3d_Zneg, false);
            Module1.FitAll(myView.pCXX, 0.2, true);
        }
    }

    /// <summary>
    /// Unlike the other presets, the axonometric view only changes the projection and does not fit
    /// objects, so the current zoom is kept.
    /// </summary>
    public unsafe void AxoView()
    {
        if (myView.pCXX != null)
        {

            Module1.SetProj(myView.pCXX, V3d_TypeOfOrientation.V3d_XposYnegZpos, false);
        }
    }

    /// <summary>
    /// Returns -1 as a sentinel when no view exists, since a real view scale is positive.
    /// </summary>
    public unsafe float Scale()
    {
        if (myView.pCXX == null)
        {

            return -1f;
        }

        return (float)Module1.GetViewScale(myView.pCXX);
    }

    /// <summary>
    /// Fits with a small 0.01 margin and then sets the scale to 1.0, which overrides the scale
    /// chosen by the fit.
    /// </summary>
    public unsafe void ZoomAllView()
    {
        if (myView.pCXX != null)
        {

            Module1.FitAll(myView.pCXX, 0.01, true);
            Module1.SetViewScale(myView.pCXX, 1.0);
        }
    }

    public unsafe void Reset()
    {
        if (myView.pCXX != null)
        {

            Module1.Reset(myView.pCXX, true);
        }
    }

    /// <summary>
    /// Converts 0–255 channels to the 0–1 range that RGB colours use, for example 128 gives about
    /// 0.502. Values outside 0–255 are passed on without clamping.
    /// </summary>
    public unsafe void SetBackgroundColor(int theRed, int theGreen, int theBlue)
    {
        if (myView.pCXX != null)
        {

            Module1.SetBackgroundColor(myView.pCXX, Quantity_TypeOfColor.Quantity_TOC_RGB, (double)theRed / 255.0, (double)theGreen / 255.0, (double)theBlue / 255.0);
        }
    }

    public unsafe void EraseObjects()
    {
        if (myAISContext.pCXX == null)
        {

            return;
        }

        Module1.ClearSelected(myAISContext.pCXX);
        Module1.SetSelectionEnabled(myAISContext.pCXX, true);
        Module1.SetDynamicHighlight(myAISContext.pCXX, true);
    }

    public unsafe void EraseAllObjects()
    {
        if (myAISContext.pCXX == null)
        {

            return;
        }

        Module1.SetAutoActivateSelection(myAISContext.pCXX, true);
    }

    public unsafe void DisplayAllHiddenObjects()
    {
        if (myAISContext.pCXX == null)
        {

            return;
        }

        Module1.SetUpdatesEnabled(myAISContext.pCXX, true);
    }

    /// <summary>
    /// Returns a fixed constant rather than asking the native library for its version.
    /// </summary>
    public float GetOCCVersion()
    {
        return 7.7f;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool getDetectedEntities()
    {
        return true;
    }

    /// <summary>
    /// HideAxis runs for every object type once updateAxis is true; the slice axis is rebuilt only
    /// for object types 1 and 2.
    /// </summary>
    public void ReDisplayAxis(int objectType, int objectTag, [MarshalAs(UnmanagedType.U1)] bool updateAxis)
    {
        if (updateAxis != Convert.ToBoolean(value: true))
        {
            return;
        }

        HideAxis();
        if (objectType == Convert.ToInt32(value: 1) || objectType == Convert.ToInt32(value: 2))
        {
            RecomputeSliceAxis(objectTag);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool compareDouble(double value1, double value2, int precision)
    {
        long num = (long)Math.Pow(10.0, precision);
        double num2 = num;
        if ((long)(num2 * value1) != (long)(num2 * value2))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Resets to the front projection with a wider 0.3 fit margin, then clears the selection. That
    /// last call runs even when the view pointer is null.
    /// </summary>
    public unsafe void RefreshAIS()
    {
        if (myView.pCXX != null)
        {

            Module1.SetProj(myView.pCXX, V3d_TypeOfOrientation.V3d_Yneg, false);
            Module1.FitAll(myView.pCXX, 0.3, true);
        }

        Module1.ClearSelected(myAISContext.pCXX);
    }

    /// <summary>
    /// Clamps valueCoord into [min, max]: with max 10 and min 0, 12 gives 10, -3 gives 0 and 5 is
    /// returned unchanged. Because max is tested first, when max &lt; min any value above max
    /// returns max.
    /// </summary>
    public double limitCoordRange(double max, double min, double valueCoord)
    {
        double result = valueCoord;
        if (valueCoord > max)
        {
            result = max;
        }
        else if (valueCoord < min)
        {
            result = min;
        }

        return result;
    }

    /// <summary>
    /// A globalX of exactly 0.0 skips drawing, so existing crest points stay visible. Otherwise old
    /// crest points are erased before the new one is drawn, leaving a single crest marker.
    /// </summary>
    public void DrawCrestPoint(IntPtr id, double globalX, double globalY, double globalZ)
    {
        if (globalX != 0.0)
        {
            EraseCrestPoints();
            drawCrest(globalX, globalY, globalZ);
        }
    }

    /// <summary>
    /// The three overloads all funnel into HideWaterPointMain, passing -1 for whichever of the
    /// index or hash code the caller did not supply.
    /// </summary>
    public void HideWaterPoint(int index, IntPtr tag)
    {
        HideWaterPointMain(index, tag, -1);
    }

    public void HideWaterPoint(int index, IntPtr tag, int hashCode)
    {
        HideWaterPointMain(index, tag, hashCode);
    }

    public void HideWaterPoint(IntPtr tag, int hashCode)
    {
        HideWaterPointMain(-1, tag, hashCode);
    }

    /// <summary>
    /// Calls SaveDocument on the application handle without a null check.
    /// </summary>
    public unsafe void SaveOCAFDoc()
    {
        Module1.SaveDocument(myapp.pCXX);
    }

    /// <summary>
    /// Appends the project name to the caller's list instead of returning it.
    /// </summary>
    public unsafe void GetProjectName(List<string> project)
    {
        string item = new string(Module1.GetExtendedStringChars(projectName));
        project.Add(item);
    }

    /// <summary>
    /// Standard dispose pattern: releases the handles, then suppresses finalization because nothing
    /// remains for a finalizer to do.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
        {
            return;
        }

        // Nested try/finally blocks ensure every later handle is still disposed if an earlier
        // Dispose throws. Displayed shapes and styles are released first, then the view cube,
        // application, graphic driver and context, with the view and finally the viewer last.
        try
        {
            SlopeRegionFace_AIS.Dispose();
        }
        finally
        {
            try
            {
                SlicePlaneFace_AIS.Dispose();
            }
            finally
            {
                try
                {
                    SlicePlaneBorder_AIS.Dispose();
                }
                finally
                {
                    try
                    {
                        myHighlightStyle.Dispose();
                    }
                    finally
                    {
                        try
                        {
                            myViewCubeTextStyle.Dispose();
                        }
                        finally
                        {
                            try
                            {
                                myViewCube.Dispose();
                            }
                            finally
                            {
                                try
                                {
                                    myCubeInteractive.Dispose();
                                }
                                finally
                                {
                                    try
                                    {
                                        myapp.Dispose();
                                    }
                                    finally
                                    {
                                        try
                                        {
                                            myGraphicDriver.Dispose();
                                        }
                                        finally
                                        {
                                            try
                                            {
                                                myAISContext.Dispose();
                                            }
                                            finally
                                            {
                                                try
                                                {
                                                    myView.Dispose();
                                                }
                                                finally
                                                {
                                                    myViewer.Dispose();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
