using System;
using System.Xml.Serialization;
using Quarovan.WTIStability.Data;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability
{
    /// <summary>
    /// Defines a sliding circle, using Center and Radius
    /// </summary>
    public class SlidingCircle : SlidingCurve
    {
        /// <summary>
        /// Must stay non-null, because CircleCenterX, CircleCenterY and Name read it directly.
        /// </summary>
        private GeometryPoint center;
        private double drivingMoment;
        private double loadMoment;

        private double radius;

        private double resistingMoment;
        private double resistingMomentUniterated;

        private double soilMoment;

        private double watermoment;

        /// <summary>
        /// Default class constructor
        /// </summary>
        public SlidingCircle()
        {
            // This assignment goes to the base value, since the overridden getter always builds
            // its own text.
            center = new GeometryPoint();
            Name = "Sliding Circle";
        }

        /// <summary>
        /// Default center of the Sliding Curve
        /// </summary>
        public GeometryPoint Center
        {
            get { return center; }
            set { center = value; }
        }

        /// <summary>
        /// The X coordinate of the center of the Sliding Circle, for easy interaction by the WTI software
        /// </summary>
        [UnitAttribute(UnitType.X)]
        public double CircleCenterX
        {
            get { return center.X; }
        }

        /// <summary>
        /// The Z coordinate of the center of the Sliding Circle, for easy interaction by the WTI software
        /// </summary>
        [UnitAttribute(UnitType.X)]
        public double CircleCenterY
        {
            // The vertical coordinate comes from the point's Z.
            get { return center.Z; }
        }

        /// <summary>
        /// The radius of the Sliding Circle
        /// </summary>
        [UnitAttribute(UnitType.X)]
        public double Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        /// <summary>
        /// The driving moment, as calculated during the calculation
        /// </summary>
        [UnitAttribute(UnitType.XarcForce)]
        public double DrivingMoment
        {
            get { return drivingMoment; }
            set { drivingMoment = value; }
        }
        /// <summary>
        /// The load moment, as calculated during the calculation
        /// </summary>
        [UnitAttribute(UnitType.XarcForce)]
        public double LoadMoment
        {
            get { return loadMoment; }
            set { loadMoment = value; }
        }
        /// <summary>
        /// The resisting moment, as calculated during the calculation
        /// </summary>
        [UnitAttribute(UnitType.XarcForce)]
        public double ResistingMoment
        {
            get { return resistingMoment; }
            set { resistingMoment = value; }
        }

        /// <summary>
        /// The resisting moment, which is not iterated
        /// </summary>
        [UnitAttribute(UnitType.XarcForce)]
        public double ResistingMomentUniterated
        {
            get { return resistingMomentUniterated; }
            set { resistingMomentUniterated = value; }
        }

        /// <summary>
        /// The soil weight moment, as calculated during the calculation
        /// </summary>
        [UnitAttribute(UnitType.XarcForce)]
        public double SoilMoment
        {
            get { return soilMoment; }
            set { soilMoment = value; }
        }
        /// <summary>
        /// The water moment, as calculated during the calculation
        /// </summary>
        [UnitAttribute(UnitType.XarcForce)]
        public double WaterMoment
        {
            get { return watermoment; }
            set { watermoment = value; }
        }

        /// <summary>
        /// A extensive name of the sliding circle
        /// </summary>
        [XmlIgnore]
        public override string Name
        {
            get
            {
                // Centre followed by the circle's lowest Z (centre Z minus radius). Example:
                // centre (20, 15) with radius 12 gives "(20.000, 15.000) / 3.000". XmlIgnore keeps
                // this generated text out of serialized output.
                return String.Format("({0:F3}, {1:F3}) / {2:F3}", CircleCenterX, CircleCenterY, CircleCenterY - Radius);
            }
            set
            {
                base.Name = value;
            }
        }
    }
}
