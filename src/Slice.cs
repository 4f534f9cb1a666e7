using System;
using Quarovan.WaternetCreator;
using Quarovan.WTIStability.Data;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data.Standard.Logging;


namespace Quarovan.WTIStability
{
    /// <summary>
    /// A slice of a slip circle, defined between two X coordinates at the top (TopLeftX and TopRightX respectively) and two X coordinates at the bottom (BottomLeftX and BottomRightX respectively. The bottom is made up of phreatic level / bedding lines or the intersection from a sliding curve and a sliding model
    /// </summary>
    public class Slice : IComparable<Slice>
    {
        /// <summary>
        /// Phi is held in degrees; this converts it for the trigonometry below.
        /// </summary>
        private const double cDegreeToRad = (Math.PI / 180.0);
        private double cohesion;
        /// <summary>
        /// The Degree of Consolidation of this slice, which is equal to the slice's (corresponding) value of the applied Degree of Consolidation, multiplied by the load stress of the slice
        /// </summary>
        private double degreeofConsolidationPorePressure;
        /// <summary>
        /// The excess pore pressure in this slice, on the exact location of the sliding curve
        /// </summary>
        private double porePressureDueToDegreeOfConsolidationLoad;

        private double dilatancy;
        private double excessPorePressure;

        private double externalLoad;
        private double hPoreOnSurface;

        /// <summary>
        /// The horizontal quake perpendicular to the bottom-line of the slice
        /// </summary>
        private double horizontalQuakeforce;
        private double leftForce;
        private double leftForceAngle = 0.0;
        /// <summary>
        /// NaN until set. DetermineInterSliceForces reads LeftForceY, so leaving it unset yields a
        /// NaN RightForceY.
        /// </summary>
        private double leftForceY = double.NaN;

        /// <summary>
        /// The load stress of this slice, which is equal to the stress caused by the weight of soil and water above the sliding curve in this slice
        /// </summary>
        private double loadStress;
        /// <summary>
        /// The normal stress of this slice, which is equal to the total load within this slice, without the water load
        /// </summary>
        private double normalStress;

        /// <summary>
        /// The Phi value of the soil of this slice
        /// </summary>
        private double phi;
        private double piezometricPorePressure;
        /// <summary>
        /// The excess pore pressure from the applied water to the soil of this slice at the top
        /// </summary>
        private double poreOnSurface;
        private double resultantAngle;
        private double resultantForce;
        private double resultantMoment;
        private double resultantNorm;

        /// <summary>
        /// The passive force acting on the right side of the bottom line of this slice, in terms of unit length
        /// </summary>
        private double rightForce;
        private double rightForceAngle = 0.0;
        private double rightForceY = double.NaN;
        /// <summary>
        /// The soilStress of this slice.
        /// </summary>
        /// <remarks>In WTI 2017 report this value is specified</remarks>
        private double soilStress;

        private double tmpSafety;
        /// <summary>
        /// The total pore pressure above the normal of this slice
        /// </summary>
        private double totalPorePressure;
        /// <summary>
        /// The total stress of this slice, which is equal the the sum of normal stress and effective stress
        /// </summary>
        private double totalStress;
        /// <summary>
        /// The horizontal excess pore pressure from the applied water to the soil of this slice at the top
        /// </summary>
        private double vPoreOnSurface;

        /// <summary>
        /// The weight of the soil, not including loads, in this slice, above and under phreatic level and the bedding lines, in terms of unit length
        /// </summary>
        private double weight;
        private double zwaartepunt;

        /// <summary>
        /// The bottom X coordinate on the sliding curve
        /// </summary>
        public double BottomLeftX = 0.0;
        /// <summary>
        /// The bottom Z coordinate on the sliding curve
        /// </summary>
        public double BottomLeftZ = 0.0;
        /// <summary>
        /// The bottom X coordinate on the sliding curve
        /// </summary>
        public double BottomRightX = 0.0;
        /// <summary>
        /// The bottom Z coordinate on the sliding curve
        /// </summary>
        public double BottomRightZ = 0.0;
        /// <summary>
        /// The top X coordinate on the top limiting geometry
        /// </summary>
        public double TopLeftX = 0.0;
        /// <summary>
        /// The top Z coordinate on the top limiting geometry
        /// </summary>
        public double TopLeftZ = 0.0;
        /// <summary>
        /// The top X coordinate on the top limiting geometry
        /// </summary>
        public double TopRightX = 0.0;
        /// <summary>
        /// The top Z coordinate on the top limiting geometry
        /// </summary>
        public double TopRightZ = 0.0;

        /// <summary>
        /// Overconsolidation Ratio
        /// </summary>
        [UnitAttribute(UnitType.OCR)]
        public double OCR { get; set; }

        [UnitAttribute(UnitType.Stress)]
        public double POP { get; set; }

        [UnitAttribute(UnitType.Stress)]
        public double PGrens { get; set; }

        public double ResultantForce
        {
            get { return resultantForce; }
            set { resultantForce = value; }
        }

        public double ResultantMoment
        {
            get { return resultantMoment; }
            set { resultantMoment = value; }
        }

        public double TmpSafety
        {
            get { return tmpSafety; }
            set { tmpSafety = value; }
        }

        public double ResultantAngle
        {
            get { return resultantAngle; }
            set { resultantAngle = value; }
        }

        public string Name
        {
            // One-based for display: Index 0 shows as "Slice 1".
            get { return "Slice " + (Index + 1).ToString(); }
        }

        public int Index { get; set; }

        /// <summary>
        /// X coordinate of the center of this slice
        /// </summary>
        [UnitAttribute(UnitType.X)]
        public double XCenter
        {
            // Taken from the bottom X values, while Width uses the top ones.
            get { return (BottomLeftX + BottomRightX) / 2.0; }
        }
        /// <summary>
        /// Z coordinate of the top of the center of this slice
        /// </summary>
        [UnitAttribute(UnitType.Z)]
        public double ZCenterTop
        {
            get { return (TopLeftZ + TopRightZ) / 2.0; }
        }
        /// <summary>
        /// Z coordinate of the bottom of the center of this slice
        /// </summary>
        [UnitAttribute(UnitType.Z)]
        public double ZCenterBottom
        {
            get { return (BottomLeftZ + BottomRightZ) / 2.0; }
        }

        /// <summary>
        /// Angle betweeen the left top and right top point of the slice 
        /// </summary>
        [UnitAttribute(UnitType.Angle)]
        public double TopAngle
        {
            // Atan2 gives radians in (-pi, pi]. A top narrower than 0.001 in X is treated as
            // vertical (pi/2), whatever its Z difference.
            get { return Math.Abs(TopRightX - TopLeftX) < 0.001d ? Math.PI / 2.0 : Math.Atan2(TopRightZ - TopLeftZ, TopRightX - TopLeftX); }
        }

        /// <summary>
        /// Angle betweeen the left bottom and right bottom point of the slice 
        /// </summary>
        [UnitAttribute(UnitType.Angle)]
        public double BottomAngle
        {
            // Same rule as TopAngle, applied to the bottom points.
            get { return Math.Abs(BottomRightX - BottomLeftX) < 0.001d ? Math.PI / 2.0 : Math.Atan2(BottomRightZ - BottomLeftZ, BottomRightX - BottomLeftX); }
        }

        /// <summary>
        /// Length of the line between the left and right point of the bottom of the slice, representing the length of the bottom of the slice
        /// </summary>
        [UnitAttribute(UnitType.X)]
        public double ArcLength
        {
            // Combines the top width with the bottom Z rise. Example: width 2 and rise 1 give
            // sqrt(5) ≈ 2.236.
            get { return Math.Sqrt(BottomIncrement * BottomIncrement + Width * Width); }
        }

        /// <summary>
        /// Width of the slice at top-level
        /// </summary>
        [UnitAttribute(UnitType.X)]
        public double Width
        {
            // Absolute value, so swapped top X values still give a positive width.
            get { return Math.Abs(TopRightX - TopLeftX); }
        }

        private double BottomIncrement
        {
            get { return BottomRightZ - BottomLeftZ; }
        }

        /// <summary>
        /// The Phi value of the soil of this slice
        /// </summary>
        [UnitAttribute(UnitType.Angle)]
        public double Phi
        {
            get { return phi; }
            set { phi = value; }
        }

        /// <summary>
        /// The Cohesion value of the soil of this slice
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double Cohesion
        {
            get { return cohesion; }
            set { cohesion = value; }
        }

        /// <summary>
        /// The shear stress of the slice.
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double ShearStress { get; set; }

        /// <summary>
        /// The weight of the soil, not including loads, in this slice, above and under phreatic level and the bedding lines, in terms of unit length
        /// </summary>
        [UnitAttribute(UnitType.Weight)]
        public double Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        /// <summary>
        /// The total pore pressure of this slice
        /// </summary>
        /// <remarks>
        /// any consequences of this property on other properties will not be reflected in those properties. Currently only used for the calculation of WTI,
        /// not for the model itself. Be aware
        /// </remarks>
        [UnitAttribute(UnitType.Stress)]
        public double TotalPorePressure
        {
            get { return totalPorePressure; }
            set { totalPorePressure = value; }
        }

        /// <summary>
        /// The effective stress of this slice, which is equal to the total load within this slice, without the water load - the effective pore pressure
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double EffectiveStress { get; set; }

        [UnitAttribute(UnitType.Stress)]
        public double EffectiveStressDaily { get; set; }

        [UnitAttribute(UnitType.Stress)]
        public double HydrostaticPorePressure { get; set; }

        [UnitAttribute(UnitType.Stress)]
        public double PiezometricPorePressure
        {
            get { return piezometricPorePressure; }
            set { piezometricPorePressure = value; }
        }

        [UnitAttribute(UnitType.Stress)]
        public double ExcessPorePressure
        {
            get { return excessPorePressure; }
            set { excessPorePressure = value; }
        }

        /// <remarks>
		/// any consequences of this property on other properties will not be reflected in those properties. Currently only used for the calculation of WTI,
		/// not for the model itself. Be aware
		/// </remarks>
		[UnitAttribute(UnitType.Stress)]
        public double DegreeofConsolidationPorePressure
        {
            get { return degreeofConsolidationPorePressure; }
            set { degreeofConsolidationPorePressure = value; }
        }

		/// <remarks>
		/// any consequences of this property on other properties will not be reflected in those properties. Currently only used for the calculation of WTI,
		/// not for the model itself. Be aware
		/// </remarks>
		[UnitAttribute(UnitType.Stress)]
        public double PorePressureDueToDegreeOfConsolidationLoad
        {
            get { return porePressureDueToDegreeOfConsolidationLoad; }
            set { porePressureDueToDegreeOfConsolidationLoad = value; }
        }

        /// <summary>
        /// The load stress of this slice, which is equal to the stress caused by the weight of soil and water above the sliding curve in this slice
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double LoadStress
        {
            get { return loadStress; }
            set { loadStress = value; }
        }
        /// <summary>
        /// The soilStress of this slice.
        /// </summary>
        /// <remarks>In WTI 2017 report this value is specified</remarks>
        public double SoilStress
        {
            get { return soilStress; }
            set { soilStress = value; }
        }

        /// <summary>
        /// The total stress of this slice, which is equal the the sum of normal stress and effective stress
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double TotalStress
        {
            get { return totalStress; }
            set { totalStress = value; }
        }

        /// <summary>
        /// The excess pore pressure from the applied water to the soil of this slice at the top
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double PoreOnSurface
        {
            get { return poreOnSurface; }
            set { poreOnSurface = value; }
        }

        /// <summary>
        /// The horizontal excess pore pressure from the applied water to the soil of this slice at the top
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double VPoreOnSurface
        {
            get { return vPoreOnSurface; }
            set { vPoreOnSurface = value; }
        }

        /// <summary>
        /// The horizontal excess pore pressure from the applied water to the soil of this slice at the top
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double HPoreOnSurface
        {
            get { return hPoreOnSurface; }
            set { hPoreOnSurface = value; }
        }

        /// <summary>
        /// The value of the external lading
        /// </summary>
        [UnitAttribute(UnitType.Weight)]
        public double ExternalLoad
        {
            get { return externalLoad; }
            set { externalLoad = value; }
        }

        /// <summary>
        /// The normal stress of this slice, which is equal to the total load within this slice, without the water load
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double NormalStress
        {
            get { return normalStress; }
            set { normalStress = value; }
        }

        /// <summary>
        /// The active force acting on the left side of the bottom line of this slice, in terms of unit length
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double LeftForce
        {
            get { return leftForce; }
            set { leftForce = value; }
        }

        [UnitAttribute(UnitType.Z)]
        public double LeftForceY
        {
            get { return leftForceY; }
            set { leftForceY = value; }
        }

        [UnitAttribute(UnitType.Z)]
        public double RightForceY
        {
            get { return rightForceY; }
            set { rightForceY = value; }
        }
       

        /// <summary>
        /// The passive force acting on the right side of the bottom line of this slice, in terms of unit length
        /// </summary>
        [UnitAttribute(UnitType.Stress)]
        public double RightForce
        {
            get { return rightForce; }
            set { rightForce = value; }
        }

        /// <summary>
        /// The angle of the left resultant stress vector
        /// </summary>
        [UnitAttribute(UnitType.Angle)]
        public double LeftForceAngle
        {
            get { return leftForceAngle; }
            set { leftForceAngle = value; }
        }

        /// <summary>
        /// The angle of the right resultant stress vector
        /// </summary>
        [UnitAttribute(UnitType.None)]
        public double RightForceAngle
        {
            get { return rightForceAngle; }
            set { rightForceAngle = value; }
        }

        [UnitAttribute(UnitType.None)]
        public double Dilatancy
        {
            get { return dilatancy; }
            set { dilatancy = value; }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return String.Format("{0:F3} - {1:F3}", TopLeftX, TopRightX);
        }

        /// <summary>
        /// Berekent even de left en right force.
        /// </summary>
        public void DetermineInterSliceForces()
        {
            // Run after DetermineResultantForce and DetermineResultantMoment. The right side
            // carries the left force plus this slice's resultant.
            rightForce = leftForce + resultantForce;
            // Moment balance about the bottom centre gives the height of the right force. It
            // divides by rightForce and by cos(ResultantAngle), so a zero right force or a ±90°
            // angle gives infinity or NaN.
            rightForceY = (resultantMoment + leftForce * Math.Cos(resultantAngle) * (leftForceY - ZCenterBottom)
                          - (leftForce + rightForce) * Math.Sin(resultantAngle) * Width / 2.0) / rightForce
                          / Math.Cos(resultantAngle) + ZCenterBottom;
            // The right force keeps the slice's resultant angle.
            rightForceAngle = resultantAngle;
        }

        /// <summary>
        ///  Berekent resulterende kracht uit de som van krachten in de normaalrichting op de segmentbodem.
        /// </summary>
        public void DetermineResultantNorm()
        {
            // phi in radialen.
            var phiRad = Math.Atan(Math.Tan(phi * cDegreeToRad) / tmpSafety);
            // Water load on the top: pore pressure times width, divided by the cosine of the top
            // angle. For a near-vertical top (TopAngle pi/2) the cosine is near zero and the load
            // becomes very large.
            var watermaal = (poreOnSurface * Width) / Math.Cos(-TopAngle);
            var flexibility = ExternalLoad + weight;
            // phiRad is the friction angle reduced by TmpSafety, atan(tan(phi) / TmpSafety), so
            // TmpSafety must be set and nonzero. Example: phi 30° and TmpSafety 1.5 give
            // atan(0.577 / 1.5) ≈ 21.0°.
            resultantNorm = (watermaal * Math.Sin(-BottomAngle + TopAngle - phiRad)
                + flexibility * Math.Sin(-BottomAngle - phiRad)) + horizontalQuakeforce * Math.Cos(-BottomAngle - phiRad)
                - cohesion * ArcLength / tmpSafety * Math.Cos(phiRad) + TotalPorePressure * ArcLength * Math.Sin(phiRad);
        }



        /// <summary>
        ///  Berekent resulterende kracht uit de som van krachten in de richting van de segmentbodem.
        /// </summary>
        public void DetermineResultantForce()
        {
            // Uses the same reduced friction angle as DetermineResultantNorm. Call that method
            // first, since this one reads resultantNorm, and set ResultantAngle beforehand.
            var PhiRad = Math.Atan(Math.Tan(phi * cDegreeToRad) / tmpSafety);
            // The result grows without bound as the angle sum nears ±90°, where the cosine reaches
            // zero.
            resultantForce = resultantNorm / Math.Cos(-BottomAngle - PhiRad - resultantAngle);
        }

        /// <summary>
        /// Berekent resultante moment uit de som van krachten op het snijpunt.
        /// </summary>
        public void DetermineResultantMoment()
        {
            // Reads only the quake force and HPoreOnSurface, each with its lever arm to the bottom
            // centre. It does not depend on the other Determine methods.
            resultantMoment = (horizontalQuakeforce * (zwaartepunt - ZCenterBottom))
                + (HPoreOnSurface * (ZCenterTop - ZCenterBottom));
        }

        /// <summary>
        /// Orders by TopLeftX only, so slices with equal TopLeftX compare equal. other must not be
        /// null.
        /// </summary>
        public int CompareTo(Slice other)
        {
            return TopLeftX.CompareTo(other.TopLeftX);
        }
    }
}
