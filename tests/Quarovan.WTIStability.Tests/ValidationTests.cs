/*
 * Tests Validator.Validate on the TestDike model: each test starts from the default dike, breaks
 * one part of it, and checks the text and type of the message that results. Several tests also
 * check, through GetErrorList, what the model holds for a single object: the invalid property
 * names and message IDs kept for a load, a slip plane point, the slip circle or the Uplift-Van
 * settings. Message texts are compared exactly, including trailing spaces and double spaces.
 */
using System.Collections.Generic;
using System.Linq;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Xunit;

namespace Quarovan.WTIStability.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void Validate_Model_GivesReadableMessagesOfSoilAndWaternet()
        {
            var model = new TestDike().Build();
            // The unchanged dike must give no messages at all, so every message below comes from
            // the two changes that follow.
            Assert.Empty(Validator.Validate(model));
            // 95 exceeds the upper bound of 89 that the expected message names.
            TestDike.Layer(model, "Clay dike").Soil.FrictionAngle = 95;
            model.GeotechnicsData.CurrentWaternet = null;

            var results = Validator.Validate(model);

            Assert.Contains(results, r => r.MessageType == ValidationResultType.ValidationError && r.Text == "Clay dike: Friction angle is 95, above the upper bound of 89.");
            Assert.Contains(results, r => r.MessageType == ValidationResultType.Warning && r.Text == "The waternet is missing.");
        }

        [Fact]
        public void Validate_SpencerWithoutSlipPlanes_SaysSo()
        {
            var model = new TestDike().Build();
            model.IsSpencer = true;

            // Spencer needs slip planes, and the default dike has none.
            Assert.Contains(Validator.Validate(model), r => r.Text == "No slip planes are defined.");
        }

        [Fact]
        public void Validate_UniformLoadLeftOfTheGeometry_IsReportedAndHeldForTheLoad()
        {
            var model = new TestDike().Build();
            // XStart -5 lies left of the geometry's left edge at 0, while XEnd 20 is inside, so
            // only XStart is reported.
            var load = new UniformLoad { Name = "Load 1", XStart = -5, XEnd = 20 };
            model.UniformLoads.Add(load);

            var results = Validator.Validate(model);

            Assert.Contains(results, r => r.Text == "Load 1: the value of XStart is outside the geometry limits (0 Meter - 60 Meter )");
            // The error kept for the load names the property and the ID apart from the message
            // text.
            var held = Assert.Single(model.GetErrorList(load));
            Assert.Equal(new[] { "XStart" }, held.InvalidProperties);
            Assert.Equal(new[] { "LessThanMin" }, held.ID);
        }

        [Fact]
        public void Validate_SlipPlanePointOutsideTheProfile_WarnsForThePlaneAndHoldsThePoint()
        {
            var model = new TestDike().Build();
            model.IsSpencer = true;
            var outside = new GeometryPoint { X = -5, Z = 0 };
            // The first plane starts at x -5, left of the geometry.
            var slipPlane = model.CreateSlipPlane(new List<GeometryPoint> { outside, new GeometryPoint { X = 30, Z = -2 } }, true);
            // The second plane ends at (40, -1), a metre below the surface, which lies at 0
            // between the dike toe at 34 and the ditch at 42.
            model.CreateSlipPlane(new List<GeometryPoint> { new GeometryPoint { X = 20, Z = 6 }, new GeometryPoint { X = 40, Z = -1 } }, true);
            // ValidateSlipPlane on its own already gives the warning; Validate below is expected
            // to report it exactly once.
            Assert.Contains(model.ValidateSlipPlane(), r => r.Text == "The slip plane lies partly outside the profile.");

            var results = Validator.Validate(model);

            var warning = Assert.Single(results, r => r.Text == "The slip plane lies partly outside the profile.");
            // The warning's subject is the first plane object itself.
            Assert.Same(slipPlane, warning.Subject);
            Assert.Single(results, r => r.Text == "The last point of the slip plane is not on the surface.");
            // The point outside the profile also gets its own entry, with ID LessThanMin.
            Assert.Contains(model.GetErrorList(outside), r => r.Subject == outside && r.ID.Contains("LessThanMin"));
        }

        [Fact]
        public void Validate_ManualGridOutOfReachOfTheSurface_ReportsCircleChecks()
        {
            var model = new TestDike().Build();
            model.SlipCircle.Auto = false;
            var grid = model.SlipCircle.SlipCircleGrid;
            grid.GridXLeft = 24;
            grid.GridXRight = 34;
            // A 3 by 3 grid of circle centres between x 24 and 34, with 3 tangent lines.
            grid.GridXNumber = 3;
            grid.GridZNumber = 3;
            var tangentLine = model.SlipCircle.SlipCircleTangentLine;
            tangentLine.TangentLineNumber = 3;
            const string noIntersection = "No slip circle of the grid meets the surface line twice.";
            const string notWithinGeometry = "Not every slip circle of the grid meets the surface line within the geometry.";

            // Radii run from 5 (7 - 2) to 19 (16 - -3); 24 - 19 = 5 and 34 + 19 = 53 stay within 0
            // to 60, so neither circle message is expected.
            grid.GridZBottom = 7;
            grid.GridZTop = 16;
            tangentLine.TangentLineZTop = 2;
            tangentLine.TangentLineZBottom = -3;
            Assert.DoesNotContain(Validator.Validate(model), r => r.Text == noIntersection || r.Text == notWithinGeometry);

            // The lowest centre at 7 now reaches a radius of 37 (7 - -30), and 24 - 37 = -13
            // passes the left edge at 0, hence the warning.
            tangentLine.TangentLineZBottom = -30;
            Assert.Contains(Validator.Validate(model), r => r.MessageType == ValidationResultType.Warning && r.Text == notWithinGeometry);

            // Centres at 30 to 40 with every tangent line at 25 give circles whose lowest point is
            // 25, well above the crest at 6, so no circle reaches the surface.
            grid.GridZBottom = 30;
            grid.GridZTop = 40;
            tangentLine.TangentLineZTop = 25;
            tangentLine.TangentLineZBottom = 25;
            var results = Validator.Validate(model);
            Assert.Contains(results, r => r.MessageType == ValidationResultType.ValidationError && r.Text == noIntersection);
            // Both tangent-line heights lie outside the vertical range of the geometry, from its
            // bottom at -10 to the crest at 6.
            Assert.Contains(results, r => r.Text.EndsWith("the value of TangentLineZTop is outside the geometry limits (-10 Meter -  6 Meter )"));
            Assert.Equal(new[] { "TangentLineZTop", "TangentLineZBottom" }, Assert.Single(model.GetErrorList(model.SlipCircle)).InvalidProperties);
        }

        [Fact]
        public void Validate_ManualUpliftVanGrids_ReportsGridAndTangentLineFaults()
        {
            var model = new TestDike().Build();
            model.IsUpliftVan = true;
            model.SlipCircle.Auto = false;
            var upliftVan = model.SlipPlaneUpliftVan;
            // The right grid's left X of 50 exceeds its right X of 40.
            upliftVan.SlipPlaneRightGrid.GridXLeft = 50;
            upliftVan.SlipPlaneRightGrid.GridXRight = 40;
            upliftVan.SlipPlaneRightGrid.GridXNumber = 2;
            upliftVan.SlipPlaneRightGrid.GridZNumber = 2;
            // NaN as a coordinate gives the not-a-number message.
            upliftVan.SlipPlaneLeftGrid.GridXLeft = double.NaN;
            upliftVan.SlipPlaneLeftGrid.GridXNumber = 2;
            upliftVan.SlipPlaneLeftGrid.GridZNumber = 2;
            // A bottom of 1 above a top of 0 gives the ordering message; the tangent-line count is
            // not set, and the test expects it to be reported as 0.
            upliftVan.SlipPlaneTangentLine.TangentLineZBottom = 1;
            upliftVan.SlipPlaneTangentLine.TangentLineZTop = 0;

            var texts = Validator.Validate(model).Select(r => r.Text).ToList();

            Assert.Contains("Right grid left X is greater than Right grid right X ", texts);
            Assert.Contains("Left grid left X is not a number.", texts);
            Assert.Contains("Number of tangent lines is 0, below the lower bound of 1.", texts);
            Assert.Contains("Tangent line bottom is greater than tangent line top ", texts);
            // Two entries are held for the Uplift-Van settings object.
            Assert.Equal(2, model.GetErrorList(upliftVan).Count());
        }

        [Fact]
        public void Validate_ManualUpliftVanGrids_MeasureEachRadiusFromItsOwnGridTop()
        {
            var model = new TestDike().Build();
            model.IsUpliftVan = true;
            model.SlipCircle.Auto = false;
            // The slip-circle grid top is raised to 40, but the left uplift-van grid keeps its own
            // top of 8, which gives an 11 m radius (8 - -3), and the right grid keeps a top of 4.
            model.SlipCircle.SlipCircleGrid.GridZTop = 40;
            var upliftVan = model.SlipPlaneUpliftVan;
            upliftVan.SlipPlaneLeftGrid.GridXLeft = 24;
            upliftVan.SlipPlaneLeftGrid.GridZTop = 8;
            upliftVan.SlipPlaneRightGrid.GridXRight = 55;
            upliftVan.SlipPlaneRightGrid.GridZTop = 4;
            upliftVan.SlipPlaneTangentLine.TangentLineZBottom = -3;

            // Only the right grid's circles, 7 m in radius, reach past the right edge 6.4 m away.
            Assert.Single(Validator.Validate(model), r => r.Text == "Not every slip circle of the grid meets the surface line within the geometry.");
        }
    }
}
