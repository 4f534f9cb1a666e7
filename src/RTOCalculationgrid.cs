/*
 * Builds search grids and Spencer slip planes for slope-stability calculations from a surface
 * line's characteristic points and a 2D soil profile. The constructor copies profile, surface line
 * and waternet from a StabilityModel into fields and strips NaN points from the surface line.
 * CreateGrid is the main entry: it checks that the required characteristic points exist, then
 * dispatches on search algorithm and model option to the Bishop grid, the Uplift-Van grids or the
 * two Spencer slip planes. The shoulder and ditch checks both test and overwrite the shared fields
 * dikeShoulderLeft, dikeShoulderRight and ditchTop, so those fields only hold meaningful points
 * right after such a check. GetTopPleistoceen supplies the vertical extents, and each generated
 * Spencer plane is finally pushed below the surface line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarovan.WTIStability.Data;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WaternetCreator;

namespace Quarovan.WTIStability
{
    /// <summary>
    /// The <see cref="RTOCalculationgrid"/> class creates calculation grids and slip planes
    /// for Bishop, Uplift-Van and Spencer calculations.
    /// </summary>
    public class RTOCalculationgrid
    {
        /// <summary>
        /// Shared shoulder points, overwritten by IsInsideShoulderPresent (ShoulderBaseInside and
        /// ShoulderTopInside) and by IsOutsideShoulderPresent (ShoulderTopOutside and
        /// ShoulderBaseOutside); null when the matching point is not defined.
        /// </summary>
        private GeometryPoint dikeShoulderLeft;
        private GeometryPoint dikeShoulderRight;
        /// <summary>
        /// Set by IsDitchPresent to the DitchPolderSide point, or null when that point is not
        /// defined.
        /// </summary>
        private GeometryPoint ditchTop;
        /// <summary>
        /// Soil profile read by GetTopPleistoceen, by the layer-count checks and for the geometry
        /// bottom; it is also handed to the uplift calculator.
        /// </summary>
        private SoilProfile2D profile2D;
        private SurfaceLine2 surfaceLine;
        /// <summary>
        /// Waternet handed to the uplift calculator in SearchXcoordinateOfEndOfUpliftAtPolderSide;
        /// CreateGrid refreshes it from the model before generating.
        /// </summary>
        private Waternet waternet;

        /// <summary>
        /// RTOCalculationgrid
        /// </summary>
        public RTOCalculationgrid()
        {
        }

        /// <summary>
        /// RTOCalculationgrid
        /// </summary>
        /// <param name="stabilityModel"></param>
        public RTOCalculationgrid(StabilityModel stabilityModel)
        {
            profile2D = stabilityModel.SoilProfile;
            surfaceLine = stabilityModel.SurfaceLine2;
            waternet = stabilityModel.GeotechnicsData.CurrentWaternet;
            // NaN points are removed before any grid method interpolates along the surface line,
            // so GetZatX and FindXAtSurface never meet them.
            RemoveNaNFromSurfaceLinePoints(surfaceLine);
            // Only the Inwards orientation gives true; any other orientation makes
            // UpdateBishopGrid build the outward grid.
            InwardStability = stabilityModel.GridOrientation == GridOrientation.Inwards;
        }

        /// <summary>
        /// InwardStability
        /// </summary>
        public bool InwardStability { get; set; }

        /// <summary>
        /// Defines the surfaceline.
        /// </summary>
        public SurfaceLine2 SurfaceLine
        {
            get
            {
                return surfaceLine;
            }
            set
            {
                // Unlike the constructor, assigning here does not strip NaN points from the new
                // line.
                surfaceLine = value;
            }
        }

        /// <summary>
        /// Will set the 2D-profile.
        /// </summary>
        /// <param name="profile"></param>
        public void SetSoilProfile2D(SoilProfile2D profile)
        {
            // Replaces the profile used for layer counts, aquifer tops, the geometry bottom and
            // the uplift search; the surface line and waternet are left as they are.
            profile2D = profile;
        }

        /// <summary>
        /// DetermineOutwardBishopGrid
        /// </summary>
        /// <param name="slipCircle"></param>
        private void DetermineOutwardBishopGrid(SlipCircle slipCircle)
        {
            // create a circle grid for the investigationrange of the calculation grid
            GeometryPoint p1 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtRiver);
            // The outward grid lies over the river-side slope, between the river-side toe and the
            // river-side crest.
            GeometryPoint p5 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtRiver);

            slipCircle.SlipCircleGrid.GridXRight = p1.X;
            // The grid bottom starts 1 m above the river-side crest; for a crest at z 5 it is 6.
            slipCircle.SlipCircleGrid.GridZBottom = p1.Z + 1.0;
            // IsOutsideShoulderPresent sets dikeShoulderLeft to ShoulderTopOutside, so a present
            // outer shoulder moves the grid bottom to that shoulder's level.
            if (IsOutsideShoulderPresent())
            {
                slipCircle.SlipCircleGrid.GridZBottom = dikeShoulderLeft.Z;
            }

            slipCircle.SlipCircleGrid.GridXLeft = p5.X;

            double dz;
            double zTangentlineBottom;

            // With fewer than two layers under the crest there is no aquifer boundary to use, so a
            // fixed grid height of 16 m and a tangent bottom 10 m below the toe are taken.
            if (profile2D.GetSoilProfile1D(p1.X).Layers.Count < 2)
            {
                dz = 16.0;
                zTangentlineBottom = p5.Z - 10.0;
            }
            else
            {
                // The grid height is the depth from the crest down to the aquifer top; a crest at
                // 5 and an aquifer top at -12 give dz 17.
                dz = p1.Z - GetTopPleistoceen(p1.X);
                // The lowest tangent line goes to whichever is deeper, the aquifer top or the toe
                // level.
                zTangentlineBottom = Math.Min(GetTopPleistoceen(p1.X), p5.Z);
            }

            // Continuing the example, a bottom of 6 plus dz 17 puts the grid top at 23.
            slipCircle.SlipCircleGrid.GridZTop = slipCircle.SlipCircleGrid.GridZBottom + dz;
            slipCircle.SlipCircleTangentLine.TangentLineZTop = p5.Z + 2.0;
            // The tangent bottom is never taken below the bottom of the soil geometry.
            slipCircle.SlipCircleTangentLine.TangentLineZBottom = Math.Max(zTangentlineBottom, profile2D.Geometry.Bottom);
        }

        /// <summary>
        /// Update the calculation grid.
        /// </summary>
        /// <param name="slipCircle"></param>
        public void UpdateBishopGrid(SlipCircle slipCircle)
        {
            // Validates the argument before the orientation-specific method writes grid bounds
            // into it.
            if (slipCircle == null)
            {
                throw new ArgumentNullException("slipCircle");
            }

            // Without a surface line there are no characteristic points to place the grid on, so a
            // translated error is raised.
            if (SurfaceLine == null)
            {
                throw new InvalidOperationException(TranslateHelper.Translate(this, "GridCanNotBeGenerated"));
            }

            // The orientation methods set the grid and tangent bounds; the interval counts below
            // are derived from those bounds.
            if (InwardStability)
            {
                DetermineInwardBishopGrid(slipCircle);
            }
            else
            {
                DetermineOutwardBishopGrid(slipCircle);
            }

            // The interval count is the rounded width in metres with a minimum of 2, and stays 0
            // when left and right are within 1 mm. A grid from x 10 to 32.4 gets 22 intervals; a
            // width of 1.3 rounds to 1 and is raised to 2.
            slipCircle.SlipCircleGrid.XIntervalNumber = 0;
            if (Math.Abs(slipCircle.SlipCircleGrid.GridXLeft - slipCircle.SlipCircleGrid.GridXRight) > 0.001)
            {
                slipCircle.SlipCircleGrid.XIntervalNumber = (int)Math.Max(Math.Round(Math.Abs(slipCircle.SlipCircleGrid.GridXRight - slipCircle.SlipCircleGrid.GridXLeft)), 2.0);
            }

            // The same rule applies vertically: the rounded height in metres, at least 2, or 0 for
            // a flat grid.
            slipCircle.SlipCircleGrid.ZIntervalNumber = 0;
            if (Math.Abs(slipCircle.SlipCircleGrid.GridZTop - slipCircle.SlipCircleGrid.GridZBottom) > 0.001)
            {
                slipCircle.SlipCircleGrid.ZIntervalNumber = (int)Math.Max(Math.Round(Math.Abs(slipCircle.SlipCircleGrid.GridZTop - slipCircle.SlipCircleGrid.GridZBottom)), 2.0);
            }

            // Tangent lines follow the same rule with a minimum of 3; Math.Round rounds midpoints
            // to even, so a 3.5 m span gives 4 and 2.5 gives 2, then 3.
            slipCircle.SlipCircleTangentLine.TangentLineNumber = 0;
            if (Math.Abs(slipCircle.SlipCircleTangentLine.TangentLineZTop - slipCircle.SlipCircleTangentLine.TangentLineZBottom) > 0.001)
            {
                slipCircle.SlipCircleTangentLine.TangentLineNumber = (int)Math.Max(Math.Round(Math.Abs(slipCircle.SlipCircleTangentLine.TangentLineZTop - slipCircle.SlipCircleTangentLine.TangentLineZBottom)), 3.0);
            }
        }

        /// <summary>
        /// Will create a <see cref="StabilityModel"/>-zone based on the <see cref="SurfaceLine2"/>-characteristic points.
        /// </summary>
        /// <param name="model"></param>
        public void CreateZone(StabilityModel model)
        {
            // Both entry limits start as NaN and stay NaN when the characteristic points they rely
            // on are not defined.
            model.SlipPlaneConstraints.XEntryMin = double.NaN;
            model.SlipPlaneConstraints.XEntryMax = double.NaN;

            // Min
            if (surfaceLine.IsDefined(CharacteristicPointType.DikeToeAtRiver))
            {
                // The minimum entry x is the river-side toe.
                model.SlipPlaneConstraints.XEntryMin = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtRiver).X;
            }

            // Max
            if (surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtPolder) && surfaceLine.IsDefined(CharacteristicPointType.DikeToeAtPolder))
            {
                // The maximum entry x is only set when both the polder-side crest and the
                // polder-side toe are defined.
                GeometryPoint p1 = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtPolder);
                GeometryPoint p2 = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtPolder);
                // Half-height of the polder-side slope; a crest at z 5 and a toe at z 1 give 3.
                double averageBottom = 0.5 * (p1.Z + p2.Z);

                if (surfaceLine.IsDefined(CharacteristicPointType.ShoulderBaseInside))
                {
                    GeometryPoint p3 = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.ShoulderBaseInside);
                    // When the inner shoulder base lies above that half-height, the shoulder base
                    // x is the limit; otherwise the surface is searched from the crest x for where
                    // it reaches the half-height.
                    if (averageBottom < p3.Z)
                    {
                        model.SlipPlaneConstraints.XEntryMax = p3.X;
                    }
                    else
                    {
                        model.SlipPlaneConstraints.XEntryMax = FindXAtSurface(p1.X, averageBottom);
                    }
                }
                else
                {
                    model.SlipPlaneConstraints.XEntryMax = FindXAtSurface(p1.X, averageBottom);
                }
            }
        }

        /// <summary>
        /// Entry point for automatic generation: it does nothing without soil surfaces, when
        /// generation is not automatic for the model option, or when validation returns any error.
        /// </summary>
        public void CreateGrid(StabilityModel model)
        {
            if (!model.SoilProfile.Surfaces.Any())
            {
                return;
            }

            // update grid with given size
            if (IsAutomaticGeneration(model))
            {
                // The waternet is refreshed so that the uplift search in the Uplift-Van grid uses
                // the model's current one.
                waternet = model.GeotechnicsData.CurrentWaternet;
                // update only if the validation result severity is not equal to error
                bool showErrors = Validate(model).Where(v => v.MessageType == ValidationResultType.Error).ToArray().Length == 0;

                if (StabilityModelHasLayers(model))
                {
                    if (showErrors == false)
                    {
                        return;
                    }

                    // The genetic and Levenberg-Marquardt searches only generate Spencer slip
                    // planes here; for Bishop and Uplift-Van they leave the model unchanged.
                    switch (model.SearchAlgorithm)
                    {
                        case SearchAlgorithm.Genetic:
                        case SearchAlgorithm.LevenbergMarquardt:
                        case SearchAlgorithm.GeneticAndLevenbergMarquardt:
                            {
                                if (model.ModelOption == ModelOptions.Spencer)
                                {
                                    UpdateSpencerGa(model);
                                }

                                break;
                            }

                        // A grid search fills the grid that belongs to the chosen model; Spencer
                        // gets the same slip planes as with the genetic searches.
                        case SearchAlgorithm.GridSearch:
                            switch (model.ModelOption)
                            {
                                case ModelOptions.Bishop:
                                    UpdateBishopGrid(model.SlipCircle);
                                    break;

                                case ModelOptions.UpliftVan:
                                    UpdateUpliftGrid(model.SlipPlaneUpliftVan);
                                    break;

                                case ModelOptions.Spencer:
                                    UpdateSpencerGa(model);
                                    break;
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Bishop and Uplift-Van both read the SlipCircle.Auto flag, Spencer reads
        /// AutoGenerateGeneticSpencer, and any other model option gives false.
        /// </summary>
        private bool IsAutomaticGeneration(StabilityModel model)
        {
            bool result = false;

            switch (model.ModelOption)
            {
                case ModelOptions.Bishop:
                case ModelOptions.UpliftVan:
                    result = model.SlipCircle.Auto;
                    break;
                case ModelOptions.Spencer:
                    result = model.AutoGenerateGeneticSpencer;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds the two Spencer planes directly, with no validation and without the aquifer check
        /// that UpdateSpencerGa makes.
        /// </summary>
        public void GenerateSpencerSlipPlanes(StabilityModel model)
        {
            if (model.IsHighSlipPlanes)
            {
                CreateInwardSpencerPlanesHigh(model);
            }
            else
            {
                CreateInwardSpencerPlanesLow(model);
            }
        }

        /// <summary>
        /// Takes the soil column at x and walks upward from its last (deepest) layer to find the
        /// top of the run of aquifers at its base.
        /// </summary>
        private double GetTopPleistoceen(double x)
        {
            SoilProfile1D p = profile2D.GetSoilProfile1D(x);

            // An empty column gives NaN, which UpdateSpencerGa uses to skip plane generation.
            if (p.Layers.Count == 0)
            {
                return double.NaN;
            }

            // Starts from the top of the deepest layer; when every layer above it is an aquifer,
            // no break occurs and this value is returned.
            double zTopPleistoceen = p.Layers[p.LayerCount - 1].TopLevel;

            // For layers [clay, peat, sand aquifer with top -8, sand with top -15], index 2 is an
            // aquifer so the walk goes on, index 1 is not, and the top of index 2, -8, is
            // returned.
            for (int i = p.LayerCount - 2; i > -1; i--)
            {
                if (p.Layers[i].IsAquifer == false)
                {
                    zTopPleistoceen = p.Layers[i + 1].TopLevel;
                    break;
                }
            }

            return zTopPleistoceen;
        }

        /// <summary>
        /// Sets both shoulder fields as a side effect; true only when the base and top are both
        /// defined and the base lies left of the top.
        /// </summary>
        private bool IsInsideShoulderPresent()
        {
            bool shoulderPresent = false;

            dikeShoulderLeft = surfaceLine.IsDefined(CharacteristicPointType.ShoulderBaseInside)
                ? surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.ShoulderBaseInside)
                : null;
            dikeShoulderRight = surfaceLine.IsDefined(CharacteristicPointType.ShoulderTopInside)
                ? surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.ShoulderTopInside)
                : null;

            if ((dikeShoulderLeft != null) && (dikeShoulderRight != null))
            {
                shoulderPresent = dikeShoulderLeft.X < dikeShoulderRight.X;
            }

            return shoulderPresent;
        }

        /// <summary>
        /// True when the polder-side ditch top and ditch bottom are both defined with a non-NaN x;
        /// the dike-side ditch points are not checked here.
        /// </summary>
        private bool IsDitchPresent()
        {
            bool ditchPresent = false;

            ditchTop = surfaceLine.IsDefined(CharacteristicPointType.DitchPolderSide)
                ? surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DitchPolderSide)
                : null;
            GeometryPoint ditchBottom = surfaceLine.IsDefined(CharacteristicPointType.BottomDitchPolderSide)
                ? surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.BottomDitchPolderSide)
                : null;

            if ((ditchTop != null) && (ditchBottom != null) && (!double.IsNaN(ditchTop.X)) && (!double.IsNaN(ditchBottom.X)))
            {
                ditchPresent = true;
            }

            return ditchPresent;
        }

        /// <summary>
        /// Sets both shoulder fields as a side effect; true only when the outer shoulder top and
        /// base are both defined and the top lies left of the base.
        /// </summary>
        private bool IsOutsideShoulderPresent()
        {
            bool shoulderPresent = false;
            dikeShoulderLeft = surfaceLine.IsDefined(CharacteristicPointType.ShoulderTopOutside)
                ? surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.ShoulderTopOutside)
                : null;
            dikeShoulderRight = surfaceLine.IsDefined(CharacteristicPointType.ShoulderBaseOutside)
                ? surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.ShoulderBaseOutside)
                : null;

            if ((dikeShoulderLeft != null) && (dikeShoulderRight != null))
            {
                shoulderPresent = dikeShoulderLeft.X < dikeShoulderRight.X;
            }

            return shoulderPresent;
        }

        /// <summary>
        /// DetermineInwardBishopGrid
        /// </summary>
        /// <param name="slipCircle"></param>
        private void DetermineInwardBishopGrid(SlipCircle slipCircle)
        {
            // The inward grid mirrors the outward one over the polder-side slope, from the
            // polder-side crest to the polder-side toe.
            GeometryPoint p12 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtPolder);
            GeometryPoint p15 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtPolder);

            slipCircle.SlipCircleGrid.GridXLeft = p12.X;
            slipCircle.SlipCircleGrid.GridZBottom = p12.Z + 1.0;
            // IsInsideShoulderPresent sets dikeShoulderRight to ShoulderTopInside, so a present
            // inner shoulder moves the grid bottom to the shoulder top level.
            if (IsInsideShoulderPresent())
            {
                slipCircle.SlipCircleGrid.GridZBottom = dikeShoulderRight.Z;
            }

            double dz;
            double zTangentlineBottom;

            if (profile2D.GetSoilProfile1D(p12.X).Layers.Count < 2)
            {
                dz = 16.0;
                zTangentlineBottom = p15.Z - 10.0;
            }
            else
            {
                // As outward: a crest at 4 and an aquifer top at -10 give a grid 14 m high above
                // its bottom.
                dz = p12.Z - GetTopPleistoceen(p12.X);
                zTangentlineBottom = Math.Min(GetTopPleistoceen(p12.X), p15.Z);
            }

            slipCircle.SlipCircleGrid.GridZTop = slipCircle.SlipCircleGrid.GridZBottom + dz;
            slipCircle.SlipCircleGrid.GridXRight = p15.X;
            slipCircle.SlipCircleTangentLine.TangentLineZTop = p15.Z + 2.0;
            // The tangent bottom is never taken below the bottom of the soil geometry.
            slipCircle.SlipCircleTangentLine.TangentLineZBottom = Math.Max(zTangentlineBottom, profile2D.Geometry.Bottom);
        }

        /// <summary>
        /// Changes the slip plane's points in place by comparing each with the surface height at
        /// its x.
        /// </summary>
        private void EnsureThatPointsOfTheSlipPlaneAreNotAboveSurfaceLine(GeometryPointString slipPlane)
        {
            foreach (Point2D point in slipPlane.CalcPoints)
            {
                double zSurfaceLine = surfaceLine.Geometry.GetZatX(point.X);
                // A point up to 1 mm above the surface is left alone; with the surface at 2.0, a
                // point at 2.05 becomes 1.9.
                if (point.Z - zSurfaceLine > 0.001)
                {
                    point.Z = zSurfaceLine - 0.1; // point was above surfaceline; set 10 cm lower
                }
            }
        }

        private void UpdateSpencerGa(StabilityModel model)
        {
            // The aquifer check is made midway between the river-side and polder-side crests.
            GeometryPoint p5 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtRiver);
            GeometryPoint p12 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtPolder);
            double xSurfaceline = (p12.X + p5.X) / 2.0;
            double topPleistoceen = GetTopPleistoceen(xSurfaceline);

            // Without soil layers at that x the existing slip planes are left untouched.
            if (!double.IsNaN(topPleistoceen))
            {
                if (model.IsHighSlipPlanes)
                {
                    CreateInwardSpencerPlanesHigh(model);
                }
                else
                {
                    CreateInwardSpencerPlanesLow(model);
                }
            }
        }

        private void UpdateUpliftGrid(SlipPlaneUpliftVan slipPlaneUpliftVan)
        {
            // Uplift-Van grids are always built inward, and this flag stays set for later Bishop
            // grid updates.
            InwardStability = true;

            GeometryPoint p12 = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtPolder);
            GeometryPoint p5 = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtPolder);
            GeometryPoint p3 = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.SurfaceLevelInside);
            GeometryPoint p7 = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DitchDikeSide);

            // Midway between the polder-side crest and the polder-side toe.
            double xSurfaceline = (p5.X + p12.X) / 2.0;
            GeometryPoint point;

            // The left grid starts at the inner shoulder base when one is defined, otherwise at
            // that midpoint on the surface.
            if (surfaceLine.IsDefined(CharacteristicPointType.ShoulderBaseInside))
            {
                point = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.ShoulderBaseInside);
                slipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft = point.X;
                slipPlaneUpliftVan.SlipPlaneLeftGrid.GridZBottom = point.Z;
            }
            else
            {
                slipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft = xSurfaceline;
                slipPlaneUpliftVan.SlipPlaneLeftGrid.GridZBottom = surfaceLine.Geometry.GetZatX(xSurfaceline);
            }

            // The left grid is as wide as the horizontal distance from the polder-side crest to
            // the polder-side toe.
            double dXDijkzool = p5.X - p12.X;

            double dZ;
            // A single layer gives a fixed height of 16 m; otherwise the depth from the crest to
            // the aquifer top is used.
            if (profile2D.GetSoilProfile1D(xSurfaceline).Layers.Count == 1)
            {
                dZ = 16.0;
            }
            else
            {
                dZ = p12.Z - GetTopPleistoceen(p12.X);
            }

            slipPlaneUpliftVan.SlipPlaneLeftGrid.GridZTop = slipPlaneUpliftVan.SlipPlaneLeftGrid.GridZBottom + dZ;
            slipPlaneUpliftVan.SlipPlaneLeftGrid.GridXRight = slipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft + dXDijkzool;

            // The left grid gets half its width and half its height in intervals, at least 2 each;
            // a width of 9 gives 4.5, which rounds to even, so 4.
            slipPlaneUpliftVan.SlipPlaneLeftGrid.XIntervalNumber = (int)Math.Max(Math.Round(Math.Abs((slipPlaneUpliftVan.SlipPlaneLeftGrid.GridXRight - slipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft) / 2.0)), 2.0);
            slipPlaneUpliftVan.SlipPlaneLeftGrid.ZIntervalNumber = (int)Math.Max(Math.Round(Math.Abs((slipPlaneUpliftVan.SlipPlaneLeftGrid.GridZTop - slipPlaneUpliftVan.SlipPlaneLeftGrid.GridZBottom) / 2.0)), 2.0);

            // The right grid starts at the polder-side toe.
            slipPlaneUpliftVan.SlipPlaneRightGrid.GridXLeft = p5.X;

            // With a ditch, the right grid ends at the dike-side ditch top and its bottom takes
            // that point's level.
            if (IsDitchPresent())
            {
                slipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight = p7.X;
                slipPlaneUpliftVan.SlipPlaneRightGrid.GridZBottom = p7.Z;
            }
            else
            {
                // Without a ditch, the right grid ends where the uplift search stops; when the
                // search ran up to the inner surface level, the end is limited to 8 m beyond the
                // toe.
                double x = SearchXcoordinateOfEndOfUpliftAtPolderSide();

                if (Math.Abs(x - p3.X) < 0.001)
                {
                    slipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight = Math.Min(p5.X + 8.0, p3.X);
                }
                else
                {
                    slipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight = x;
                }

                slipPlaneUpliftVan.SlipPlaneRightGrid.GridZBottom = p5.Z;
            }

            // The right grid is a fixed 4 m high.
            slipPlaneUpliftVan.SlipPlaneRightGrid.GridZTop = slipPlaneUpliftVan.SlipPlaneRightGrid.GridZBottom + 4.0;
            slipPlaneUpliftVan.SlipPlaneRightGrid.XIntervalNumber = 0;
            if (Math.Abs(slipPlaneUpliftVan.SlipPlaneRightGrid.GridXLeft - slipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight) > 0.001)
            {
                // Here the width is not taken as an absolute value, so a right edge left of the
                // left edge still ends with the minimum of 2 intervals.
                slipPlaneUpliftVan.SlipPlaneRightGrid.XIntervalNumber = (int)Math.Max(Math.Round((slipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight - slipPlaneUpliftVan.SlipPlaneRightGrid.GridXLeft) / 2.0), 2.0);
            }

            slipPlaneUpliftVan.SlipPlaneRightGrid.ZIntervalNumber = 0;
            if (Math.Abs(slipPlaneUpliftVan.SlipPlaneRightGrid.GridZTop - slipPlaneUpliftVan.SlipPlaneRightGrid.GridZBottom) > 0.001)
            {
                // A right grid with any height always gets 2 vertical intervals.
                slipPlaneUpliftVan.SlipPlaneRightGrid.ZIntervalNumber = 2;
            }

            // create tangent lines
            slipPlaneUpliftVan.SlipCircleTangentLine.AutomaticAtBoundaries = true;
            // Tangent lines are placed automatically at layer boundaries with at most 0.8 m
            // between them, and their z range is taken from the extreme boundary heights.
            slipPlaneUpliftVan.SlipCircleTangentLine.MaxSpacingBetweenBoundaries = 0.8;
            slipPlaneUpliftVan.SlipCircleTangentLine.IsAutomaticGrid = true;
            slipPlaneUpliftVan.SlipPlaneTangentLine.UpdateBoundaries();
            slipPlaneUpliftVan.SlipCircleTangentLine.TangentLineZBottom = slipPlaneUpliftVan.SlipCircleTangentLine.BoundaryHeights.Max().Height;
            slipPlaneUpliftVan.SlipCircleTangentLine.TangentLineZTop = slipPlaneUpliftVan.SlipCircleTangentLine.BoundaryHeights.Min().Height;
        }

        /// <summary>
        /// Remove the NaN values from the list.
        /// </summary>
        private void RemoveNaNFromSurfaceLinePoints(SurfaceLine2 line)
        {
            // A null line is skipped.
            if (line != null)
            {
                // The NaN points are collected into a separate list first, so the point list is
                // not changed while it is being enumerated.
                var nanPoints = line.Geometry.CalcPoints.Where(p => double.IsNaN(p.X) || double.IsNaN(p.Z)).ToList();

                foreach (var point in nanPoints)
                {
                    line.Geometry.CalcPoints.Remove(point);
                }
            }
        }

        /// <summary>
        /// Find the x-coordinate at the surface with a given z coordinate.
        /// </summary>
        /// <param name="startX">The starting x for the search range</param>
        /// <param name="level">The bottom level of the tangentline</param>
        /// <returns>The x-coordinate at the surface.</returns>
        public double FindXAtSurface(double startX, double level)
        {
            // Finds the segment that contains startX: the search starts before the first point
            // whose x exceeds startX. With point x values 0, 10, 20, 30 and startX 15, index 2 is
            // found and the search starts at 1.
            int startLine = 0;
            for (int i = 1; i < surfaceLine.Geometry.Count; i++)
            {
                if (surfaceLine.Geometry.CalcPoints[i].X > startX)
                {
                    startLine = i - 1;
                    break;
                }
            }

            // If no point lies right of startX, the search starts at the first segment.
            return surfaceLine.Geometry.GetXatZStartingAt(startLine, level, double.MinValue);
        }

        /// <summary>
        /// Only checks when generation is automatic; for each model option and orientation it adds
        /// one error when any required characteristic point is missing.
        /// </summary>
        [Validate]
        public ValidationResult[] Validate(StabilityModel stabilityModel)
        {
            var results = new List<ValidationResult>();

            if (IsAutomaticGeneration(stabilityModel))
            {
                // Bishop needs both crests and the toe on the analysed side; Uplift-Van and
                // Spencer also need the surface level on that side.
                if (stabilityModel.ModelOption == ModelOptions.Bishop && stabilityModel.GridOrientation == GridOrientation.Inwards)
                {
                    if (!surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtRiver) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtPolder) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeToeAtPolder))
                    {
                        results.Add(BuildErrorValidationResultForThis("NotAllRequiredCharacteristicPointsArePresentForAutomaticGridGeneration"));
                    }
                }

                if (stabilityModel.ModelOption == ModelOptions.Bishop && stabilityModel.GridOrientation == GridOrientation.Outwards)
                {
                    if (!surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtRiver) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtPolder) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeToeAtRiver))
                    {
                        results.Add(BuildErrorValidationResultForThis("NotAllRequiredCharacteristicPointsArePresentForAutomaticGridGeneration"));
                    }
                }

                if (stabilityModel.ModelOption == ModelOptions.UpliftVan && stabilityModel.GridOrientation == GridOrientation.Inwards)
                {
                    if (!surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtRiver) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtPolder) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeToeAtPolder) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.SurfaceLevelInside))
                    {
                        results.Add(BuildErrorValidationResultForThis("NotAllRequiredCharacteristicPointsArePresentForAutomaticGridGeneration"));
                    }
                }

                if (stabilityModel.ModelOption == ModelOptions.UpliftVan && stabilityModel.GridOrientation == GridOrientation.Outwards)
                {
                    if (!surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtRiver) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtPolder) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeToeAtRiver) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.SurfaceLevelOutside))
                    {
                        results.Add(BuildErrorValidationResultForThis("NotAllRequiredCharacteristicPointsArePresentForAutomaticGridGeneration"));
                    }
                }

                // Spencer errors use their own message key about slip plane generation rather than
                // grid generation.
                if (stabilityModel.ModelOption == ModelOptions.Spencer && stabilityModel.GridOrientation == GridOrientation.Inwards)
                {
                    if (!surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtRiver) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtPolder) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeToeAtPolder) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.SurfaceLevelInside))
                    {
                        results.Add(BuildErrorValidationResultForThis("NotAllRequiredCharacteristicPointsArePresentForAutomaticSlipPlanesGeneration"));
                    }
                }

                if (stabilityModel.ModelOption == ModelOptions.Spencer && stabilityModel.GridOrientation == GridOrientation.Outwards)
                {
                    if (!surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtRiver) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtPolder) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.DikeToeAtRiver) ||
                        !surfaceLine.IsDefined(CharacteristicPointType.SurfaceLevelOutside))
                    {
                        results.Add(BuildErrorValidationResultForThis("NotAllRequiredCharacteristicPointsArePresentForAutomaticSlipPlanesGeneration"));
                    }
                }
            }

            return results.ToArray();
        }

        private ValidationResult BuildErrorValidationResultForThis(string message)
        {
            // The message key is translated via the Location type, and the result names this
            // instance as its source.
            string messageAllDikeSegments = LocalizationManager.GetTranslatedText(typeof(Location), message);
            return new ValidationResult(ValidationResultType.Error, messageAllDikeSegments, this);
        }

        private static bool StabilityModelHasLayers(StabilityModel model)
        {
            return model.SoilProfile.Surfaces.Any();
        }

        /// <summary>
        /// Builds the inner Spencer plane as a point string: start on the polder-side slope, a
        /// descent at about 45 degrees, a flat part, and an end 5 m beyond the toe.
        /// </summary>
        private void CreateInwardSpencerInnerSlipPlaneLow(GeometryPointString innerSlipPlane)
        {
            // The existing points are cleared, so a plane reused from CreateSlipPlanes is rebuilt
            // from scratch.
            innerSlipPlane.CalcPoints.Clear();

            var pt1 = new Point2D();
            var pt2 = new Point2D();

            GeometryPoint pt3 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtPolder);
            GeometryPoint pt5 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtPolder);
            GeometryPoint critPt = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DitchDikeSide);

            // select slip plane wedge coordinates
            if (IsInsideShoulderPresent())
            {
                dikeShoulderLeft = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.ShoulderBaseInside);

                // With an inner shoulder, the start point lies midway between the polder-side
                // crest and the shoulder base; otherwise midway between crest and toe; it always
                // sits on the surface.
                pt1.X = 0.5 * (pt3.X + dikeShoulderLeft.X);
                pt1.Z = surfaceLine.Geometry.GetZatX(pt1.X);
            }
            else
            {
                pt1.X = 0.5 * (pt3.X + pt5.X);
                pt1.Z = surfaceLine.Geometry.GetZatX(pt1.X);
            }

            innerSlipPlane.CalcPoints.Add(pt1);

            if (IsDitchPresent())
            {
                // The end lies 5 m beyond the toe, but with a ditch not beyond the dike-side ditch
                // top.
                pt2.X = Math.Min(pt5.X + 5, critPt.X);
                pt2.Z = surfaceLine.Geometry.GetZatX(pt2.X);
            }
            else
            {
                pt2.X = pt5.X + 5;
                pt2.Z = surfaceLine.Geometry.GetZatX(pt2.X);
            }

            // slip plane from pt1 to pt2
            // first determine the angle of slip

            // create point "c"
            double dZ = pt2.Z - GetTopPleistoceen(pt2.X);

            // determine slipangle at point pt1
            // 45 degrees
            bool isSlipAngle45 = pt1.X + pt1.Z - (pt2.Z - (dZ / 2)) > pt2.X;

            var point = new Point2D();

            if (isSlipAngle45)
            {
                point.X = (pt1.X + pt2.X) / 2.0;
            }
            else
            {
                point.X = pt1.X + pt1.Z - (pt2.Z - (dZ / 2));
            }

            // With pt1 (10, 4), pt2 (25, 0) and dZ 6, the target is -3 and the bend point is (17,
            // -3).
            point.Z = pt2.Z - (dZ / 2);

            // determine whether pt1 is left or right of point from the top of the pleistoceen layer
            bool isPt1Left = point.X > pt2.X - (dZ / 2);

            if (!isPt1Left)
            {
                // pt 1 is left of mid point
                double dX = point.X - pt1.X;
                // Five points are placed evenly on the straight line from pt1 down to the bend
                // point, the last one being the bend point itself.
                double dZ2 = pt1.Z - point.Z;

                for (int i = 1; i < 6; i++)
                {
                    var ptMid = new Point2D { X = pt1.X + ((i * dX) / 5.0), Z = pt1.Z - ((i * dZ2) / 5.0) };
                    innerSlipPlane.CalcPoints.Add(ptMid);
                }

                // update second critical point because deliberate angle has been changed

                var pt2a = new Point2D();

                // When dZ is below the near-zero threshold, pt2a lies a third of the way back from
                // pt2 toward the bend, at pt2's level; otherwise dZ/2 left of pt2 and dZ/2 below
                // it.
                if (dZ < Constants.CAlmostZero)
                {
                    pt2a.X = pt2.X - ((pt2.X - point.X) / 3.0);
                    pt2a.Z = pt2.Z;
                }
                else
                {
                    pt2a.X = pt2.X - (dZ / 2.0);
                    pt2a.Z = pt2.Z - (dZ / 2.0);
                }

                // create intermediate point
                var ptMid1 = new Point2D { X = (pt1.X + dX + pt2a.X) / 2.0, Z = pt2a.Z };

                // add all intermediate points
                innerSlipPlane.CalcPoints.Add(ptMid1);
                innerSlipPlane.CalcPoints.Add(pt2a);
            }
            else
            {
                // create point with 45 degrees slip plane

                var critPt1 = new GeometryPoint { X = ((pt1.Z + pt1.X) - pt2.Z) + pt2.X };
                critPt1.X /= 2.0;
                critPt1.Z = pt2.Z - (pt2.X - critPt1.X);

                // Midway between the V's lowest point and the end point.
                var ptMid2 = new Point2D { X = ((pt2.X + critPt1.X) / 2.0), Z = (pt2.Z + critPt1.Z) / 2.0 };

                // create 6 intermediate points between the begin and the critical point
                double dX2 = critPt1.X - pt1.X;
                for (int i = 1; i < 7; i++)
                {
                    // The step in z equals the step in x, which keeps these six points on the 45
                    // degree line to critPt1.
                    var ptMid = new Point2D { X = pt1.X + ((i * dX2) / 6.0), Z = pt1.Z - ((i * dX2) / 6.0) }; // 45 degrees slip plane
                    innerSlipPlane.CalcPoints.Add(ptMid);
                }

                innerSlipPlane.CalcPoints.Add(ptMid2);
            }

            // The end point is always last; after that every point is pushed below the surface
            // line.
            innerSlipPlane.CalcPoints.Add(pt2);
            EnsureThatPointsOfTheSlipPlaneAreNotAboveSurfaceLine(innerSlipPlane);
        }

        /// <summary>
        /// Builds the inner Spencer plane for high slip planes; it starts partway up the
        /// polder-side slope and ends at the polder-side toe.
        /// </summary>
        private void CreateInwardSpencerInnerSlipPlaneHigh(GeometryPointString innerSlipPlane)
        {
            innerSlipPlane.CalcPoints.Clear();

            var pt1 = new Point2D();
            var pt2 = new Point2D();

            GeometryPoint pt3 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtPolder);
            GeometryPoint pt4 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtPolder);
            GeometryPoint pt7 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtRiver);

            // The start height is one third of the crest-to-toe height above the toe; a crest at 6
            // and a toe at 0 give 2.
            double dZ = (pt3.Z - pt4.Z) / 3.0;
            pt1.X = pt4.X;
            pt1.Z = pt4.Z;
            pt2.Z = pt1.Z + dZ;
            // The start x is where the surface reaches that height, with the river-side crest x
            // passed as a second argument.
            pt2.X = surfaceLine.Geometry.GetXatZ(pt2.Z, pt7.X);

            // always first point is added
            innerSlipPlane.CalcPoints.Add(pt2);

            // create dummy point
            var pt5a = new Point2D { X = pt2.X + (pt2.Z - pt1.Z) };
            pt5a.Z = Math.Min(surfaceLine.Geometry.GetZatX(pt5a.X), pt1.Z);

            var pt2a = new Point2D();
            // When that trial point lies beyond the toe, pt2a is taken halfway between start and
            // toe instead.
            if (pt5a.X > pt1.X)
            {
                pt2a.X = (pt2.X + pt1.X) / 2.0; // halfway
                pt2a.Z = Math.Min(surfaceLine.Geometry.GetZatX(pt2a.X), pt1.Z);
            }
            else
            {
                pt2a = pt5a;
            }

            for (int i = 1; i < 7; i++)
            {
                // Six points run evenly from the start to pt2a; the absolute differences assume
                // pt2a lies right of and below the start.
                var ptMid = new Point2D { X = pt2.X + ((i / 6.0) * Math.Abs(pt2a.X - pt2.X)), Z = pt2.Z - ((i / 6.0) * Math.Abs(pt2a.Z - pt2.Z)) };
                innerSlipPlane.CalcPoints.Add(ptMid);
            }

            var ptMid2 = new Point2D { X = (pt2a.X + pt1.X) / 2.0 };
            // One more point midway between pt2a and the toe, again held at or below the toe
            // level, before the toe closes the plane.
            ptMid2.Z = Math.Min(surfaceLine.Geometry.GetZatX(ptMid2.X), pt1.Z);
            innerSlipPlane.CalcPoints.Add(ptMid2);

            // add critical end point
            innerSlipPlane.CalcPoints.Add(pt1);
            EnsureThatPointsOfTheSlipPlaneAreNotAboveSurfaceLine(innerSlipPlane);
        }

        /// <summary>
        /// Builds the outer Spencer plane: it enters on the river-side slope, goes down under the
        /// river-side crest, and then runs along a slope to an end point on the polder side.
        /// </summary>
        private void CreateInwardSpencerOuterSlipPlaneLow(GeometryPointString outerSlipPlane)
        {
            outerSlipPlane.CalcPoints.Clear();
            bool ditchPresent = IsDitchPresent();

            GeometryPoint pt3 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtRiver);
            GeometryPoint pt2 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtPolder);
            GeometryPoint ditchDikeSide = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DitchDikeSide);
            GeometryPoint bottomDitchDikeSide = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.BottomDitchDikeSide);
            GeometryPoint ditchPolderSide = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DitchPolderSide);
            GeometryPoint bottomDitchPolderSide = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.BottomDitchPolderSide);
            GeometryPoint surfaceLevelInside = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.SurfaceLevelInside);

            var pt4 = new GeometryPoint();
            double diffBottomDitches = 0.0;

            if (ditchPresent)
            {
                // The reference point lies 5 m beyond the polder-side toe, with a ditch capped at
                // the dike-side ditch top.
                pt4.X = Math.Min(pt2.X + 5.0, ditchDikeSide.X);
                pt4.Z = surfaceLine.Geometry.GetZatX(pt4.X);

                // Ditch depth as mean ditch top minus mean ditch bottom; tops at 1.0 and 1.2 and
                // bottoms at -0.8 and -1.0 give 1.1 minus -0.9, so 2.0.
                diffBottomDitches = ((ditchDikeSide.Z + ditchPolderSide.Z) / 2.0) - ((bottomDitchDikeSide.Z + bottomDitchPolderSide.Z) / 2.0);
            }
            else
            {
                pt4.X = pt2.X + 5.0;
                pt4.Z = surfaceLine.Geometry.GetZatX(pt4.X);
            }

            // determine organic layer thickness is below the critical point
            double dZ = pt4.Z - GetTopPleistoceen(pt4.X);

            double zBottom;
            // A layer thinner than 2 m puts the plane's lowest level 5 m below the toe; otherwise
            // 1 m below the aquifer top.
            if (dZ < 2.0)
            {
                zBottom = pt2.Z - 5.0; // 5 m should be enough below the peat layer
            }
            else
            {
                zBottom = GetTopPleistoceen(pt4.X) - 1.0; // 1 m below gravel
            }

            var pt5 = new Point2D();
            double slope;

            // Three end-point cases: a thin layer ends 32.5 m beyond the toe; no ditch, or a layer
            // more than five times the ditch depth, ends 5.5 times (dZ + 1) beyond the toe, so
            // 27.5 m for dZ 4; both stop 1 cm before the inner surface level and use slope 2.5.
            // Otherwise the plane ends at the polder-side ditch bottom with slope 1.
            if (dZ < 2.0)
            {
                // organic layer is thin, so everything is based on slope of 2.5
                pt5.X = Math.Min(pt2.X + 32.5, surfaceLevelInside.X - 0.01);
                pt5.Z = surfaceLine.Geometry.GetZatX(pt5.X);
                slope = 2.5;
            }
            else if (!ditchPresent || (dZ / diffBottomDitches) > 5.0)
            {
                pt5.X = Math.Min(pt2.X + (5.5 * (dZ + 1.0)), surfaceLevelInside.X - 0.01);
                pt5.Z = surfaceLine.Geometry.GetZatX(pt5.X);
                slope = 2.5;
            }
            else
            {
                // organic layer is similar to ditch depth, so slope is based on point level as illustrated in sect. "Spencer_schuivende_wig.pdf"
                pt5.X = bottomDitchPolderSide.X;
                pt5.Z = bottomDitchPolderSide.Z;
                slope = 1.0;
            }

            // pt6 lies under the river-side crest at the level reached going back from the end
            // point with the chosen slope; an end at (60, 0), crest x 20 and slope 2.5 give z -16.
            var pt6 = new Point2D { X = pt3.X, Z = pt5.Z - ((pt5.X - pt3.X) / slope) };
            // When pt6 stays at or above the lowest level, the plane is two straight legs through
            // pt6; otherwise it bottoms out at the lowest level.
            bool drieValStraight = pt6.Z >= zBottom;

            double delta;
            if (!drieValStraight)
            {
                delta = pt3.Z - zBottom;
            }
            else
            {
                delta = pt3.Z - pt6.Z;
            }

            // The vertical leg under the crest is split into quarters of delta; a crest at 4 and a
            // bottom at -16 give a step of 5.
            double rat = delta / 4.0;

            var pt51a = new Point2D { X = pt3.X, Z = pt3.Z - rat };

            // create extend point
            var ptExtend = new Point2D { X = pt51a.X, Z = pt51a.Z };

            // From a point one step below the crest, a 45 degree line is extended up and to the
            // left in steps until it rises above the highest surface point, so it surely crosses
            // the river-side slope.
            while (ptExtend.Z <= surfaceLine.Geometry.GetMaxZ())
            {
                ptExtend.X = ptExtend.X - rat;
                ptExtend.Z = ptExtend.Z + rat;
            }

            // cal intersection
            var extend = new Line(pt51a, ptExtend);

            // define intersection with the dike slope at the river side
            Point2D intersectionDeichselBuitenKruin = DetermineIntersectionBetweenDikeSlopeAtRiverAndAnObliqueLine(surfaceLine, extend);

            // always first point is added
            outerSlipPlane.CalcPoints.Add(intersectionDeichselBuitenKruin);

            // Bottomed-out case: three points down from the crest, then points along the lowest
            // level toward the point where the slope from the end meets that level, and finally
            // the end point.
            if (!drieValStraight)
            {
                var pt51b = new Point2D { X = pt3.X, Z = zBottom };
                // The x where the slope through the end point reaches the lowest level.
                pt51b.X = pt5.X - (slope * (pt5.Z - pt51b.Z));

                for (int i = 1; i < 4; i++)
                {
                    var ptMid = new Point2D { X = pt3.X, Z = pt3.Z - (i * rat) };
                    outerSlipPlane.CalcPoints.Add(ptMid);
                }

                var pt7 = new Point2D();
                double dx = pt51b.X - pt3.X;
                double dx3 = dx / 3.0;
                pt7.X = pt3.X + dx3;
                pt7.Z = zBottom;

                // This point lies midway between the third point below the crest and pt7, rounding
                // the corner into the flat part.
                var pt8 = new Point2D { X = (pt7.X + pt3.X) / 2.0, Z = ((pt7.Z + pt3.Z) - (3.0 * rat)) / 2.0 };

                var pt52 = new Point2D { X = pt7.X + dx3, Z = pt7.Z };
                outerSlipPlane.CalcPoints.Add(pt8);
                outerSlipPlane.CalcPoints.Add(pt7);
                outerSlipPlane.CalcPoints.Add(pt52);
                outerSlipPlane.CalcPoints.Add(pt51b);

                // always last point is added
                outerSlipPlane.CalcPoints.Add(pt5);
            }
            else
            {
                // Straight case: four points from the crest down to pt6, with pt6 last, then four
                // points along the leg from pt6 to the end point, with the end point last.
                for (int i = 1; i < 5; i++)
                {
                    var ptMid = new Point2D { X = pt3.X, Z = pt3.Z - (i * (pt3.Z - pt6.Z) / 4.0) };
                    outerSlipPlane.CalcPoints.Add(ptMid);
                }

                for (int i = 1; i < 5; i++)
                {
                    var ptMid = new Point2D { X = pt6.X + (i * (pt5.X - pt6.X) / 4.0), Z = pt6.Z + (i * (pt5.Z - pt6.Z) / 4.0) };
                    outerSlipPlane.CalcPoints.Add(ptMid);
                }
            }

            EnsureThatPointsOfTheSlipPlaneAreNotAboveSurfaceLine(outerSlipPlane);
        }

        /// <summary>
        /// Builds the outer Spencer plane for high slip planes, from the river-side crest down and
        /// across to an end point at a ditch bottom or beyond the polder-side toe.
        /// </summary>
        private void CreateInwardSpencerOuterSlipPlaneHigh(GeometryPointString outerSlipPlane)
        {
            outerSlipPlane.CalcPoints.Clear();

            GeometryPoint pt1 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtRiver);
            GeometryPoint pt2 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtPolder);
            GeometryPoint pt3 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.BottomDitchPolderSide);
            GeometryPoint pt4 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.BottomDitchDikeSide);
            GeometryPoint pt5 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.SurfaceLevelInside);

            var pt6 = new Point2D();
            bool ditchPresent = IsDitchPresent();

            // define starting point
            var pt7 = new Point2D(pt1.X, pt1.Z);

            // determine organic layer thickness at the polder side toe
            double dZ = pt2.Z - GetTopPleistoceen(pt2.X);
            // When there is no positive layer depth above the aquifer, the depth down to the
            // geometry bottom is used instead.
            if (dZ < Constants.CAlmostZero)
            {
                dZ = pt2.Z - profile2D.Geometry.Bottom;
            }

            // select the end point in the ditch; without a ditch it lies beyond the polder side toe
            var pt8 = new Point2D();

            if (ditchPresent)
            {
                // If the level two thirds of dZ below the toe lies above either ditch bottom, the
                // plane ends at the dike-side ditch bottom at that bottom's level; otherwise it
                // ends at the polder-side ditch bottom, with its flat part at the two-thirds
                // level.
                if ((pt2.Z - (2 * dZ / 3) > pt4.Z) || (pt2.Z - (2 * dZ / 3) > pt3.Z))
                {
                    pt8.X = pt4.X;
                    pt8.Z = pt4.Z;
                    pt6.Z = pt4.Z;
                }
                else
                {
                    pt8.X = pt3.X;
                    pt8.Z = pt3.Z;
                    pt6.Z = pt2.Z - (2 * dZ / 3);
                }
            }
            else
            {
                // Without a ditch the end lies 20 m beyond the toe, 1 cm before the inner surface
                // level at most; the flat level is the lower of the end's surface height and the
                // two-thirds level. A toe at 0 with dZ 6 gives -4.
                pt8.X = Math.Min(pt2.X + 20, pt5.X - 0.01);
                pt8.Z = surfaceLine.Geometry.GetZatX(pt8.X);
                pt6.Z = Math.Min(pt8.Z, pt2.Z - (2 * dZ / 3));
            }

            double dz = pt7.Z - pt6.Z;
            // The vertical drop from crest to flat level is split into quarters; a crest at 6 and
            // a level of -4 give 2.5.
            double rat = dz / (2 + 2);

            // always first point is added
            outerSlipPlane.CalcPoints.Add(pt7);

            // pt9 is the level reached by a 45 degree line going left and down from the end point
            // to the crest x.
            var pt9 = new GeometryPoint { Z = pt8.Z - (pt8.X - pt7.X) };
            bool drieValStraight = pt9.Z >= pt6.Z;

            if (!drieValStraight)
            {
                for (int i = 1; i < 4; i++)
                {
                    var ptMid = new Point2D { X = pt7.X, Z = pt7.Z - (i * rat) };
                    outerSlipPlane.CalcPoints.Add(ptMid);
                }

                var pt9a = new Point2D();

                // When the end point already lies on the flat level, pt9a is a quarter of the way
                // back toward the crest; otherwise it is where the 45 degree line from the end
                // meets the flat level.
                if (Math.Abs(pt8.Z - pt6.Z) < 0.001)
                {
                    pt9a.X = pt8.X - ((pt8.X - pt7.X) / 4.0);
                }
                else
                {
                    pt9a.X = pt8.X - (pt8.Z - pt6.Z);
                }

                pt9a.Z = pt6.Z;

                var pt11 = new Point2D();
                double dx = pt9a.X - pt7.X;
                double dx3 = dx / 3.0;
                pt11.X = pt7.X + dx3;
                pt11.Z = pt6.Z;

                // The critical point lies half a third across and half a step above the flat
                // level, rounding the corner from the vertical leg.
                var ptCritical = new Point2D { X = pt7.X + (dx3 / 2.0), Z = pt6.Z + (rat / 2.0) };

                var pt10 = new Point2D { X = pt11.X + dx3, Z = pt6.Z };
                outerSlipPlane.CalcPoints.Add(ptCritical);

                outerSlipPlane.CalcPoints.Add(pt11);
                outerSlipPlane.CalcPoints.Add(pt10);
                outerSlipPlane.CalcPoints.Add(pt9a);

                // last point is the end point
                outerSlipPlane.CalcPoints.Add(pt8);
            }
            else
            {
                // Straight case: four points down to pt9 under the crest, then four points rising
                // at 45 degrees.
                for (int i = 1; i < 5; i++)
                {
                    var ptMid = new Point2D { X = pt7.X, Z = pt7.Z - (i * (pt7.Z - pt9.Z) / 4.0) };
                    outerSlipPlane.CalcPoints.Add(ptMid);
                }

                double dz9 = (pt8.Z - pt9.Z) / 4.0;
                for (int i = 1; i < 5; i++)
                {
                    // Because pt8.Z minus pt9.Z equals pt8.X minus pt7.X, the fourth point lands
                    // exactly on the end point.
                    var ptMid = new Point2D { X = pt7.X + (i * dz9), Z = pt9.Z + (i * dz9) };
                    outerSlipPlane.CalcPoints.Add(ptMid);
                }
            }

            EnsureThatPointsOfTheSlipPlaneAreNotAboveSurfaceLine(outerSlipPlane);
        }

        private void CreateInwardSpencerPlanesHigh(StabilityModel model)
        {
            // The planes are ensured first; index 0 gets the inner plane and index 1 the outer
            // plane.
            CreateSlipPlanes(model);
            CreateInwardSpencerInnerSlipPlaneHigh(model.SlipPlanes[0]);
            CreateInwardSpencerOuterSlipPlaneHigh(model.SlipPlanes[1]);
        }

        private void CreateSlipPlanes(StabilityModel model)
        {
            // Adds empty slip planes until there are at least two; existing planes are reused and
            // any beyond the first two are left alone.
            while (model.SlipPlanes.Count < 2)
            {
                model.CreateSlipPlane(new List<GeometryPoint>(), true);
            }
        }

        private void CreateInwardSpencerPlanesLow(StabilityModel model)
        {
            // Same order as the high variant: ensure the planes, then fill index 0 as inner and
            // index 1 as outer.
            CreateSlipPlanes(model);
            CreateInwardSpencerInnerSlipPlaneLow(model.SlipPlanes[0]);
            CreateInwardSpencerOuterSlipPlaneLow(model.SlipPlanes[1]);
        }

        /// <summary>
        /// Determine intersection between surfaceline and an oblique line
        /// </summary>
        private static Point2D DetermineIntersectionBetweenDikeSlopeAtRiverAndAnObliqueLine(SurfaceLine2 surfaceLine, Line obliqueLine)
        {
            // Takes the surface points between the outer surface level x and the river-side crest
            // x, and adds those two characteristic points at the ends.
            var surfaceLinePointsRiversideToPolderside = surfaceLine.Geometry.CalcPoints.Where(
                point => point.X >= surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.SurfaceLevelOutside).X && point.X <= surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtRiver).X).ToList();

            GeometryPoint surfaceLevelOutside = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.SurfaceLevelOutside);
            var surfaceLevelOutside2D = new Point2D(surfaceLevelOutside.X, surfaceLevelOutside.Z);
            surfaceLinePointsRiversideToPolderside.Insert(0, surfaceLevelOutside2D);

            GeometryPoint dikeTopRiver = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTopAtRiver);
            var dikeTopRiver2D = new Point2D(dikeTopRiver.X, dikeTopRiver.Z);
            surfaceLinePointsRiversideToPolderside.Add(dikeTopRiver2D);

            // Segments are built from neighbours after this sort, so the ordering Point2D defines
            // decides which points are joined.
            surfaceLinePointsRiversideToPolderside.Sort();

            for (int i = 1; i < surfaceLinePointsRiversideToPolderside.Count; i++)
            {
                var segment = new Line();
                segment.SetBeginAndEndPoints(
                    new Point2D(surfaceLinePointsRiversideToPolderside[i - 1].X, surfaceLinePointsRiversideToPolderside[i - 1].Z),
                    new Point2D(surfaceLinePointsRiversideToPolderside[i].X, surfaceLinePointsRiversideToPolderside[i].Z));

                // The first segment that crosses the oblique line gives the result; if none does,
                // null is returned.
                Point2D intersectionPoint = segment.GetIntersectPointXz(obliqueLine);

                if (intersectionPoint != null)
                {
                    return intersectionPoint;
                }
            }

            return null;
        }

        /// <summary>
        /// Determine the x-coordinate of the end of the uplift region, length
        /// </summary>
        private double SearchXcoordinateOfEndOfUpliftAtPolderSide()
        {
            double pt1 = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeToeAtPolder).X;
            double pt2 = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.SurfaceLevelInside).X;

            bool highestPleistoceneLayerAtTopOfNaturalSurfaceLevelIsReached = false;
            var uc = new UpliftCalculator { SoilProfile2D = profile2D, Waternet = waternet };

            // First phase: step until the potential drops below 1.0; if that never happens before
            // the end, the inner surface level x is returned.
            while (!highestPleistoceneLayerAtTopOfNaturalSurfaceLevelIsReached
                    && pt1 + 0.5 < pt2)
            {
                // The bound pt1 + 0.5 < pt2 stops the walk before it reaches the end; with a toe
                // at 30 and an end at 31 only 30.5 is tested.
                pt1 += 0.5;
                double dUplift = uc.DetermineUpliftPotentialAtXAtTopOfHighestAquiferFromA2DProfile(pt1);
                highestPleistoceneLayerAtTopOfNaturalSurfaceLevelIsReached = dUplift < 1.0;
            }

            if (!highestPleistoceneLayerAtTopOfNaturalSurfaceLevelIsReached)
            {
                return pt2;
            }

            // Second phase: keep stepping while the potential stays below 1.0. With the drop at
            // 33.0 and a return to 1.0 or more at 38.5, the result is 38.5.
            while (highestPleistoceneLayerAtTopOfNaturalSurfaceLevelIsReached
                    && pt1 + 0.5 < pt2)
            {
                pt1 += 0.5;
                double dUplift = uc.DetermineUpliftPotentialAtXAtTopOfHighestAquiferFromA2DProfile(pt1);
                highestPleistoceneLayerAtTopOfNaturalSurfaceLevelIsReached = dUplift < 1.0;
            }

            // When the second phase runs out of room, the last tested x is returned, for example
            // 44.5 with an end at 45.
            return pt1;
        }
    }
}
