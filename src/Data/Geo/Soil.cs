namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The parameters of a soil.
    /// </summary>
    public class Soil
    {
        /// <summary>
        /// The model of the shear strength.
        /// </summary>
        public ShearStrengthModel ShearStrengthModel { get; set; }

        /// <summary>
        /// Whether the pre-overburden pressure (PoP) gives the stress state.
        /// </summary>
        public bool UsePop { get; set; }

        /// <summary>
        /// The cohesion (kN/m2).
        /// </summary>
        public double Cohesion { get; set; }

        /// <summary>
        /// The friction angle (degrees).
        /// </summary>
        public double FrictionAngle { get; set; }

        /// <summary>
        /// The pre-overburden pressure (kN/m2).
        /// </summary>
        public double PoP { get; set; }

        /// <summary>
        /// The strength increase exponent.
        /// </summary>
        public double StrengthIncreaseExponent { get; set; }

        /// <summary>
        /// The ratio of undrained shear strength and pre-consolidation stress.
        /// </summary>
        public double RatioCuPc { get; set; }

        /// <summary>
        /// The unit weight above the phreatic line (kN/m3).
        /// </summary>
        public double AbovePhreaticLevel { get; set; }

        /// <summary>
        /// The unit weight below the phreatic line (kN/m3).
        /// </summary>
        public double BelowPhreaticLevel { get; set; }
    }
}
