/*
 * Checks the validation of pre-consolidation stresses, which is needed when a layer uses the
 * undrained shear-strength model. A shared helper makes the clay cover of the test dike undrained.
 * Each test then leaves the stress list empty, fills it with faulty stresses or removes the soil
 * of a layer, and compares the results with the expected messages and types.
 */
using System.Linq;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Xunit;

namespace Quarovan.WTIStability.Tests
{
    public class PreConsolidationStressTests
    {
        /// <summary>
        /// Switching the clay cover to undrained makes the stresses required, which is what
        /// triggers every check below.
        /// </summary>
        private static StabilityModel UndrainedCover()
        {
            var model = new TestDike().Build();
            TestDike.Layer(model, "Clay cover").Soil.ShearStrengthModel = ShearStrengthModel.Undrained;
            return model;
        }

        [Fact]
        public void Validate_UndrainedLayerWithoutStresses_WarnsThatThereIsNoData()
        {
            var model = UndrainedCover();

            var result = Assert.Single(new PreConsolidationStressListValidator(model).Validate());

            Assert.Equal(ValidationResultType.Warning, result.MessageType);
            Assert.Equal("Profile Test dike has no pre-consolidation stresses, which its undrained layers need.", result.Text);
            // The result names the stress list property as the invalid one.
            Assert.Equal("PreconsolidationStresses", result.InvalidProperties.Single());
        }

        [Fact]
        public void Validate_StressesAboveTheSurfaceOnABoundaryOrWithoutValue_AreEachReported()
        {
            var model = UndrainedCover();
            var stresses = model.SoilProfile.PreconsolidationStresses;
            // At x 40 the surface is at 0, so z 2 lies above it. z -3 is a layer top, and the NaN
            // value counts as missing.
            stresses.Add(new PreConsolidationStress { X = 40, Z = 2, StressValue = 50 });
            stresses.Add(new PreConsolidationStress { X = 40, Z = -3, StressValue = 50 });
            stresses.Add(new PreConsolidationStress { X = 40, Z = -1, StressValue = double.NaN });

            var texts = Validator.Validate(model).Select(r => r.Text).ToList();

            Assert.Contains("A pre-consolidation stress of profile Test dike lies above the surface line.", texts);
            Assert.Contains("A pre-consolidation stress of profile Test dike lies on a layer boundary.", texts);
            Assert.Contains("The pre-consolidation stress at (40, -1) has no value.", texts);
            // Once the list has entries, the no-data warning is gone, even if every entry is
            // faulty.
            Assert.DoesNotContain(texts, t => t.StartsWith("Profile Test dike has no"));
        }

        [Fact]
        public void Validate_LayerWithoutSoil_CannotBeChecked()
        {
            var model = UndrainedCover();
            // A layer without soil makes the check itself fail, which gives an error rather than a
            // warning.
            TestDike.Layer(model, "Sand").Soil = null;

            var result = Assert.Single(new PreConsolidationStressListValidator(model).Validate());

            Assert.Equal(ValidationResultType.Error, result.MessageType);
            Assert.StartsWith("The pre-consolidation stresses of profile Test dike can not be checked", result.Text);
        }
    }
}
