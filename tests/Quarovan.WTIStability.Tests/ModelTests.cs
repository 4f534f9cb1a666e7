/*
 * Checks smaller behaviours of StabilityModel and the objects tied to it: slip-plane naming and
 * point ownership, the consolidation matrix, the model option and search algorithm, the surface
 * line taken from the geometry, the location view, disposal and 1D profiles. Most tests start from
 * the dike that TestDike builds. The expected numbers, such as the surface points and the layer
 * tops at the crest, describe that dike, and other test classes rely on them.
 */
using System.Collections.Generic;
using System.Linq;
using Quarovan.WTIStability.Data.Geo;
using Xunit;

namespace Quarovan.WTIStability.Tests
{
    public class ModelTests
    {
        [Fact]
        public void CreateSlipPlane_NamesThePlaneAndOwnsItsPoints()
        {
            var model = new StabilityModel();
            var points = new List<GeometryPoint> { new GeometryPoint { X = 1 }, new GeometryPoint { X = 2 } };

            // An empty plane is made first, so the second plane is named with the running count 2.
            model.CreateSlipPlane(new List<GeometryPoint>(), false);
            var slipPlane = model.CreateSlipPlane(points, false);

            Assert.Equal("Slip plane 2", slipPlane.Name);
            Assert.Equal(points, slipPlane.Points);
            // Each point handed in gets the new slip plane as its owner.
            Assert.All(points, p => Assert.Same(slipPlane, p.Owner));
            Assert.Equal(2, model.SlipPlanes.Count);
        }

        [Fact]
        public void ConsolidationMatrix_HoldsTheLoadAndEveryLayer_AndTakesANewLoadAndValues()
        {
            var model = new TestDike().Build();
            var layers = model.SoilProfile.Surfaces.Cast<object>().ToList();

            var matrix = model.ConsolidationMatrix;
            // The load comes first in the consolidators, followed by every layer. The layers alone
            // are the consolidated items.
            Assert.Equal(new object[] { model.ConsolidationLoad }.Concat(layers), matrix.Consolidators);
            Assert.Equal(layers, matrix.Consolidated);

            var oldLoad = model.ConsolidationLoad;
            model.ConsolidationLoad = new UniformLoad { Name = "Traffic" };
            // Setting the same pair twice keeps one value, the last one, 0.8. The new load
            // replaces the old one in the matrix.
            matrix.SetConsolidation(model.ConsolidationLoad, layers[0], 0.5);
            matrix.SetConsolidation(model.ConsolidationLoad, layers[0], 0.8);

            Assert.DoesNotContain(oldLoad, matrix.Consolidators);
            Assert.Contains(model.ConsolidationLoad, matrix.Consolidators);
            Assert.Equal(0.8, Assert.Single(model.XmlConsolidationValues).Value);

            // After the profile is replaced, the stored value moves to the first layer of the new
            // profile.
            model.SoilProfile = new TestDike().Build().SoilProfile;
            var value = Assert.Single(model.ConsolidationMatrix.ConsolidationValues);
            Assert.Equal(new object[] { model.ConsolidationLoad, model.SoilProfile.Surfaces[0], 0.8 }, new[] { value.Consolidator, value.Consolidated, value.Value });
        }

        [Fact]
        public void IsCuCalculatedUsed_TellsAProfileWithACuCalculatedSoil()
        {
            var model = new TestDike().Build();
            Assert.False(model.IsCuCalculatedUsed());

            TestDike.Layer(model, "Clay cover").Soil.ShearStrengthModel = ShearStrengthModel.CuCalculated;

            Assert.True(model.IsCuCalculatedUsed());
        }

        [Fact]
        public void ModelOption_IsHandedToSoilModelAndUpliftVan()
        {
            var model = new StabilityModel();

            model.IsUpliftVan = true;

            Assert.Equal(ModelOptions.UpliftVan, model.ModelOption);
            Assert.Equal(ModelOptions.UpliftVan, model.SoilModel.ModelOption);
            Assert.Equal(ModelOptions.UpliftVan, model.SlipPlaneUpliftVan.ModelOption);
        }

        [Fact]
        public void SearchAlgorithm_ForAnOptionWithoutItsOwn_IsGridSearch()
        {
            // The genetic search is not kept for the bishopNormalAndUpliftVan option, and the
            // model reports the grid search instead.
            var model = new StabilityModel { SearchAlgorithm = SearchAlgorithm.Genetic, ModelOption = ModelOptions.bishopNormalAndUpliftVan };

            Assert.Equal(SearchAlgorithm.GridSearch, model.SearchAlgorithm);
        }

        [Fact]
        public void SurfaceLine2_IsFilledFromTheTopOfTheGeometry()
        {
            var model = new TestDike().Build();

            var line = model.SurfaceLine2.Geometry;

            Assert.Equal(new double[] { 0, 10, 20, 24, 34, 42, 43.5, 45.5, 47, 60 }, line.CalcPoints.Select(p => p.X));
            Assert.Equal(new double[] { 0, 0, 6, 6, 0, 0, -1.5, -1.5, 0, 0 }, line.CalcPoints.Select(p => p.Z));
            // x 29 lies halfway down the inner slope from (24, 6) to (34, 0), so the level there
            // is 3.
            Assert.Equal(3.0, line.GetZatX(29), 6);
        }

        [Fact]
        public void StabilityLocation_TakesItsDataFromTheModel_AndIsNamed()
        {
            var model = new TestDike().Build();
            var location = model.Location;

            Assert.Same(model.SoilProfile, location.SoilProfile2D);
            Assert.Same(model.SurfaceLine2, location.Surfaceline);
            Assert.True(location.Inwards);
            // Inwards is not stored on the location. It follows the model's GridOrientation at
            // each read.
            model.GridOrientation = GridOrientation.Outwards;
            Assert.False(location.Inwards);
            Assert.Equal("Stability location", location.ToString());
        }

        [Fact]
        public void Dispose_LetsGoOfProfileAndWaterData()
        {
            var model = new TestDike().Build();
            var waterData = model.GeotechnicsData;

            model.Dispose();

            Assert.Null(model.SoilProfile);
            Assert.Null(waterData.CurrentWaternet);
        }

        [Fact]
        public void GetSoilProfile1D_GivesTheLayersTopDown_AndTheBottomAquifer()
        {
            var profile = new TestDike().Build().SoilProfile;

            // At the crest, x 22, the layer tops are 6, 0 and -3, and the bottom aquifer starts at
            // -3. At x 70, past the profile end at 60, the profile has no layers.
            var atCrest = profile.GetSoilProfile1D(22);

            Assert.Equal(new double[] { 6, 0, -3 }, atCrest.Layers.Select(l => l.TopLevel));
            Assert.Equal(-3, atCrest.BottomAquiferLayer.TopLevel);
            Assert.True(atCrest.BottomAquiferLayer.IsAquifer);
            Assert.Equal(0, profile.GetSoilProfile1D(70).LayerCount);
        }
    }
}
