namespace ObleNor
{
    /// <summary>
    /// Aggretate results in form of log-type
    /// </summary>
    /// <returns>The result according to enum display.</returns>
    public enum LogType
    {
        /// <summary>
        /// LogType members use implicit values starting at 0, so reordering them changes each
        /// member's number.
        /// </summary>
        TASK_NAME,
        TASK_COMPLETED,
        TASK_BUSY,
        TASK_FAILED,
        TASK_WARNING,
        TASK_STARTING
    }
    /// <summary>
    /// Switch current action when in 3D environment.
    /// </summary>
    /// <returns>Acknowledgement of current action set.</returns>
    public enum CurrentAction3d
    {
        /// <summary>
        /// Nothing comes first, so default(CurrentAction3d) means no action.
        /// </summary>
        CurAction3d_Nothing,      //Doing nothing
        CurAction3d_DynamicZooming,   //ctrl_LMB => In dynamic zoom
        CurAction3d_WindowZooming,     //SHIFT_LMB => In window/box zoom
        CurAction3d_DynamicPanning,    //spacebar => Panning
        CurAction3d_GlobalPanning,    //Standard Panning from OCCT
        CurAction3d_DynamicRotation  //rotations
    }
    /// <summary>
    /// Control keyboard key to functionality when in 3D environment.
    /// </summary>
    /// <returns>Verification (from given key) that it is not nothing.</returns>
    public enum CurrentPressedKey
    {
        /// <summary>
        /// Nothing comes first, so default(CurrentPressedKey) means no key is pressed.
        /// </summary>
        CurPressedKey_Nothing,   // not pressing any keyboard key
        CurPressedKey_Ctrl,           // pressing [Control] key
        CurPressedKey_Shift,      // pressing [Shift] key
        CurPressedKey_Space       // pressing [Space] key
    }
    /// <summary>
    /// Object type support: Project, Rock, SectionItem, SectionPart, WaterTable, TypeSeporator, BoundarySurface
    /// </summary>
    /// <returns>Object type</returns>
    public enum ObjectType
    {
        /// <summary>
        /// SectionItem casts ObjectType to int for loadCrestData, so SectionItem is 3. Inserting or
        /// reordering members changes the numbers passed there.
        /// </summary>
        None,
        Project,
        Rock,
        SectionItem,
        SectionPart,
        WaterTable,
        TypeSeporator,
        BoundarySurface
    }
    /// <summary>
    /// Switch between colours of different materials.
    /// </summary>
    /// <returns>Range of available material colours.</returns>
    public enum Material
    {
        Brass,
        Bronze,
        Copper,
        Gold,
        Pewter,
        Plaster,
        Plastic,
        Silver
    }
    /// <summary>
    /// Change between wireframe and shading view.
    /// </summary>
    /// <returns>Shape display.</returns>
    public enum DisplayMode
    {
        Wireframe,
        Shading
    };
    /// <summary>
    /// Strength model switch. 
    /// </summary>
    /// <returns>The model switch parameters.</returns>
    public enum StrengthModel
    {
        /// <summary>
        /// None is 0 and is therefore the default for an unset strength model. BenchDef,
        /// BenchPropDef, HoekBrownDef and MohrCoulombDef follow the same rule.
        /// </summary>
        None,
        Hoek_Brown,
        Mohr_Coulomb,
        Anisotropic_Mohr_Coulomb,
        Snowden_Model,
    };
    /// <summary>
    /// Bench Definition switch. 
    /// </summary>
    /// <returns>The model switch parameters.</returns>
    public enum BenchDef
    {
        None,
        BenchNumber,
        BenchHeight,
    };

    /// <summary>
    /// Bench Properties definition. 
    /// </summary>
    /// <returns>The model switch parameters.</returns>
    public enum BenchPropDef
    {
        None,
        MinBermWidth,
        BenchFaceAngle,
        UnitWeight,
    };
    /// <summary>
    /// Hoek Brown material definition. 
    /// </summary>
    /// <returns>The model switch parameters.</returns>
    public enum HoekBrownDef
    {
        None,
        Sigma_ci,
        GeologicalStrengthIndex,
        m_i,
        Sigma3_max,
        DisturbanceFactor
    }
    public enum MohrCoulombDef
    {
        None, 
        Phi,
        Cohesion
    }
    public enum ModelFormat
    {
        /// <summary>
        /// This enum has no None member, so default(ModelFormat) is BREP.
        /// </summary>
        BREP,
        STEP,
        IGES,
        VRML,
        STL,
        IMAGE,
        DXF,
        JSON,
        CSV,
        JSON_TO_CSV,
        JSON_SLICE_POINTS,
        DXF_Section
    }
}
