/*
 * Checks slice arithmetic and the numbering and naming of slices on sliding curves. One test
 * traces a single slice through the norm, force, moment and inter-slice steps in their set order.
 * The others build SlidingCircle and SlidingDualCircle objects from hand-placed slices and check
 * index sorting, range-checked updates, the choice of slices at the circle centres and the names.
 */
using System.Collections.Generic;
using System.Linq;
using Quarovan.WTIStability.Data.Geo;
using Xunit;

namespace Quarovan.WTIStability.Tests
{
    public class SliceTests
    {
        [Fact]
        public void DetermineForces_SlopingSlice_GivesNormForceMomentAndRightInterSliceForce()
        {
            // Bottom falls 2 over a width of 2 (45 degrees); phi 45 reduced by safety 2.
            var slice = new Slice
            {
                TopLeftX = 0, TopRightX = 2, TopLeftZ = 5, TopRightZ = 5,
                BottomLeftX = 0, BottomRightX = 2, BottomLeftZ = 0, BottomRightZ = -2,
                Phi = 45, TmpSafety = 2, Cohesion = 10, Weight = 80, ExternalLoad = 20,
                PoreOnSurface = 3, TotalPorePressure = 5, HPoreOnSurface = 4,
                ResultantAngle = 0.1, LeftForce = 10, LeftForceY = 0.5
            };

            // The four steps run in this order, each step using the results of the previous ones.
            slice.DetermineResultantNorm();
            slice.DetermineResultantForce();
            slice.DetermineResultantMoment();
            slice.DetermineInterSliceForces();

            Assert.Equal(27.8782, slice.ResultantForce, 3);
            Assert.Equal(24.0, slice.ResultantMoment, 6);
            // The right force is the left force 10 plus the resultant force 27.8782. Its angle is
            // the resultant angle, 0.1.
            Assert.Equal(37.8782, slice.RightForce, 3);
            Assert.Equal(-0.0940, slice.RightForceY, 3);
            Assert.Equal(0.1, slice.RightForceAngle, 6);
            // The bottom drops 2 over a width of 2, so the arc length is √(2² + 2²) ≈ 2.828.
            Assert.Equal(2.828, slice.ArcLength, 3);
        }

        [Fact]
        public void SlidingCurve_SetSliceIndicesSortsByLeftX_AndUpdatesSkipIndexesOutOfRange()
        {
            var curve = new SlidingCircle();
            curve.Slices.Add(new Slice { TopLeftX = 4, TopRightX = 6 });
            curve.Slices.Add(new Slice { TopLeftX = 0, TopRightX = 2 });
            curve.Slices.Add(new Slice { TopLeftX = 2, TopRightX = 4 });

            curve.SetSliceIndices();
            // Only index 1 is in range. Indices 5 and -1 are skipped without error.
            curve.UpdatePhiInSlices(30, new List<int> { 1, 5, -1 });
            curve.UpdateCohesioniInSlices(7, new List<int> { 2 });

            Assert.Equal(new double[] { 0, 2, 4 }, curve.Slices.Select(s => s.TopLeftX));
            Assert.Equal(new[] { 0, 1, 2 }, curve.Slices.Select(s => s.Index));
            // Indices count from 0, and names count from 1.
            Assert.Equal("Slice 3", curve.Slices[2].Name);
            Assert.Equal(new double[] { 0, 30, 0 }, curve.Slices.Select(s => s.Phi));
            Assert.Equal(new double[] { 0, 0, 7 }, curve.Slices.Select(s => s.Cohesion));
        }

        [Fact]
        public void SlidingDualCircle_NumbersTheSlicesAtBothCentres_AndNamesBothCircles()
        {
            var dual = new SlidingDualCircle
            {
                ActiveCircle = new GeometryPoint { X = 10, Z = 5 },
                PassiveCircle = new GeometryPoint { X = 20, Z = 5 },
                ActiveRadius = 3
            };
            for (int i = 0; i < 6; i++)
            {
                // Six slices 5 m wide cover x 0 to 30.
                dual.Slices.Add(new Slice { TopLeftX = 5 * i, TopRightX = 5 * (i + 1) });
            }

            // The active centre at x 10 picks slice 1 (5 to 10), which ends there. The passive
            // centre at x 20 picks slice 4 (20 to 25), which starts there.
            Assert.Equal(1, dual.LeftNumber);
            Assert.Equal(4, dual.RightNumber);
            // The middle number is the lowest level of the active circle: 5 minus the radius 3
            // gives 2.
            Assert.Equal("(10.000, 5.000) / 2.000 / (20.000, 5.000)", dual.Name);
        }

        [Fact]
        public void SlidingDualCircle_WithoutMatchingSlices_FallsBackToFirstAndLast()
        {
            // Neither centre matches a slice edge, so the first and last slices are used.
            var dual = new SlidingDualCircle { ActiveCircle = new GeometryPoint { X = 11 }, PassiveCircle = new GeometryPoint { X = 3 } };
            dual.Slices.Add(new Slice { TopLeftX = 0, TopRightX = 1 });
            dual.Slices.Add(new Slice { TopLeftX = 1, TopRightX = 2 });

            Assert.Equal(0, dual.LeftNumber);
            Assert.Equal(1, dual.RightNumber);
        }

        [Fact]
        public void SlidingCircle_Name_GivesCentreAndLowestLevel()
        {
            var circle = new SlidingCircle { Center = new GeometryPoint { X = 20, Z = 15 }, Radius = 12 };

            // 15 minus the radius 12 gives the lowest level, 3.
            Assert.Equal("(20.000, 15.000) / 3.000", circle.Name);
        }
    }
}
