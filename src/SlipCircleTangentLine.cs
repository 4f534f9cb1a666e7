namespace Quarovan.WTIStability
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Quarovan.WTIStability.Data.Geo;
    using Quarovan.WTIStability.Data.Standard;

    /// <summary>
    /// The slip circle tangent line.
    /// </summary>
    [Serializable]
    public class SlipCircleTangentLine : GeometryObject, IDisposable
    {
        #region Constants

        /// <summary>
        /// The tangent line offset.
        /// </summary>
        public const double TangentLineOffset = 7.5;

        #endregion

        #region Fields

        /// <summary>
        /// The boundary heights.
        /// </summary>
        private readonly List<TangentLine> boundaryHeights = new List<TangentLine>();

        /// <summary>
        /// Update the points in the list in a certain scenario.
        /// </summary>
        private bool boundaryHeightsDirty = true;

        /// <summary>
        /// The stability model.
        /// </summary>
        private StabilityModel stabilityModel;

        /// <summary>
        /// The tangent line number.
        /// </summary>
        private int tangentLineNumber;

        /// <summary>
        /// The tangent lines boundaries.
        /// </summary>
        private ITangentLinesBoundaries tangentLinesBoundaries;

        /// <summary>
        /// The maximum spacing between boundaries.
        /// </summary>
        private double maxSpacingBetweenBoundaries = 10.0;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SlipCircleTangentLine"/> class.
        /// </summary>
        public SlipCircleTangentLine()
        {
            this.AutomaticAtBoundaries = false;
            this.TangentLineZBottom = 0.0;
            this.TangentLineZTop = 0.0;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the boundary heights.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<TangentLine> BoundaryHeights
        {
            get
            {
                // The heights are built lazily on first read only; later changes to the settings
                // do not rebuild them unless UpdateBoundaries is called directly.
                if (this.boundaryHeightsDirty)
                {
                    this.boundaryHeightsDirty = false;
                    this.UpdateBoundaries();
                }

                return this.boundaryHeights;
            }
        }

        /// <summary>
        /// Gets or sets the tangent line z top.
        /// </summary>
        [Unit(UnitType.SlipCircleGridWidth)]
        public double TangentLineZTop { get; set; }

        /// <summary>
        /// Gets or sets the tangent line number.
        /// </summary>
        [Unit(UnitType.NoneNoUnitAbbreviation)]
        public int TangentLineNumber
        {
            get
            {
                return this.tangentLineNumber;
            }

            set
            {
                this.tangentLineNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the tangent line z bottom.
        /// </summary>
        [Unit(UnitType.SlipCircleGridWidth)]
        public double TangentLineZBottom { get; set; }

        /// <summary>
        /// Gets the tangent line x left.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double TangentLineXLeft
        {
            get
            {
                if (this.tangentLinesBoundaries == null)
                {
                    return 0.0;
                }

                return this.tangentLinesBoundaries.XLeft;
            }
        }

        /// <summary>
        /// Gets the tangent line x right.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double TangentLineXRight
        {
            get
            {
                if (this.tangentLinesBoundaries == null)
                {
                    return 0.0;
                }

                return this.tangentLinesBoundaries.XRight;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether automatic at boundaries.
        /// </summary>
        public bool AutomaticAtBoundaries { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is automatic grid.
        /// </summary>
        public bool IsAutomaticGrid { get; set; }

        /// <summary>
        /// Gets or sets the tangent lines boundaries.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ITangentLinesBoundaries TangentLinesBoundaries
        {
            get
            {
                return this.tangentLinesBoundaries;
            }

            set
            {
                this.tangentLinesBoundaries = value;
            }
        }

        /// <summary>
        /// Gets or sets the stability model.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public StabilityModel StabilityModel
        {
            get
            {
                return this.stabilityModel;
            }

            set
            {
                this.stabilityModel = value;
            }
        }

        /// <summary>
        /// Maximum height distance between tangent line grid boundaries
        /// Only applicable for automatic tangent line boundary heights
        /// </summary>
        [Unit(UnitType.SlipCircleGridWidth)]
        public double MaxSpacingBetweenBoundaries
        {
            get
            {
                return this.maxSpacingBetweenBoundaries;
            }

            set
            {
                this.maxSpacingBetweenBoundaries = value;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The is automatic at boundaries.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsAutomaticAtBoundaries()
        {
            return this.IsAutomaticBoundariesApplicable() && this.AutomaticAtBoundaries;
        }

        /// <summary>
        /// The update boundaries.
        /// </summary>
        public void UpdateBoundaries()
        {
            // Always rebuilt from empty, so repeated calls do not accumulate heights.
            this.boundaryHeights.Clear();

            if (this.stabilityModel == null)
            {
                this.boundaryHeights.Clear();
                return;
            }

            // Automatic heights from soil layers are used only when requested and the model option
            // uses the uplift-Van grids; in every other case the user limits are divided
            // evenly.
            if (this.AutomaticAtBoundaries && this.IsAutomaticBoundariesApplicable())
            {
                double xToUse;

                // Determine automatic at boundaries by looking at location of interior points (used for height min top, max bottom)
                // When there is no interior present, middle of grid is used
                var dikeToeAtPolder = this.stabilityModel.SurfaceLine2.CharacteristicPoints.GetGeometryPoint(
                    CharacteristicPointType.DikeToeAtPolder);
                // The vertical position used to read the layers lies midway between two
                // surface-line points when an inside shoulder exists, else midway between two
                // other points, and finally midway along the tangent-line x range.
                if (IsInsideShoulderPresent())
                {
                    var shoulderBaseInside = this.stabilityModel.SurfaceLine2.CharacteristicPoints.GetGeometryPoint(
                        CharacteristicPointType.ShoulderBaseInside);
                    var shoulderTopInside = this.stabilityModel.SurfaceLine2.CharacteristicPoints.GetGeometryPoint(
                        CharacteristicPointType.ShoulderTopInside);
                    xToUse = 0.5 * (shoulderTopInside.X + shoulderBaseInside.X);
                }
                else
                {
                    var dikeTopAtPolder = this.stabilityModel.SurfaceLine2.CharacteristicPoints.GetGeometryPoint(
                        CharacteristicPointType.DikeTopAtPolder);
                    if (dikeTopAtPolder != null && dikeToeAtPolder != null)
                    {
                        xToUse = 0.5 * (dikeTopAtPolder.X + dikeToeAtPolder.X);
                    }
                    else
                    {
                        xToUse = 0.5 * (this.TangentLineXLeft + this.TangentLineXRight);
                    }
                }

                var layerDetector = new LayerDetector(this.stabilityModel.SoilProfile.Surfaces);
                layerDetector.DetermineMaterials(xToUse);
                if (!IsAutomaticGrid)
                {
                    if (layerDetector.LayerList.Count > 0)
                    {
                        // The start of the first layer plus the end of each layer gives one height
                        // per layer boundary.
                        this.boundaryHeights.Add(new TangentLine(layerDetector.LayerList[0].StartPoint.Z));
                        for (var isp = 0; isp < layerDetector.LayerList.Count; isp++)
                        {
                            this.boundaryHeights.Add(new TangentLine(layerDetector.LayerList[isp].EndPoint.Z));
                        }
                    }
                }
                else
                {
                    var soilProfile1D = this.stabilityModel.SoilProfile.GetSoilProfile1D(xToUse);

                    double bottomAquiferTopLevel;
                    // With a single layer, or none, there is no aquifer boundary to use, so the lower
                    // limit is 10 below the DikeToeAtPolder point, but not below the bottom of the geometry.
                    if (soilProfile1D.Layers.Count <= 1)
                    {
                        if (dikeToeAtPolder != null)
                        {
                            bottomAquiferTopLevel = Math.Max(
                                dikeToeAtPolder.Z - 10, this.stabilityModel.SoilProfile.Geometry.Bottom);
                        }
                        else
                        {
                            bottomAquiferTopLevel = this.stabilityModel.SoilProfile.Geometry.Bottom;
                        }
                    }
                    else if (soilProfile1D.BottomAquiferLayer == null
                             || Math.Abs(soilProfile1D.BottomAquiferLayer.TopLevel - soilProfile1D.TopLevel) < Constants.CAlmostZero)
                    {
                        // When there is no bottom aquifer, or it starts at the profile top, the
                        // top of the lowest layer is used instead.
                        bottomAquiferTopLevel = soilProfile1D.Layers[soilProfile1D.Layers.Count - 1].TopLevel;
                    }
                    else
                    {
                        bottomAquiferTopLevel = soilProfile1D.BottomAquiferLayer.TopLevel;
                    }

                    if (layerDetector.LayerList.Count > 0)
                    {
                        this.boundaryHeights.Add(new TangentLine(layerDetector.LayerList[0].StartPoint.Z));
                        for (var i = 0; i < layerDetector.LayerList.Count; i++)
                        {
                            // Only keep layer boundaries that lie at or above the top of the bottom aquifer
                            if (layerDetector.LayerList[i].EndPoint.Z + 0.001 > bottomAquiferTopLevel)
                            {
                                this.boundaryHeights.Add(new TangentLine(layerDetector.LayerList[i].EndPoint.Z));
                            }
                        }
                    }

                    // Sorted descending, so index 0 is the highest height.
                    this.boundaryHeights.Sort();

                    if (this.boundaryHeights.Count > 1)
                    {
                        // If the top two heights are more than 1 apart, the top line is lowered by
                        // 1; otherwise the top one is dropped as too close to the next.
                        if (Math.Abs(this.boundaryHeights[0].Height - this.boundaryHeights[1].Height) > 1)
                        {
                            this.boundaryHeights[0].Height = this.boundaryHeights[0].Height - 1;
                        }
                        else
                        {
                            this.boundaryHeights.Remove(this.boundaryHeights[0]);
                        }
                    }

                    // loop over positions in boundary heights. If the positions between them exceeds a given step wide 
                    // add tangent lines at the in between location. 
                    var tangentLinesInBetweenUpperAndLowerLimit = new List<TangentLine>();
                    // The spacing is clamped to at least 0.01 so a zero or negative setting cannot
                    // give a division by zero or an endless split.
                    var boundaryHeightThreshold = Math.Max(0.01, this.MaxSpacingBetweenBoundaries);
                    for (int i = 0; i < this.boundaryHeights.Count - 1; i++)
                    {
                        // determine boundary groupsi.e. [1a,1b] [2a,2b]
                        if (Math.Abs(this.boundaryHeights[i].Height - this.boundaryHeights[i + 1].Height)
                            > boundaryHeightThreshold)
                        {
                            // determined number of intermediate tangent lines to add                            
                            double top = this.boundaryHeights[i].Height;
                            double bottom = this.boundaryHeights[i + 1].Height;
                            // Number of parts is the whole spacing count plus one, at least 2.
                            // Example: top 10, bottom 0, spacing 3 gives truncate(3.33)+1 = 4
                            // parts, so lines at 2.5, 5 and 7.5.
                            double intermediateTangentLinesCount = Math.Max(
                                Math.Truncate((top - bottom) / boundaryHeightThreshold) + 1,
                                2); // shaves off decimals, ceil = all decimals

                            // When the gap is an exact multiple of the spacing the extra part is
                            // removed. Example: gap 9, spacing 3 first gives 4 parts; 3 times 3 is
                            // 9, so 3 parts remain and the lines lie at 3 and 6.
                            if (Math.Abs((intermediateTangentLinesCount - 1) * boundaryHeightThreshold - (top - bottom))
                                < Constants.CAlmostZero)
                            {
                                intermediateTangentLinesCount = Math.Max(intermediateTangentLinesCount - 1, 2);
                            }

                            // j runs from 1 to parts - 1, so only interior lines are added and the
                            // two boundaries are not repeated.
                            for (int j = 1; j < intermediateTangentLinesCount; j++)
                            {
                                double spaceDivision = Math.Abs(bottom - top) / (intermediateTangentLinesCount);
                                tangentLinesInBetweenUpperAndLowerLimit.Add(
                                    new TangentLine(bottom + j * (spaceDivision)));
                            }
                        }
                    }

                    // Extra lines 0.5 and 1 below the lowest height are added only while they stay
                    // above the geometry bottom, and only when there is a lowest height at all.
                    if (this.boundaryHeights.Count > 0 && this.boundaryHeights[this.boundaryHeights.Count - 1].Height - 0.5
                        > this.stabilityModel.SoilProfile.Geometry.Bottom)
                    {
                        tangentLinesInBetweenUpperAndLowerLimit.Add(
                            new TangentLine(this.boundaryHeights[this.boundaryHeights.Count - 1].Height - 0.5));
                    }

                    if (this.boundaryHeights.Count > 0 && this.boundaryHeights[this.boundaryHeights.Count - 1].Height - 1
                        > this.stabilityModel.SoilProfile.Geometry.Bottom)
                    {
                        tangentLinesInBetweenUpperAndLowerLimit.Add(
                            new TangentLine(this.boundaryHeights[this.boundaryHeights.Count - 1].Height - 1));
                    }

                    // Added lines are appended unsorted; the final sort puts everything back in
                    // descending order.
                    this.boundaryHeights.AddRange(tangentLinesInBetweenUpperAndLowerLimit);
                }
            }
            else
            {
                // Zero or one requested line gives a single line at the top limit.
                if (this.tangentLineNumber <= 1)
                {
                    this.boundaryHeights.Add(new TangentLine(this.TangentLineZTop));
                }
                else
                {
                    // Even spacing from top to bottom inclusive. Example: top 0, bottom -6, 4
                    // lines gives d = 2 and heights 0, -2, -4, -6.
                    double d = (this.TangentLineZTop - this.TangentLineZBottom) / (this.TangentLineNumber - 1);
                    for (int i = 0; i < this.TangentLineNumber; i++)
                    {
                        this.boundaryHeights.Add(new TangentLine(this.TangentLineZTop - i * d));
                    }
                }
            }

            this.boundaryHeights.Sort();
        }

        /// <summary>
        /// The get geometry bounds.
        /// </summary>
        /// <returns>
        /// The <see cref="GeometryBounds"/>.
        /// </returns>
        public override GeometryBounds GetGeometryBounds()
        {
            double modelBoundTop = this.TangentLineZTop;
            double modelBoundLow = this.TangentLineZBottom;
            // In automatic mode the vertical extent follows the computed heights; thanks to the
            // descending sort, index 0 is the top and the last entry the bottom.
            if (this.IsAutomaticAtBoundaries() && this.BoundaryHeights.Count > 0)
            {
                modelBoundTop = this.BoundaryHeights[0].Height;
                modelBoundLow = this.BoundaryHeights[this.BoundaryHeights.Count - 1].Height;
            }

            // X limits come from the boundaries object and fall back to 0 when it is not set.
            return new GeometryBounds(this.TangentLineXLeft, this.TangentLineXRight, modelBoundLow, modelBoundTop);
        }

        /// <summary>
        /// The contains point.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <param name="tolerance">
        /// The tolerance.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool ContainsPoint(GeometryPoint point, double tolerance)
        {
            return this.GetGeometryBounds().ContainsPoint(point.X, point.Z);
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The is automatic boundaries applicable.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool IsAutomaticBoundariesApplicable()
        {
            // Without a model this is false, so automatic mode never reads the surface line of a
            // missing model.
            return this.stabilityModel != null && (this.stabilityModel.ModelOption == ModelOptions.UpliftVan
                                             || this.stabilityModel.ModelOption == ModelOptions.upliftVanBishop);
        }

        /// <summary>
        /// The is inside shoulder present.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool IsInsideShoulderPresent()
        {
            bool result = false;

            var isShoulderTopInsideDefined = this.stabilityModel.SurfaceLine2.IsDefined(CharacteristicPointType.ShoulderTopInside);
            var shoulderTopInside = isShoulderTopInsideDefined ? this.stabilityModel.SurfaceLine2.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.ShoulderTopInside)
                              : null;

            var isShoulderBaseInsideDefined = this.stabilityModel.SurfaceLine2.IsDefined(CharacteristicPointType.ShoulderBaseInside);
            var shoulderBaseInside = isShoulderBaseInsideDefined ? this.stabilityModel.SurfaceLine2.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.ShoulderBaseInside): null;

            if (shoulderTopInside != null && shoulderBaseInside != null)
            {
                // A shoulder counts as present only when both points are defined and the
                // ShoulderBaseInside point lies left of the ShoulderTopInside point.
                result = shoulderBaseInside.X < shoulderTopInside.X;
            }

            return result;
        }

        #endregion
    }
}
