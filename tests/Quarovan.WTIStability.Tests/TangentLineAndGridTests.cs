/*
 * Checks how tangent lines and search grids get their levels, bounds and point tests. Tangent
 * lines are set by hand, placed automatically at layer boundaries, or left empty when the
 * automatic vertical misses the profile. Grid bounds come from the edges and interval counts, and
 * XLeft and XRight widen the Bishop and Uplift-Van grids by 7.5 but keep them inside the geometry
 * from 0 to 60.
 */
using System.Linq;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Xunit;

namespace Quarovan.WTIStability.Tests
{
    public class TangentLineAndGridTests
    {
        [Fact]
        public void TangentLines_ByHand_AreSpreadEvenlyFromTopToBottom_WithinTheirBounds()
        {
            var model = new TestDike().Build();
            model.SlipCircle.SlipCircleGrid.GridXLeft = 5;
            model.SlipCircle.SlipCircleGrid.GridXRight = 30;
            var tangentLine = model.SlipCircle.SlipCircleTangentLine;
            tangentLine.TangentLineZTop = 0;
            tangentLine.TangentLineZBottom = -6;
            tangentLine.TangentLineNumber = 4;

            // Four lines from 0 to -6 are spaced (0 - -6) / 3 = 2 apart.
            Assert.Equal(new double[] { 0, -2, -4, -6 }, tangentLine.BoundaryHeights.Select(t => t.Height));
            var bounds = tangentLine.GetGeometryBounds();
            // The bounds run from the grid's 5 and 30, widened by 7.5, to -2.5 and 37.5. The left
            // edge is then held at the geometry start, 0.
            Assert.Equal(new double[] { 0, 37.5, -6, 0 }, new[] { bounds.Left, bounds.Right, bounds.Bottom, bounds.Top });
            Assert.True(tangentLine.ContainsPoint(new GeometryPoint { X = 37.5, Z = -6 }, 0));
            // A point 0.1 above the top line falls outside when no tolerance is given.
            Assert.False(tangentLine.ContainsPoint(new GeometryPoint { X = 20, Z = 0.1 }, 0));

            tangentLine.TangentLineNumber = 1;
            tangentLine.UpdateBoundaries();
            // With one line, only the top level remains.
            Assert.Equal(0, Assert.Single(tangentLine.BoundaryHeights).Height);
        }

        [Fact]
        public void TangentLines_AutomaticOnUpliftVan_LieAtEveryLayerBoundary_AndBoundTheLines()
        {
            var model = new TestDike().Build();
            model.IsUpliftVan = true;
            var tangentLine = model.SlipPlaneUpliftVan.SlipPlaneTangentLine;
            tangentLine.AutomaticAtBoundaries = true;
            tangentLine.TangentLineZTop = 100;

            tangentLine.UpdateBoundaries();

            // The levels are the surface at x 29, which is 3, halfway along the inner slope, then
            // the layer tops 0 and -3 and the profile bottom -10. The ZTop of 100 is ignored.
            Assert.Equal(new double[] { 3, 0, -3, -10 }, tangentLine.BoundaryHeights.Select(t => t.Height));
            var bounds = tangentLine.GetGeometryBounds();
            Assert.Equal(new double[] { -10, 3 }, new[] { bounds.Bottom, bounds.Top });

            model.IsSpencer = true;
            tangentLine.UpdateBoundaries();
            // With Spencer on, the boundary rule gives way to a single line at ZTop.
            Assert.Equal(100, Assert.Single(tangentLine.BoundaryHeights).Height);
        }

        [Fact]
        public void TangentLines_AutomaticGridWithoutLayersAtTheInnerSlope_AreEmpty_AndValidationUsesTheUserLimits()
        {
            // The toe lies past the profile, so the vertical midway along the inner slope meets no layer.
            var model = new TestDike().Build();
            model.IsUpliftVan = true;
            model.SlipCircle.Auto = false;
            // With the toe at 110, the midway vertical at x (24 + 110) / 2 = 67 lies past the
            // profile end at 60.
            model.CharacteristicPoints.Single(p => p.CharacteristicPointType == CharacteristicPointType.DikeToeAtPolder).GeometryPoint.X = 110;
            var tangentLine = model.SlipPlaneUpliftVan.SlipPlaneTangentLine;
            tangentLine.AutomaticAtBoundaries = true;
            tangentLine.IsAutomaticGrid = true;

            tangentLine.UpdateBoundaries();

            Assert.Empty(tangentLine.BoundaryHeights);
            Assert.Contains(Validator.Validate(model), r => r.Text == "No slip circle of the grid meets the surface line twice.");
        }

        [Fact]
        public void SlipCircleGrid_BoundsAndIntervals_AndASinglePointGridTakesTheTolerance()
        {
            var grid = new SlipCircleGrid { GridXLeft = 10, GridXRight = 20, GridZBottom = 5, GridZTop = 15, XIntervalNumber = 5, ZIntervalNumber = 4 };

            // The point counts are the interval counts plus one.
            Assert.Equal(new[] { 6, 5 }, new[] { grid.GridXNumber, grid.GridZNumber });
            Assert.True(grid.ContainsPoint(new GeometryPoint { X = 20, Z = 5 }, 0));
            // On a grid of several points the tolerance does not widen the edge, so a point 0.05
            // past it is outside.
            Assert.False(grid.ContainsPoint(new GeometryPoint { X = 20.05, Z = 5 }, 0.1));

            grid.GridXNumber = 1;
            // With a single x point, the tolerance of 0.1 does cover the 0.05 overshoot.
            Assert.True(grid.ContainsPoint(new GeometryPoint { X = 20.05, Z = 5 }, 0.1));
        }

        [Fact]
        public void XLeftAndXRight_WidenTheGridsBy7Point5_WithinTheGeometry()
        {
            var model = new TestDike().Build();
            model.SlipCircle.SlipCircleGrid.GridXLeft = 5;
            model.SlipCircle.SlipCircleGrid.GridXRight = 55;
            model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft = 10;
            model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridXRight = 20;
            model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXLeft = 30;
            model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight = 40;

            // The Bishop grid goes from 5 to 55 and widens to -2.5 and 62.5, which are held to the
            // geometry at 0 and 60. The Uplift-Van grids run from 10 to 40, giving 2.5 and 47.5.
            Assert.Equal(new double[] { 0, 60 }, new[] { model.SlipCircle.XLeft, model.SlipCircle.XRight });
            Assert.Equal(new[] { 2.5, 47.5 }, new[] { model.SlipPlaneUpliftVan.XLeft, model.SlipPlaneUpliftVan.XRight });
        }
    }
}
