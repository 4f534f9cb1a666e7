/*
 * Checks how StabilityModel.UpdateAutomaticDefinitions and RTOCalculationgrid derive search grids,
 * tangent lines, entry limits, slip planes and the waternet from the dike that TestDike builds.
 * With default settings its surface runs through x 0, 10, 20, 24, 34, 42, 43.5, 45.5, 47 and 60,
 * with the crest at level 6 from x 20 to 24. Each test builds a fresh model, sets switches such as
 * orientation, model option, shoulder or ditch, runs the update and compares the results with
 * numbers that follow from that geometry. Other tests break the input and check that the update
 * keeps the grid, or clears slip planes and the waternet.
 */
using System.Linq;
using Quarovan.WaternetCreator;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data.Standard.Logging;
using Xunit;

namespace Quarovan.WTIStability.Tests
{
    public class AutomaticDefinitionTests
    {
        [Fact]
        public void UpdateAutomaticDefinitions_BishopInwards_SetsGridTangentLinesEntryLimitsAndWaternet()
        {
            var model = new TestDike().Build();
            model.SlipPlaneConstraints.CreateZones = true;
            model.SlipPlaneConstraints.AutomaticForbiddenZones = true;

            model.UpdateAutomaticDefinitions();

            var grid = model.SlipCircle.SlipCircleGrid;
            // The grid spans the inner slope from the crest end at x 24 to x 34, where the surface
            // is back at 0. With 10 x intervals over 10 m and 9 z intervals over 9 m, from 7 to
            // 16, both steps are 1 m.
            Assert.Equal(new double[] { 24, 34, 7, 16 }, new[] { grid.GridXLeft, grid.GridXRight, grid.GridZBottom, grid.GridZTop });
            Assert.Equal(new[] { 10, 9 }, new[] { grid.XIntervalNumber, grid.ZIntervalNumber });
            var tangentLine = model.SlipCircle.SlipCircleTangentLine;
            // Five tangent lines from 2 down to -3 are spaced (2 - -3) / 4 = 1.25 apart, as in the
            // by-hand case of TangentLineAndGridTests. The bottom -3 is the top of the bottom
            // aquifer at the crest, as ModelTests shows.
            Assert.Equal(new double[] { 2, -3 }, new[] { tangentLine.TangentLineZTop, tangentLine.TangentLineZBottom });
            Assert.Equal(5, tangentLine.TangentLineNumber);
            Assert.Equal(10, model.SlipPlaneConstraints.XEntryMin);
            // The entry range starts at x 10, where the outer slope begins. It ends at x 29, where
            // the inner slope, falling from (24, 6) to (34, 0), is at level 3.
            Assert.Equal(29, model.SlipPlaneConstraints.XEntryMax);
            // UpdateWaternet adds one phreatic point for each distinct x among the ten surface
            // points, the river crossing and the toe. A count of 11 therefore means that just one
            // of those two adds an x that is not already a surface point.
            Assert.Equal(11, model.GeotechnicsData.CurrentWaternet.PhreaticLine.Count);
        }

        [Fact]
        public void UpdateAutomaticDefinitions_InsideShoulder_StartsGridAtShoulderAndEndsEntryAtShoulderBase()
        {
            var model = new TestDike { Shoulder = true }.Build();
            model.SlipPlaneConstraints.CreateZones = true;
            model.SlipPlaneConstraints.AutomaticForbiddenZones = true;

            model.UpdateAutomaticDefinitions();

            // The grid keeps its 9 m height but starts lower with a shoulder. The entry range ends
            // at x 28 instead of 29.
            Assert.Equal(3.5, model.SlipCircle.SlipCircleGrid.GridZBottom);
            Assert.Equal(12.5, model.SlipCircle.SlipCircleGrid.GridZTop);
            Assert.Equal(28, model.SlipPlaneConstraints.XEntryMax);
        }

        [Fact]
        public void UpdateAutomaticDefinitions_BishopOutwards_PutsGridOnTheRiverSide()
        {
            var model = new TestDike().Build();
            model.GridOrientation = GridOrientation.Outwards;

            model.UpdateAutomaticDefinitions();

            var grid = model.SlipCircle.SlipCircleGrid;
            // Turned outwards, the grid covers the outer slope from x 10 to 20 at the same levels
            // as the inward grid, and the tangent lines do not change.
            Assert.Equal(new double[] { 10, 20, 7, 16 }, new[] { grid.GridXLeft, grid.GridXRight, grid.GridZBottom, grid.GridZTop });
            Assert.Equal(2, model.SlipCircle.SlipCircleTangentLine.TangentLineZTop);
            Assert.Equal(-3, model.SlipCircle.SlipCircleTangentLine.TangentLineZBottom);
        }

        [Fact]
        public void UpdateAutomaticDefinitions_OneLayerProfile_Uses16MetresAndToeMinus10()
        {
            var model = new TestDike { OneLayer = true }.Build();

            model.UpdateAutomaticDefinitions();

            // The test name gives the rule: the grid top uses 16 metres, and the tangent lines
            // reach down to 10 below the toe at level 0.
            Assert.Equal(23, model.SlipCircle.SlipCircleGrid.GridZTop);
            Assert.Equal(-10, model.SlipCircle.SlipCircleTangentLine.TangentLineZBottom);
        }

        [Fact]
        public void UpdateAutomaticDefinitions_UpliftVanWithDitch_EndsRightGridAtDitchAndSetsTangentLinesAtLayerBoundaries()
        {
            var model = new TestDike().Build();
            model.IsUpliftVan = true;

            model.UpdateAutomaticDefinitions();

            var left = model.SlipPlaneUpliftVan.SlipPlaneLeftGrid;
            var right = model.SlipPlaneUpliftVan.SlipPlaneRightGrid;
            // The left grid starts at x 29, the entry end of the Bishop case, and is 10 wide. Its
            // 5 and 4 intervals give steps of 2 m in x and 2.25 m in z. The right grid runs from
            // the toe at x 34 to x 42, where the ditch begins.
            Assert.Equal(new double[] { 29, 39, 3, 12 }, new[] { left.GridXLeft, left.GridXRight, left.GridZBottom, left.GridZTop });
            Assert.Equal(new[] { 5, 4 }, new[] { left.XIntervalNumber, left.ZIntervalNumber });
            Assert.Equal(new double[] { 34, 42, 0, 4 }, new[] { right.GridXLeft, right.GridXRight, right.GridZBottom, right.GridZTop });
            var tangentLine = model.SlipPlaneUpliftVan.SlipCircleTangentLine;
            // The lines split each stretch between the boundary levels 2, 0, -3 and -4 evenly:
            // thirds from 2 to 0, steps of 0.75 from 0 to -3, and steps of 0.5 from -3 to -4.
            Assert.Equal(new[] { 2, 1.333, 0.667, 0, -0.75, -1.5, -2.25, -3, -3.5, -4 }, tangentLine.BoundaryHeights.Select(t => System.Math.Round(t.Height, 3)));
            Assert.Equal(-4, tangentLine.TangentLineZBottom, 6);
            Assert.Equal(2, tangentLine.TangentLineZTop, 6);
        }

        [Fact]
        public void UpdateAutomaticDefinitions_UpliftVanWithoutDitch_EndsRightGridWhereUpliftStops()
        {
            // The sand top falls to -9 at the right, so the cover thickens until uplift stops
            // between x 49 and 49.5.
            var model = new TestDike { Ditch = false, SandTopAtRight = -9 }.Build();
            model.IsUpliftVan = true;

            model.UpdateAutomaticDefinitions();
            // The asserts are made after a second update on the same model, so they must hold when
            // the update is repeated.
            model.UpdateAutomaticDefinitions();

            // Uplift stops between x 49 and 49.5, so the right grid ends at the upper of those two
            // values.
            Assert.Equal(49.5, model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight);
            Assert.Equal(0, model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridZBottom);
        }

        [Fact]
        public void UpdateAutomaticDefinitions_UpliftVanWithoutUplift_EndsRightGrid8MetresPastToe_AndLogsTheRiverLevel()
        {
            // A river level of -0.5 lies below both dike toes at level 0, so UpdateWaternet finds
            // no crossing before the toe and logs its river-level warning.
            var model = new TestDike { Ditch = false, RiverLevel = -0.5 }.Build();
            model.IsUpliftVan = true;
            var log = new System.Collections.Generic.List<LogMessage>();

            model.UpdateAutomaticDefinitions(log);
            model.UpdateAutomaticDefinitions(log);

            // With no ditch and no uplift, the right grid ends at the toe at x 34 plus 8.
            Assert.Equal(42, model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight);
            var message = log.Last();
            Assert.Equal(LogMessageType.Warning, message.MessageType);
            Assert.StartsWith("The river level -0.5 does not meet the outer slope", message.Message);
        }

        /// <summary>
        /// Covers all four combinations of a high or low slip plane, with and without a ditch.
        /// </summary>
        [Theory]
        [InlineData(true, true)]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(false, false)]
        public void UpdateAutomaticDefinitions_Spencer_GivesTwoSlipPlanesInTheSoil(bool high, bool ditch)
        {
            var model = new TestDike { Ditch = ditch }.Build();
            model.IsSpencer = true;
            model.AutoGenerateGeneticSpencer = true;
            model.SlipPlanePosition = high ? SlipPlanePosition.High : SlipPlanePosition.Low;

            model.UpdateAutomaticDefinitions();

            Assert.Equal(2, model.SlipPlanes.Count);
            var surface = model.SurfaceLine2.Geometry;
            foreach (var point in model.SlipPlanes.SelectMany(s => s.CalcPoints))
            {
                // Every slip-plane point must lie within the profile width of 0 to 60. In height
                // it must lie between -10 and the surface, with a 1e-6 margin for rounding.
                Assert.InRange(point.X, 0, 60);
                Assert.InRange(point.Z, -10, surface.GetZatX(point.X) + 1e-6);
            }

            // More than two points means each plane is a polyline, not a single straight segment.
            Assert.All(model.SlipPlanes, s => Assert.True(s.CalcPoints.Count > 2));
        }

        [Fact]
        public void UpdateAutomaticDefinitions_PointsOutOfOrder_LeavesGridAndEmptiesWaternet()
        {
            var model = new TestDike().Build();
            model.UpdateAutomaticDefinitions();
            var grid = model.SlipCircle.SlipCircleGrid;
            grid.GridXLeft = -1;
            // Moving the inner toe to x 22, onto the crest before its end at 24, puts the
            // characteristic points out of order. The update must then leave the grid value of -1
            // in place and leave the phreatic line empty.
            model.CharacteristicPoints.Single(c => c.CharacteristicPointType == CharacteristicPointType.DikeToeAtPolder).GeometryPoint.X = 22;

            model.UpdateAutomaticDefinitions();

            Assert.Equal(-1, grid.GridXLeft);
            Assert.Equal(0, model.GeotechnicsData.CurrentWaternet.PhreaticLine.Count);
        }

        [Fact]
        public void UpdateAutomaticDefinitions_SpencerWithWrongShape_MakesNoSlipPlanes()
        {
            var model = new TestDike().Build();
            model.IsSpencer = true;
            model.AutoGenerateGeneticSpencer = true;
            // Raising the outer toe to level 7 puts it above the crest at 6, a shape for which no
            // slip planes are made.
            model.CharacteristicPoints.Single(c => c.CharacteristicPointType == CharacteristicPointType.DikeToeAtRiver).GeometryPoint.Z = 7;

            model.UpdateAutomaticDefinitions();

            Assert.Empty(model.SlipPlanes);
        }

        [Fact]
        public void UpdateAutomaticDefinitions_NoAquifer_DropsSlipPlanesAndEmptiesWaternet()
        {
            var model = new TestDike { Aquifer = false }.Build();
            // An empty slip plane and a head-line point are seeded first, so that the asserts can
            // see the update remove them.
            model.CreateSlipPlane(new System.Collections.Generic.List<GeometryPoint>(), false);
            model.GeotechnicsData.CurrentWaternet.HeadLine.CalcPoints.Add(new Point2D(0, 1));

            model.UpdateAutomaticDefinitions();

            Assert.Empty(model.SlipPlanes);
            Assert.Equal(0, model.GeotechnicsData.CurrentWaternet.HeadLine.Count);
        }

        [Fact]
        public void RtoCalculationgrid_OnItsOwn_FindsSurfaceAndNamesMissingPoints()
        {
            var model = new TestDike().Build();
            var generator = new RTOCalculationgrid(model);
            var circle = new SlipCircle();
            model.SearchAlgorithm = SearchAlgorithm.Genetic;
            // With the genetic search, CreateGrid leaves GridXRight at 0. With the grid search, it
            // sets GridXRight to the inner toe at 34.
            generator.CreateGrid(model);
            Assert.Equal(0, model.SlipCircle.SlipCircleGrid.GridXRight);
            model.SearchAlgorithm = SearchAlgorithm.GridSearch;
            generator.CreateGrid(model);
            Assert.Equal(34, model.SlipCircle.SlipCircleGrid.GridXRight);

            // UpdateBishopGrid fills the separate circle passed in, giving the same right edge as
            // the model grid.
            generator.UpdateBishopGrid(circle);
            generator.CreateZone(model);
            generator.GenerateSpencerSlipPlanes(model);

            Assert.Equal(34, circle.SlipCircleGrid.GridXRight);
            // From x 24 the surface falls 6 m over 10 m, so level 3 is reached halfway, at x 29.
            Assert.Equal(29, generator.FindXAtSurface(24, 3), 6);
            Assert.Equal(29, model.SlipPlaneConstraints.XEntryMax, 6);
            Assert.Equal(2, model.SlipPlanes.Count);
            Assert.Empty(generator.Validate(model));

            model.SurfaceLine2.CharacteristicPoints.RemoveAll(c => c.CharacteristicPointType == CharacteristicPointType.DikeToeAtPolder);
            // Removing DikeToeAtPolder turns a clean validation into a single error about the grid
            // points.
            var result = Assert.Single(generator.Validate(model));
            Assert.Equal(ValidationResultType.Error, result.MessageType);
            Assert.Equal("Not all characteristic points that the automatic grid needs are marked.", result.Text);
        }

        [Fact]
        public void RtoCalculationgrid_SpencerMissingSurfaceLevelInside_NamesSlipPlanePoints()
        {
            var model = new TestDike().Build();
            model.IsSpencer = true;
            model.AutoGenerateGeneticSpencer = true;
            // Only SurfaceLevelInside is removed. The grid still validates, so the single error
            // names the slip-plane points.
            model.SurfaceLine2.CharacteristicPoints.RemoveAll(c => c.CharacteristicPointType == CharacteristicPointType.SurfaceLevelInside);

            var result = Assert.Single(new RTOCalculationgrid(model).Validate(model));

            Assert.Equal("Not all characteristic points that the automatic slip planes need are marked.", result.Text);
        }

        [Fact]
        public void RtoCalculationgrid_UpdateBishopGridWithoutSurfaceLine_Throws()
        {
            var generator = new RTOCalculationgrid { SurfaceLine = null };

            // A null circle is checked before the surface line. Only with a circle given does the
            // missing surface line raise InvalidOperationException with its message.
            Assert.Throws<System.ArgumentNullException>(() => generator.UpdateBishopGrid(null));
            var exception = Assert.Throws<System.InvalidOperationException>(() => generator.UpdateBishopGrid(new SlipCircle()));
            Assert.Equal("The grid can not be generated without a surface line.", exception.Message);
        }
    }
}
