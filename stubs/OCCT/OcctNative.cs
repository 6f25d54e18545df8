// Stand-in for the native OpenCASCADE layer under OCCTProxy (CAD kernel, V3d viewer, AIS context,
// OCAF document), which cannot be had here. It has no geometry and renders nothing:
// - Module1 holds the native functions OCCTProxy.cs calls. View and context calls only record
//   state in an OcafViewerState; SaveDocument writes the OcafDocument as the project file (JSON).
// - The handles point, through a GCHandle in pCXX, at the managed object that stands for the
//   native one (OcafViewerState for the view and the context, OcafDocument for the application).
// - OcafDocument is what the program stores in the OCAF document and reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

public enum V3d_TypeOfOrientation
{
    V3d_Xpos,
    V3d_Ypos,
    V3d_Zpos,
    V3d_Xneg,
    V3d_Yneg,
    V3d_Zneg,
    V3d_XposYnegZpos
}

public enum AIS_SelectionScheme
{
    AIS_SelectionScheme_Replace,
    AIS_SelectionScheme_XOR
}

public enum AIS_StatusOfPick
{
    AIS_SOP_Error,
    AIS_SOP_NothingSelected,
    AIS_SOP_Removed,
    AIS_SOP_OneSelected,
    AIS_SOP_SeveralSelected
}

public enum Quantity_TypeOfColor
{
    Quantity_TOC_RGB
}

public struct gp_Pnt { }

/// <summary>
/// Chars points at a zero-terminated UTF-16 string in unmanaged memory.
/// </summary>
public struct TCollection_ExtendedString
{
    public IntPtr Chars;
}

namespace std
{
    public struct ObjectHandle { }
    public struct SectionHandle { }
    public struct ObjectAttributeHandle { }
    public struct ObjectColorHandle { }
    public struct PointListHandle { }
    public struct AxesHandle { }
    public struct DisplayedShapesHandle { }
    public struct DisplayedShapesListHandle { }
    public struct ViewPositionConfigHandle { }
}

/// <summary>
/// pCXX is null for a released handle or one that stands for nothing; otherwise it is a GCHandle
/// to the managed object standing for the native one.
/// </summary>
public unsafe class OcctHandle
{
    public void* pCXX;

    public OcctHandle() { }

    public OcctHandle(object target)
    {
        pCXX = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(target));
    }

    public void Dispose()
    {
        if (pCXX != null)
        {
            GCHandle.FromIntPtr((IntPtr)pCXX).Free();
            pCXX = null;
        }
    }
}

public class OcctViewer : OcctHandle { }
public class ViewHandle : OcctHandle { public ViewHandle(OcafViewerState state) : base(state) { } }
public class AisContext : OcctHandle { public AisContext(OcafViewerState state) : base(state) { } }
public class GraphicDriverHandle : OcctHandle { }
public class AppHandle : OcctHandle { public AppHandle(OcafDocument document) : base(document) { } }
public class AisViewCube : OcctHandle { }
public class ViewCubeObject : OcctHandle { }
public class ViewCubeTextStyle : OcctHandle { }
public class HighlightStyleHandle : OcctHandle { }
public class AisShapeHandle : OcctHandle { }

/// <summary>
/// The project file. Sections are vertical planes through Origin (global X, Y) whose local X axis
/// runs along the horizontal unit vector Direction; their local Z is the global Z. Layer outlines
/// are closed polygons of local (x, z) points.
/// </summary>
public class OcafDocument
{
    [JsonIgnore]
    public string Path;
    public string Name;
    public List<OcafShape> Solids = new List<OcafShape>();
    public OcafShape WaterTable;
    public OcafShape BoundarySurface;
    public List<OcafSection> Sections = new List<OcafSection>();
}

public class OcafShape
{
    public int Tag;
    public string Name;
    public int HashCode;
    public Dictionary<string, double> Properties = new Dictionary<string, double>();
}

/// <summary>
/// A property holds one value, or an array of slots (roads), or flattened X, Y, Z triples (water
/// points).
/// </summary>
public class OcafSection
{
    public int Tag;
    public string Name;
    public double[] Origin;
    public double[] Direction;
    public Dictionary<string, List<double>> Properties = new Dictionary<string, List<double>>();
    public List<OcafLayer> Layers = new List<OcafLayer>();
}

public class OcafLayer
{
    public int Tag;
    public string Name;
    public int HashCode;
    public int ShapeTag;
    public List<double[]> Outline = new List<double[]>();
    public Dictionary<string, string> Properties = new Dictionary<string, string>();
}

/// <summary>
/// What the view and its interactive context would show. The camera maps a pixel (x, y) to the
/// view plane point ((x - PanX) / Scale, (PanY - y) / Scale). Shapes maps "owner/shape" keys of
/// the display objects to their displayed flag.
/// </summary>
public class OcafViewerState
{
    public double Scale = 1;
    public double PanX;
    public double PanY;
    public int AnchorX;
    public int AnchorY;
    public V3d_TypeOfOrientation Orientation = V3d_TypeOfOrientation.V3d_XposYnegZpos;
    public double[] Background;
    public bool DynamicHighlight;
    public bool SelectionEnabled;
    public bool AutoActivateSelection;
    public bool UpdatesEnabled;
    public int DisplayMode;
    public int AlignedSection = -1;
    public int LastHashCode;
    public Tuple<double, double, double, V3d_TypeOfOrientation> SavedView;
    public Dictionary<string, bool> Shapes = new Dictionary<string, bool>();
    public HashSet<string> Selected = new HashSet<string>();
}

public static unsafe class Module1
{
    private static T Target<T>(void* handle)
    {
        return (T)GCHandle.FromIntPtr((IntPtr)handle).Target;
    }

    public static void UpdateView(void* view)
    {
    }

    /// <summary>
    /// Zooms by the factor about the pixel, which stays over the same point.
    /// </summary>
    public static void Place(void* view, int x, int y, double zoomFactor)
    {
        OcafViewerState state = Target<OcafViewerState>(view);
        state.Scale *= zoomFactor;
        state.PanX = x - (x - state.PanX) * zoomFactor;
        state.PanY = y - (y - state.PanY) * zoomFactor;
    }

    /// <summary>
    /// Zoom and rotation record the pixel they start or go on from.
    /// </summary>
    public static void StartZoomAtPoint(void* view, int x, int y)
    {
        OcafViewerState state = Target<OcafViewerState>(view);
        state.AnchorX = x;
        state.AnchorY = y;
    }

    /// <summary>
    /// As V3d_View: the drag length over 100, plus 1, is the zoom coefficient, inverted for a drag
    /// to the left or upwards.
    /// </summary>
    public static void ZoomAtPoint(void* view, int x1, int y1, int x2, int y2)
    {
        OcafViewerState state = Target<OcafViewerState>(view);
        double coefficient = Math.Sqrt((double)(x2 - x1) * (x2 - x1) + (double)(y2 - y1) * (y2 - y1)) / 100.0 + 1.0;
        Place(view, state.AnchorX, state.AnchorY, x2 + y2 - x1 - y1 > 0 ? coefficient : 1.0 / coefficient);
    }

    /// <summary>
    /// dy counts upwards, while pixel rows count downwards.
    /// </summary>
    public static void Pan(void* view, int dx, int dy, double zoomFactor, bool start)
    {
        OcafViewerState state = Target<OcafViewerState>(view);
        state.PanX += dx * zoomFactor;
        state.PanY -= dy * zoomFactor;
    }

    public static void Rotation(void* view, int x, int y)
    {
        StartZoomAtPoint(view, x, y);
    }

    public static void StartRotation(void* view, int x, int y, double zRotationThreshold)
    {
        StartZoomAtPoint(view, x, y);
    }

    /// <summary>
    /// Without geometry nothing is ever detected under the pointer, so a pick selects nothing:
    /// Replace empties the selection and XOR leaves it as it is.
    /// </summary>
    public static AIS_StatusOfPick SelectAll(void* context, AIS_SelectionScheme scheme)
    {
        if (scheme == AIS_SelectionScheme.AIS_SelectionScheme_Replace)
        {
            ClearSelected(context);
        }
        return AIS_StatusOfPick.AIS_SOP_NothingSelected;
    }

    public static void ClearSelected(void* context)
    {
        Target<OcafViewerState>(context).Selected.Clear();
    }

    public static void SetDynamicHighlight(void* context, bool value)
    {
        Target<OcafViewerState>(context).DynamicHighlight = value;
    }

    public static void SetProj(void* view, V3d_TypeOfOrientation orientation, bool update)
    {
        Target<OcafViewerState>(view).Orientation = orientation;
    }

    public static void FitAll(void* view, double margin, bool update)
    {
    }

    public static double GetViewScale(void* view)
    {
        return Target<OcafViewerState>(view).Scale;
    }

    public static void SetViewScale(void* view, double scale)
    {
        Target<OcafViewerState>(view).Scale = scale;
    }

    public static void Reset(void* view, bool update)
    {
        OcafViewerState state = Target<OcafViewerState>(view);
        state.Scale = 1;
        state.PanX = 0;
        state.PanY = 0;
        state.Orientation = V3d_TypeOfOrientation.V3d_XposYnegZpos;
    }

    public static void SetBackgroundColor(void* view, Quantity_TypeOfColor type, double red, double green, double blue)
    {
        Target<OcafViewerState>(view).Background = new[] { red, green, blue };
    }

    public static void SetSelectionEnabled(void* context, bool value)
    {
        Target<OcafViewerState>(context).SelectionEnabled = value;
    }

    public static void SetAutoActivateSelection(void* context, bool value)
    {
        Target<OcafViewerState>(context).AutoActivateSelection = value;
    }

    public static void SetUpdatesEnabled(void* context, bool value)
    {
        Target<OcafViewerState>(context).UpdatesEnabled = value;
    }

    public static void SaveDocument(void* app)
    {
        OcafDocument document = Target<OcafDocument>(app);
        File.WriteAllText(document.Path, JsonConvert.SerializeObject(document, Formatting.Indented));
    }

    public static char* GetExtendedStringChars(TCollection_ExtendedString* text)
    {
        return (char*)text->Chars.ToPointer();
    }
}
