/*
 * Defines a slip curve made of slices, plus a variant with two circles joined by a horizontal
 * part. SlidingCurve holds the slices, the safety factor, the end points and a maximum slice
 * width, and it updates strength values in slices picked by index. SetSliceIndices should run
 * after slices are added or reordered, because the Index values, and so the slice names, follow
 * list order. SlidingDualCircle stores the centers, radii, forces and moments of its active and
 * passive circles. It also finds and caches the slice indices where the horizontal part between
 * the two centers begins and ends.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Quarovan.WaternetCreator;
using Quarovan.WTIStability.Data;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data.Standard.Logging;

namespace Quarovan.WTIStability
{
    using System;

    public class SlidingCurve : GeometryObject
    {
        /// <summary>
        /// Read-only reference, so callers change the contents through Slices but never replace the
        /// list itself.
        /// </summary>
        private readonly List<Slice> slices = new List<Slice>();

        private double safetyFactor;

        public double SafetyFactor
        {
            get { return safetyFactor; }
            set { safetyFactor = value; }
        }

        public IList<Slice> Slices
        {
            get { return slices; }
        }

        public Point2D LeftPoint { get; set; }
        public Point2D RightPoint { get; set; }

        public double MaximumSliceWidth { get; set; }

        /// <summary>
        /// Sorts the slices in ascending TopLeftX order, using Slice.CompareTo, and then numbers
        /// them 0..Count-1. List.Sort is not stable, so slices with the same TopLeftX may end up in
        /// any order relative to each other.
        /// </summary>
        public void SetSliceIndices()
        {
            slices.Sort();
            for (var i = 0; i < slices.Count; i++)
            {
                slices[i].Index = i;
            }
        }

        /// <summary>
        /// Sets the same phi on each listed slice. Indices outside 0..Count-1, and null entries,
        /// are skipped without error. Duplicate indices just assign the value again. A null
        /// sliceIndexes list throws on Count.
        /// </summary>
        public void UpdatePhiInSlices(double aNewmValue, List<int> sliceIndexes)
        {
            for (int i = 0; i < sliceIndexes.Count; i++)
            {
                var index = sliceIndexes[i];
                if (index >= 0 && index < Slices.Count && Slices[index] != null)
                    Slices[index].Phi = aNewmValue;
            }
        }

        /// <summary>
        /// Works the same way as UpdatePhiInSlices, but sets Cohesion.
        /// </summary>
        public void UpdateCohesioniInSlices(double aNewmValue, List<int> sliceIndexes)
        {
            for (int i = 0; i < sliceIndexes.Count; i++)
            {
                var index = sliceIndexes[i];
                if (index >= 0 && index < Slices.Count && Slices[index] != null)
                    Slices[index].Cohesion= aNewmValue;
            }
        }

    }

    public class SlidingDualCircle : SlidingCurve
    {
        [UnitAttribute(UnitType.XarcForce)]
        public double ActiveForce0 { get; set; }
        [UnitAttribute(UnitType.XarcForce)]
        public double PassiveForce0 { get; set; }
        [UnitAttribute(UnitType.XarcForce)]
        public double HorizontalForce0 { get; set; }
        [UnitAttribute(UnitType.XarcForce)]
        public double ActiveForce { get; set; }
        [UnitAttribute(UnitType.XarcForce)]
        public double PassiveForce { get; set; }
        [UnitAttribute(UnitType.XarcForce)]
        public double HorizontalForce { get; set; }

        [UnitAttribute(UnitType.Moment)]
        public double DrivingMomentActive { get; set; }

        [UnitAttribute(UnitType.Moment)]
        public double ResistingMomentActive { get; set; }

        [UnitAttribute(UnitType.Moment)]
        public double DrivingMomentPassive { get; set; }

        [UnitAttribute(UnitType.Moment)]
        public double ResistingMomentPassive { get; set; }

        [UnitAttribute(UnitType.X)]
        public double ActiveCircleCenterX
        {
            get { return activeCircle.X; }
        }
    
        [UnitAttribute(UnitType.X)]
        public double ActiveCircleCenterY
        {
            get { return activeCircle.Z; }
        }
        [UnitAttribute(UnitType.X)]
        public double ActiveRadius { get; set; }

        [UnitAttribute(UnitType.X)]
        public double PassiveCircleCenterX
        {
            get { return passiveCircle.X; }
        }

        [UnitAttribute(UnitType.X)]
        public double PassiveCircleCenterY
        {
            get { return passiveCircle.Z; }
        }

        [UnitAttribute(UnitType.X)]
        public double PassiveRadius { get; set; }

        public GeometryPoint ActiveCircle
        {
            get { return activeCircle; }
            set { activeCircle = value; }
        }
        public GeometryPoint PassiveCircle
        {
            get { return passiveCircle; }
            set { passiveCircle = value; }
        }

        /// <summary>
        /// Created here so the center getters can read X and Z before any circle is assigned.
        /// </summary>
        private GeometryPoint activeCircle = new GeometryPoint();
        private GeometryPoint passiveCircle = new GeometryPoint();
        private double tangentLine;

        public double TangentLine
        {
            get { return tangentLine; }
            set { tangentLine = value; }
        }

        /// <summary>
        /// Вытянутое название для удобства. 
        /// </summary>
        [XmlIgnore]
        public override string Name
        {
            get
            {
                // Shows the active center, the active circle bottom (center Z minus the radius)
                // and the passive center.
                return String.Format("({0:F3}, {1:F3}) / {2:F3} / ({3:F3}, {4:F3})", ActiveCircleCenterX, ActiveCircleCenterY, ActiveCircleCenterY - ActiveRadius, PassiveCircleCenterX, PassiveCircleCenterY);
            }
            set
            {
                base.Name = value;
            }
        }

        private bool leftCircleIsActive = true;

        public bool LeftCircleIsActive
        {
            get { return leftCircleIsActive; }
            set { leftCircleIsActive = value; }
        }

        /// <summary>
        /// A value of -1 means not yet computed. The first read of either number fills both
        /// numbers, and later reads return the cached value without checking Slices or the centers
        /// again.
        /// </summary>
        private int leftNumber = -1;
        public int LeftNumber
        {
            get
            {
                if (leftNumber == -1)
                {
                    UpdateHorizontalPart();
                }
                return leftNumber;
            }
        }

        private int rightNumber = -1;
        public int RightNumber
        {
            get
            {
                // With no slices, rightNumber is set to Count-1 = -1. It then stays at the
                // sentinel, so each read rescans and returns -1.
                if (rightNumber == -1)
                {
                    UpdateHorizontalPart();
                }
                return rightNumber;
            }
        }


        private void UpdateHorizontalPart()
        {
            double left;
            double right;

            double xP = this.PassiveCircle.X;
            double xA = this.ActiveCircle.X;
            // The center with the smaller X becomes left. The CAlmostZero margin sends nearly
            // equal X values down the first branch.
            if (xA < xP + Constants.CAlmostZero)
            {
                left = xA;
                right = xP;
            }
            else
            {
                left = xP;
                right = xA;
            }
            // These defaults (the first and last slice) are kept when no slice edge matches within
            // 1e-3.
            leftNumber = 0;
            rightNumber = this.Slices.Count - 1;
            // Later matches overwrite earlier ones. Example: centers at x=10 and x=20, with slices
            // [8,10], [10,15], [15,20] and [20,22]. leftNumber becomes 0, the slice ending at 10,
            // and rightNumber becomes 3, the slice starting at 20.
            for (int i = 0; i < this.Slices.Count; i++)
            {
                if (Math.Abs(left - this.Slices[i].TopRightX) < 1e-3)
                {
                    leftNumber = i;
                }
                if (Math.Abs(right - this.Slices[i].TopLeftX) < 1e-3)
                {
                    rightNumber = i;
                }
            }
        }

    }
}
