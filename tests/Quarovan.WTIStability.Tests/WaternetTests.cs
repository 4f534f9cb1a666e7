/*
 * Tests the automatic waternet built from the TestDike water levels, and the uplift calculator
 * that reads it. UpdateAutomaticDefinitions is called before any waternet is read. The second test
 * calls it twice, so it also checks that a later call replaces lines from an earlier one and fills
 * the daily waternet from LocationDaily.
 */
using System.Linq;
using Quarovan.WaternetCreator;
using Quarovan.WTIStability.Data.Geo;
using Xunit;

namespace Quarovan.WTIStability.Tests
{
    public class WaternetTests
    {
        [Fact]
        public void UpdateAutomaticDefinitions_AutomaticLocation_MakesPhreaticAndHeadLine()
        {
            var model = new TestDike().Build();

            model.UpdateAutomaticDefinitions();

            var waternet = model.GeotechnicsData.CurrentWaternet;
            var surface = model.SurfaceLine2.Geometry;
            // 50/3 is where the outer slope from (10, 0) to (20, 6) reaches the river level: 0.6 ×
            // (x - 10) = 4 gives x = 16.67.
            Assert.Equal(4, waternet.PhreaticLine.GetZatX(50.0 / 3), 6);
            Assert.Equal(4, waternet.PhreaticLine.GetZatX(5), 6);
            Assert.Equal(-0.5, waternet.PhreaticLine.GetZatX(34), 6);
            Assert.Equal(-0.5, waternet.PhreaticLine.GetZatX(44), 6);
            Assert.Equal(-0.5, waternet.PhreaticLine.GetZatX(55), 6);
            // Through the dike body, the phreatic line may not rise above the surface line, within
            // a tolerance of 1e-9.
            Assert.All(waternet.PhreaticLine.CalcPoints.Where(p => p.X > 50.0 / 3 && p.X < 34), p => Assert.True(p.Z <= surface.GetZatX(p.X) + 1e-9));
            // The head line holds just two points, which carry the river level across the full
            // width from 0 to 60.
            Assert.Equal(new double[] { 0, 4, 60, 4 }, waternet.HeadLine.CalcPoints.SelectMany(p => new[] { p.X, p.Z }));
        }

        [Fact]
        public void UpdateAutomaticDefinitions_LevelMissing_EmptiesWaternet_AndDailyWaternetIsMadeToo()
        {
            var model = new TestDike().Build();
            model.UpdateAutomaticDefinitions();
            model.Location.WaterLevelRiver = double.NaN;
            model.LocationDaily = new StabilityLocation { WaternetCreationMode = WaternetCreationMode.Automatic, WaterLevelRiver = 2, WaterLevelPolder = -1 };
            model.GeotechnicsData.CurrentWaternetDaily = new Waternet();

            model.UpdateAutomaticDefinitions();

            // With a NaN river level, the phreatic line is left without points.
            Assert.Equal(0, model.GeotechnicsData.CurrentWaternet.PhreaticLine.Count);
            Assert.Equal(2, model.GeotechnicsData.CurrentWaternetDaily.HeadLine.GetZatX(30));
            Assert.Equal(-1, model.GeotechnicsData.CurrentWaternetDaily.PhreaticLine.GetZatX(55));
        }

        [Fact]
        public void UpliftCalculator_BehindTheDike_IsSoilWeightOverWaterPressure()
        {
            // Without the ditch, the surface at x 40 lies flat at 0.
            var model = new TestDike { Ditch = false }.Build();
            model.UpdateAutomaticDefinitions();
            var calculator = new UpliftCalculator { SoilProfile2D = model.SoilProfile, Waternet = model.GeotechnicsData.CurrentWaternet };

            // Cover 0 to -3 with the phreatic line at -0.5: 0.5 x 14 + 2.5 x 16 = 47 kN/m2 over
            // 9.81 x (4 - -3) = 68.67 kN/m2.
            double potential = calculator.DetermineUpliftPotentialAtXAtTopOfHighestAquiferFromA2DProfile(40);

            // 47 / 68.67 is about 0.684, checked to 9 decimals.
            Assert.Equal(47 / (9.81 * 7), potential, 9);
            // x 70 lies right of the profile's edge at 60, so the result is NaN.
            Assert.True(double.IsNaN(calculator.DetermineUpliftPotentialAtXAtTopOfHighestAquiferFromA2DProfile(70)));
        }
    }
}
