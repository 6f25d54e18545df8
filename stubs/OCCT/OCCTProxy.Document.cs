// Stand-in for the native half of OCCTProxy (C++/CLI over OpenCASCADE), which cannot be had here.
// It keeps the OCAF document in memory as an OcafDocument (saved and opened as the .cbf project
// file, JSON) and renders nothing: display, hide and highlight calls only record flags in the
// viewer state, and point queries are computed from their arguments and the stored sections.
// Reals go back to the callers as pairs of a whole part and thousandths with the same sign.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

public partial class OCCTProxy
{
    private readonly OcafDocument myDoc;
    private readonly OcafViewerState myState;

    /// <summary>
    /// Without a path the document is new, empty and named name; otherwise it is read from the
    /// project file and keeps the name saved there.
    /// </summary>
    public unsafe OCCTProxy(string name, string ocafPath)
    {
        myDoc = string.IsNullOrEmpty(ocafPath) ? new OcafDocument { Name = name } : JsonConvert.DeserializeObject<OcafDocument>(File.ReadAllText(ocafPath));
        myDoc.Path = ocafPath;
        myState = new OcafViewerState();
        myViewer = new OcctViewer();
        myView = new ViewHandle(myState);
        myAISContext = new AisContext(myState);
        myGraphicDriver = new GraphicDriverHandle();
        myapp = new AppHandle(myDoc);
        myCubeInteractive = new AisViewCube();
        myViewCube = new ViewCubeObject();
        myViewCubeTextStyle = new ViewCubeTextStyle();
        myHighlightStyle = new HighlightStyleHandle();
        SlicePlaneBorder_AIS = new AisShapeHandle();
        SlicePlaneFace_AIS = new AisShapeHandle();
        SlopeRegionFace_AIS = new AisShapeHandle();
        SetExtendedString(ref projectName, myDoc.Name);
        SetExtendedString(ref myOCAFPath, ocafPath);
    }

    /// <summary>
    /// The next SaveOCAFDoc writes there.
    /// </summary>
    public unsafe void SetOCAFPath(string path)
    {
        myDoc.Path = path;
        SetExtendedString(ref myOCAFPath, path);
    }

    public unsafe void SetName(string name)
    {
        myDoc.Name = name;
        SetExtendedString(ref projectName, name);
    }

    public void SetShapeName(IntPtr tag, string name)
    {
        Solid((int)tag).Name = name;
    }

    public void SetSliceItemName(IntPtr tag, string name)
    {
        Section((int)tag).Name = name;
    }

    public void SetSlicePartName(IntPtr sectionTag, IntPtr layerTag, string name)
    {
        Layer((int)layerTag, (int)sectionTag).Name = name;
    }

    #region Loading

    public void LoadWireframesFromOCAF(List<string> names, List<IntPtr> tags, List<IntPtr> hashCodes)
    {
        foreach (OcafShape solid in myDoc.Solids)
        {
            names.Add(solid.Name);
            tags.Add((IntPtr)solid.Tag);
            hashCodes.Add((IntPtr)solid.HashCode);
        }
    }

    public void LoadWaterTableFromOCAF(List<string> names, List<IntPtr> tags)
    {
        if (myDoc.WaterTable != null)
        {
            names.Add(myDoc.WaterTable.Name);
            tags.Add((IntPtr)myDoc.WaterTable.Tag);
        }
    }

    public void LoadBoundarySurfaceFromOCAF(List<string> names, List<IntPtr> tags)
    {
        if (myDoc.BoundarySurface != null)
        {
            names.Add(myDoc.BoundarySurface.Name);
            tags.Add((IntPtr)myDoc.BoundarySurface.Tag);
        }
    }

    /// <summary>
    /// One entry per property of the solid; values in the invariant culture, ids the solid's tag.
    /// </summary>
    public void LoadRockPropertiesFromOCAF(List<string> names, List<string> values, List<IntPtr> ids, IntPtr tag)
    {
        foreach (KeyValuePair<string, double> property in Solid((int)tag).Properties)
        {
            names.Add(property.Key);
            values.Add(property.Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            ids.Add(tag);
        }
    }

    public void LoadSlicesFromOCAF(List<string> names, List<IntPtr> tags)
    {
        foreach (OcafSection section in myDoc.Sections)
        {
            names.Add(section.Name);
            tags.Add((IntPtr)section.Tag);
        }
    }

    /// <summary>
    /// Each value list is [name, type, value 0, value 1, ...] in the current culture, where type is
    /// 1 for positions (RoadVertical, WaterPoints as X, Y, Z triples) and 0 otherwise. A road
    /// property holds one slot per road index, slot 0 unused.
    /// </summary>
    public void LoadSlicePropertiesFromOCAF(IntPtr tag, List<string> names, List<List<string>> values)
    {
        foreach (KeyValuePair<string, List<double>> property in Section((int)tag).Properties)
        {
            names.Add(property.Key);
            var list = new List<string> { property.Key, property.Key == "RoadVertical" || property.Key == "WaterPoints" ? "1" : "0" };
            list.AddRange(property.Value.Select(value => value.ToString()));
            values.Add(list);
        }
    }

    /// <summary>
    /// shapeTags holds the tag of the solid each layer cuts.
    /// </summary>
    public void LoadSlicePartsFromOCAF(IntPtr tag, List<string> names, List<IntPtr> tags, List<IntPtr> hashCodes, List<IntPtr> shapeTags)
    {
        foreach (OcafLayer layer in Section((int)tag).Layers)
        {
            names.Add(layer.Name);
            tags.Add((IntPtr)layer.Tag);
            hashCodes.Add((IntPtr)layer.HashCode);
            shapeTags.Add((IntPtr)layer.ShapeTag);
        }
    }

    /// <summary>
    /// Numbers in the invariant culture; benchDef and strengthModel as their enum names.
    /// </summary>
    public void LoadSlicePartPropertiesFromOCAF(IntPtr layerTag, IntPtr sectionTag, List<string> names, List<string> values)
    {
        foreach (KeyValuePair<string, string> property in Layer((int)layerTag, (int)sectionTag).Properties)
        {
            names.Add(property.Key);
            values.Add(property.Value);
        }
    }

    #endregion

    #region Properties

    public void setShapeOCAFProperties(IntPtr tag, string name, double value)
    {
        Solid((int)tag).Properties[name] = value;
    }

    public void setSectionOCAFProperties(IntPtr tag, string name, double value)
    {
        Section((int)tag).Properties[name] = new List<double> { value };
    }

    public void setSectionOCAFProperties(IntPtr tag, string name, bool value)
    {
        setSectionOCAFProperties(tag, name, value ? 1.0 : 0.0);
    }

    /// <summary>
    /// Sets one slot of an array property, growing the array with zeros as needed.
    /// </summary>
    public void setSectionOCAFProperties(IntPtr tag, string name, double index, double value)
    {
        OcafSection section = Section((int)tag);
        if (!section.Properties.ContainsKey(name))
        {
            section.Properties[name] = new List<double>();
        }
        List<double> slots = section.Properties[name];
        while (slots.Count <= (int)index)
        {
            slots.Add(0);
        }
        slots[(int)index] = value;
    }

    public void setSectionPartOCAFProperties(IntPtr layerTag, IntPtr sectionTag, string name, double value)
    {
        setSectionPartOCAFProperties(layerTag, sectionTag, name, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
    }

    public void setSectionPartOCAFProperties(IntPtr layerTag, IntPtr sectionTag, string name, string value)
    {
        Layer((int)layerTag, (int)sectionTag).Properties[name] = value;
    }

    /// <summary>
    /// Stores the position under name and answers the crest at that local X on the section's
    /// ground: crest = local X, local Z, global X, global Y, global Z; ret = the bench compatible
    /// slope height.
    /// </summary>
    public void setSectionOCAFCrestProperty(IntPtr tag, string name, double position, List<IntPtr> crest, double slopeHeight, IntPtr side, IntPtr benchDef, List<IntPtr> ret, int display)
    {
        setSectionOCAFProperties(tag, name, position);
        OcafSection section = Section((int)tag);
        double z = TopZ(section, position);
        double[] global = ToGlobal(section, position, z);
        AddReals(crest, position, z, global[0], global[1], global[2]);
        AddReals(ret, Benches(section, position, slopeHeight, (int)side, (int)benchDef).Sum(bench => bench[1]));
        if (display == 1)
        {
            drawCrest(global[0], global[1], global[2]);
        }
    }

    /// <summary>
    /// status is 1 with the stored crest position and its global point, 0 when none is stored.
    /// </summary>
    public void LoadCrestFromOCAF(IntPtr tag, List<IntPtr> localCoords, List<IntPtr> globalCoords, List<IntPtr> status)
    {
        OcafSection section = Section((int)tag);
        if (!section.Properties.ContainsKey("CrestPosition"))
        {
            status.Add((IntPtr)0);
            return;
        }
        double position = section.Properties["CrestPosition"][0];
        AddReals(localCoords, position);
        AddReals(globalCoords, ToGlobal(section, position, TopZ(section, position)));
        status.Add((IntPtr)1);
    }

    /// <summary>
    /// The crest starts halfway along the section: horizontal gets the whole ends of the section,
    /// finalSlopeHeight the bench compatible slope height from there.
    /// </summary>
    public void GetInitialHorizontalCrestPos(int tag, List<IntPtr> horizontal, double slopeHeight, int side, int benchDef, List<IntPtr> finalSlopeHeight)
    {
        OcafSection section = Section(tag);
        double[] xs = section.Layers.SelectMany(layer => layer.Outline).Select(point => point[0]).DefaultIfEmpty(0).ToArray();
        horizontal.Add((IntPtr)(long)xs.Min());
        horizontal.Add((IntPtr)(long)xs.Max());
        AddReals(finalSlopeHeight, Benches(section, ((long)xs.Min() + (long)xs.Max()) / 2.0, slopeHeight, side, benchDef).Sum(bench => bench[1]));
    }

    /// <summary>
    /// Builds the benches from the crest down the slope height and answers, per bench, the layer
    /// tag, height, global Z of its toe and global X of the start and end of its berm; ret gets
    /// the bench compatible slope height.
    /// </summary>
    public void UpdateBenches(IntPtr tag, double crestPosition, double slopeHeight, int side, int benchDef, List<IntPtr> ret, List<IntPtr> materialOrder, List<IntPtr> heights, List<IntPtr> zs, List<IntPtr> startXs, List<IntPtr> endXs, int display)
    {
        OcafSection section = Section((int)tag);
        List<double[]> benches = Benches(section, crestPosition, slopeHeight, side, benchDef);
        AddReals(ret, benches.Sum(bench => bench[1]));
        foreach (double[] bench in benches)
        {
            materialOrder.Add((IntPtr)(long)bench[0]);
            AddReals(heights, bench[1]);
            AddReals(zs, bench[2]);
            AddReals(startXs, ToGlobal(section, bench[3], 0)[0]);
            AddReals(endXs, ToGlobal(section, bench[4], 0)[0]);
        }
        myState.Shapes[(int)tag + "/Bench_lines"] = display == 1;
        myState.Shapes[(int)tag + "/Slope_region"] = display == 1;
        myState.Shapes["Intersection_points"] = display == 1;
    }

    public void SaveTrimmedSlice(double tag)
    {
        setSectionOCAFProperties((IntPtr)tag, "Trimmed", 1.0);
    }

    #endregion

    #region Point queries

    public void DistanceBetweenTwoPoints(double x1, double y1, double z1, double x2, double y2, double z2, List<double> distance)
    {
        distance.Add(Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1)));
    }

    /// <summary>
    /// Local X along the section, distance off its plane, Z.
    /// </summary>
    public void AlignGlobalPointToXZ(double x, double y, double z, List<IntPtr> aligned, int tag)
    {
        AddReals(aligned, ToLocal(Section(tag), x, y, z));
    }

    /// <summary>
    /// As AlignGlobalPointToXZ, with local X mirrored for side 1.
    /// </summary>
    public void AlignToXZAndMirrorPoint(int tag, double x, double y, double z, List<double> xs, List<double> ys, List<double> zs, int side)
    {
        double[] local = ToLocal(Section(tag), x, y, z);
        xs.Add(side == 1 ? -local[0] : local[0]);
        ys.Add(local[1]);
        zs.Add(local[2]);
    }

    /// <summary>
    /// One two-point segment per edge of the layer's outline.
    /// </summary>
    public void AlignToXZAndMirrorLayer(IntPtr layerTag, IntPtr sectionTag, List<List<double>> xs, List<List<double>> ys, List<List<double>> zs, int side)
    {
        foreach (double[][] edge in Edges(Layer((int)layerTag, (int)sectionTag)))
        {
            xs.Add(edge.Select(point => side == 1 ? -point[0] : point[0]).ToList());
            ys.Add(new List<double> { 0, 0 });
            zs.Add(edge.Select(point => point[1]).ToList());
        }
    }

    /// <summary>
    /// One segment: the section's ground, the top of its layers, at every outline vertex.
    /// </summary>
    public void GetTopoLayer(int tag, List<List<double>> xs, List<List<double>> ys, List<List<double>> zs, int side)
    {
        OcafSection section = Section(tag);
        List<double> vertices = section.Layers.SelectMany(layer => layer.Outline).Select(point => point[0]).Distinct().OrderBy(x => x).ToList();
        if (vertices.Count > 0)
        {
            xs.Add(vertices.Select(x => side == 1 ? -x : x).ToList());
            ys.Add(vertices.Select(x => 0.0).ToList());
            zs.Add(vertices.Select(x => TopZ(section, x)).ToList());
        }
    }

    /// <summary>
    /// The point of the section's plane with global X x and Z z; hashCode gets a new point code.
    /// The section must not run along the global Y axis.
    /// </summary>
    public void GetWaterPointXYZFromXZ(double x, double z, List<IntPtr> xyz, List<IntPtr> hashCode, int tag)
    {
        OcafSection section = Section(tag);
        AddReals(xyz, ToGlobal(section, (x - section.Origin[0]) / section.Direction[0], z));
        hashCode.Add((IntPtr)(++myState.LastHashCode));
    }

    /// <summary>
    /// The point under the pixel on the section shown aligned to XZ (local coordinates), or else
    /// on a section seen from the front (global); found is 1 when it lies inside a layer.
    /// </summary>
    public void GetPointerXYZ(int x, int y, List<IntPtr> xyz, List<IntPtr> found)
    {
        PointUnderPixel(x, y, myState.AlignedSection != -1, xyz, found);
    }

    public void GetPickedPointXYZ(int x, int y, List<IntPtr> xyz, List<IntPtr> found)
    {
        PointUnderPixel(x, y, false, xyz, found);
    }

    #endregion

    #region Display and selection flags

    public void SetDisplayMode(int mode)
    {
        myState.DisplayMode = mode;
    }

    public void Check_3D_Model(IntPtr tag)
    {
        myState.Shapes["Solid " + tag] = true;
    }

    public void Uncheck_3D_Model(IntPtr tag)
    {
        myState.Shapes["Solid " + tag] = false;
    }

    public void Check_Watertable()
    {
        myState.Shapes["Water_table"] = true;
    }

    public void Uncheck_Watertable()
    {
        myState.Shapes["Water_table"] = false;
    }

    public void Check_BoundarySurface()
    {
        myState.Shapes["Boundary_surface"] = true;
    }

    public void Uncheck_BoundarySurface()
    {
        myState.Shapes["Boundary_surface"] = false;
    }

    public void Check_Slice_Layer(IntPtr layerTag, IntPtr sectionTag)
    {
        myState.Shapes[sectionTag + "/Layer " + layerTag] = true;
    }

    public void Uncheck_Slice_Layer(IntPtr layerTag, IntPtr sectionTag)
    {
        myState.Shapes[sectionTag + "/Layer " + layerTag] = false;
    }

    public void DisplayBenchLines(int tag)
    {
        ShowShapes(key => key == tag + "/Bench_lines", true);
    }

    public void HideBenchLines(int tag)
    {
        ShowShapes(key => key == tag + "/Bench_lines", false);
    }

    public void ForgetBenchLines(int tag)
    {
        myState.Shapes.Remove(tag + "/Bench_lines");
    }

    public void DisplaySlopeRegion(int tag)
    {
        ShowShapes(key => key == tag + "/Slope_region", true);
    }

    public void ForgetSlopeRegion(int tag)
    {
        myState.Shapes.Remove(tag + "/Slope_region");
    }

    public void HideSliceItemShape(IntPtr tag, string name)
    {
        ShowShapes(key => key == tag + "/" + name, false);
    }

    public void ShowSliceItemWaterLine(IntPtr tag, string name)
    {
        ShowShapes(key => key == tag + "/" + name, true);
    }

    public void DisplaySliceAlignedToXZ(double tag)
    {
        myState.AlignedSection = (int)tag;
    }

    public void HideSliceBackground()
    {
        myState.AlignedSection = -1;
    }

    public void TrimPit(double tag)
    {
        myState.Shapes[(int)tag + "/Trimmed_pit"] = true;
    }

    public void SaveViewPosition()
    {
        myState.SavedView = Tuple.Create(myState.Scale, myState.PanX, myState.PanY, myState.Orientation);
    }

    public void HideAIS_DisplayedObjects()
    {
        ShowShapes(key => true, false);
    }

    public void EraseCrestPoints()
    {
        myState.Shapes.Remove("Crest_point");
    }

    public void EraseIntersectionPoints()
    {
        myState.Shapes.Remove("Intersection_points");
    }

    /// <summary>
    /// hashCode gets the new point's code, which HideWaterPoint takes.
    /// </summary>
    public void DrawConfirmedWaterPoint(double x, double y, double z, IntPtr tag, List<IntPtr> hashCode)
    {
        myState.Shapes[tag + "/Water_point " + (++myState.LastHashCode)] = true;
        hashCode.Add((IntPtr)myState.LastHashCode);
    }

    public void DrawUnconfirmedWaterPoint(double x, double y, double z, IntPtr tag)
    {
        myState.Shapes["Unconfirmed_water_point"] = true;
    }

    public void DrawUnconfirmedWaterBoundaryPoint(double x, double y, double z, IntPtr tag)
    {
        myState.Shapes["Unconfirmed_water_boundary_point"] = true;
    }

    public void HideUnconfirmedWaterPoint()
    {
        myState.Shapes.Remove("Unconfirmed_water_point");
    }

    public void HideUnconfirmedWaterBoundaryPoint()
    {
        myState.Shapes.Remove("Unconfirmed_water_boundary_point");
    }

    /// <summary>
    /// The line's points are stored in the section as WaterPoints.
    /// </summary>
    public void DrawWaterLine(List<double> xs, List<double> ys, List<double> zs, List<IntPtr> indexes, List<IntPtr> hashCodes, IntPtr tag)
    {
        Section((int)tag).Properties["WaterPoints"] = Enumerable.Range(0, xs.Count).SelectMany(i => new[] { xs[i], ys[i], zs[i] }).ToList();
        myState.Shapes[tag + "/Piezometric_line"] = true;
    }

    public void HideWaterPointsAndLine(IntPtr tag)
    {
        ShowShapes(key => key.StartsWith(tag + "/Water_point ") || key == tag + "/Piezometric_line", false);
    }

    public void ForgetWaterPoints(int tag)
    {
        Section(tag).Properties.Remove("WaterPoints");
    }

    public bool IsThisShapeSelected(IntPtr tag)
    {
        return myState.Selected.Contains("Solid " + tag);
    }

    public void SelectedShapeHashCode(IntPtr tag, List<IntPtr> hashCode)
    {
        if (IsThisShapeSelected(tag))
        {
            hashCode.Add((IntPtr)Solid((int)tag).HashCode);
        }
    }

    public void SelectWaterTable(bool select)
    {
        Select("Water_table", select);
    }

    public void SelectBoundarySurface(bool select)
    {
        Select("Boundary_surface", select);
    }

    private void Select(string key, bool select)
    {
        if (select)
        {
            myState.Selected.Add(key);
        }
        else
        {
            myState.Selected.Remove(key);
        }
    }

    private void HideAxis()
    {
        foreach (string key in myState.Shapes.Keys.Where(key => key.EndsWith("/Slice_axis")).ToList())
        {
            myState.Shapes.Remove(key);
        }
    }

    private void RecomputeSliceAxis(int tag)
    {
        myState.Shapes[tag + "/Slice_axis"] = true;
    }

    private void drawCrest(double x, double y, double z)
    {
        myState.Shapes["Crest_point"] = true;
    }

    /// <summary>
    /// A hashCode of -1 hides the index-th water point drawn for the section.
    /// </summary>
    private void HideWaterPointMain(int index, IntPtr tag, int hashCode)
    {
        string key = hashCode != -1 ? tag + "/Water_point " + hashCode : myState.Shapes.Keys.Where(k => k.StartsWith(tag + "/Water_point ")).ElementAtOrDefault(index);
        ShowShapes(k => k == key, false);
    }

    /// <summary>
    /// Only shapes that exist change.
    /// </summary>
    private void ShowShapes(Func<string, bool> match, bool displayed)
    {
        foreach (string key in myState.Shapes.Keys.Where(match).ToList())
        {
            myState.Shapes[key] = displayed;
        }
    }

    #endregion

    #region Helpers

    private OcafShape Solid(int tag)
    {
        return myDoc.Solids.First(solid => solid.Tag == tag);
    }

    private OcafSection Section(int tag)
    {
        return myDoc.Sections.First(section => section.Tag == tag);
    }

    private OcafLayer Layer(int layerTag, int sectionTag)
    {
        return Section(sectionTag).Layers.First(layer => layer.Tag == layerTag);
    }

    private static unsafe void SetExtendedString(ref TCollection_ExtendedString* text, string value)
    {
        if (text == null)
        {
            text = (TCollection_ExtendedString*)Marshal.AllocHGlobal(sizeof(TCollection_ExtendedString));
        }
        else
        {
            Marshal.FreeHGlobal(text->Chars);
        }
        text->Chars = Marshal.StringToHGlobalUni(value ?? "");
    }

    /// <summary>
    /// Each value as its whole part and its thousandths, both with the value's sign.
    /// </summary>
    private static void AddReals(List<IntPtr> list, params double[] values)
    {
        foreach (double value in values)
        {
            long whole = (long)value;
            list.Add((IntPtr)whole);
            list.Add((IntPtr)(long)Math.Round((value - whole) * 1000));
        }
    }

    private static double[] ToGlobal(OcafSection section, double x, double z)
    {
        return new[] { section.Origin[0] + x * section.Direction[0], section.Origin[1] + x * section.Direction[1], z };
    }

    private static double[] ToLocal(OcafSection section, double x, double y, double z)
    {
        double dx = x - section.Origin[0];
        double dy = y - section.Origin[1];
        return new[] { dx * section.Direction[0] + dy * section.Direction[1], dy * section.Direction[0] - dx * section.Direction[1], z };
    }

    private static IEnumerable<double[][]> Edges(OcafLayer layer)
    {
        return layer.Outline.Select((point, i) => new[] { point, layer.Outline[(i + 1) % layer.Outline.Count] });
    }

    /// <summary>
    /// The highest Z of the layer outlines at local x, 0 where none spans x.
    /// </summary>
    private static double TopZ(OcafSection section, double x)
    {
        return section.Layers.SelectMany(Edges)
            .Where(edge => edge[0][0] != edge[1][0] && (x - edge[0][0]) * (x - edge[1][0]) <= 0)
            .Select(edge => edge[0][1] + (edge[1][1] - edge[0][1]) * (x - edge[0][0]) / (edge[1][0] - edge[0][0]))
            .DefaultIfEmpty(0).Max();
    }

    /// <summary>
    /// The layer whose outline contains the local point (even-odd rule), or null.
    /// </summary>
    private static OcafLayer LayerAt(OcafSection section, double x, double z)
    {
        return section.Layers.FirstOrDefault(layer => Edges(layer).Count(edge => (edge[0][1] > z) != (edge[1][1] > z)
            && x < edge[0][0] + (z - edge[0][1]) * (edge[1][0] - edge[0][0]) / (edge[1][1] - edge[0][1])) % 2 == 1);
    }

    /// <summary>
    /// A layer property greater than 0, or else the fallback.
    /// </summary>
    private static double LayerValue(OcafLayer layer, string name, double fallback)
    {
        double value;
        return layer != null && layer.Properties.ContainsKey(name) && double.TryParse(layer.Properties[name], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) && value > 0 ? value : fallback;
    }

    /// <summary>
    /// Benches down from the crest at local x, toward +x for side 1 and -x otherwise, while they
    /// fit in the slope height. Each bench is [layer tag, height, toe Z, berm start x, berm end x]
    /// (local x), with the height, face angle (default 90°) and berm width (default 0) of the
    /// layer under its top: per bench definition 2 the layer's BenchHeight, 1 the slope height
    /// over the layer's NumberOfBenches, 0 one bench of the slope height.
    /// </summary>
    private static List<double[]> Benches(OcafSection section, double crestPosition, double slopeHeight, int side, int benchDef)
    {
        var benches = new List<double[]>();
        double direction = side == 1 ? 1 : -1;
        double x = crestPosition;
        double z = TopZ(section, crestPosition);
        double toe = z - slopeHeight;
        while (slopeHeight > 0)
        {
            OcafLayer layer = LayerAt(section, x, z - 0.001);
            double height = benchDef == 2 ? LayerValue(layer, "BenchHeight", slopeHeight)
                : benchDef == 1 ? slopeHeight / Math.Round(LayerValue(layer, "NumberOfBenches", 1)) : slopeHeight;
            if (z - height < toe - 1e-6)
            {
                break;
            }
            x += direction * height / Math.Tan(LayerValue(layer, "BenchFaceAngle", 90) * Math.PI / 180);
            z -= height;
            double berm = direction * LayerValue(layer, "MinBermWidth", 0);
            benches.Add(new[] { layer == null ? 0 : layer.Tag, height, z, x, x + berm });
            x += berm;
        }
        return benches;
    }

    /// <summary>
    /// Pixel to view plane point (see OcafViewerState), read as local (x, z) of the aligned section
    /// or as global (X, Z) of a section seen from the front.
    /// </summary>
    private void PointUnderPixel(int x, int y, bool aligned, List<IntPtr> xyz, List<IntPtr> found)
    {
        double u = (x - myState.PanX) / myState.Scale;
        double v = (myState.PanY - y) / myState.Scale;
        foreach (OcafSection section in myDoc.Sections.Where(s => !aligned || s.Tag == myState.AlignedSection))
        {
            double localX = aligned ? u : (u - section.Origin[0]) / section.Direction[0];
            if (LayerAt(section, localX, v) != null)
            {
                AddReals(xyz, aligned ? new[] { localX, 0, v } : ToGlobal(section, localX, v));
                found.Add((IntPtr)1);
                return;
            }
        }
        found.Add((IntPtr)0);
    }

    #endregion
}
