/*
 * Extends the base result with the inputs and outcome of a stability calculation. It carries
 * locations and waternets in a normal and a daily variant, model options, the sliding curve and
 * uplift-Van slip plane, traffic loads, a consolidation matrix, grid and zone flags and the entry
 * range. Every property is a plain get/set over its field, so nothing is copied or checked, and
 * callers share the objects they assign.
 */
using System.Collections.Generic;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WaternetCreator;

namespace Quarovan.WTIStability
{
    /// <summary>
    /// This class contains all properties for the Stability calculation result
    /// </summary>
    public class StabilityAssessmentCalculationResult: AssessmentCalculationResult
    {
        /// <summary>
        /// Reference-type fields stay null until they are assigned.
        /// </summary>
        private Location location;
        private Location locationDaily;
        private Waternet waternet;
        private Waternet waternetDaily;
        private ModelOptions modelOption;
        private SlidingCurve curve;
        private bool isGridAuto;
        private SlipPlaneUpliftVan slipPlaneUpliftVan;
        /// <summary>
        /// TrafficLoad hands out the stored list itself, so changes made through the getter alter
        /// this result's list.
        /// </summary>
        private List<UniformLoad> trafficLoad;
        private DegreeofConsolidationMatrix degreeOfConsolidationMatrix;
        /// <summary>
        /// Both flags default to false.
        /// </summary>
        private bool areForbiddenZonesAuto;
        /// <summary>
        /// Entry bounds start as NaN rather than 0, so an unassigned range stays distinct from a
        /// real coordinate of zero.
        /// </summary>
        private double xMinEntry = double.NaN;
        private double xMaxEntry = double.NaN;

        public ModelOptions ModelOption
        {
            get { return modelOption; }
            set { modelOption = value; }
        }

        public Waternet Waternet
        {
            get { return waternet; }
            set { waternet = value; }
        }

        public Waternet WaternetDaily
        {
            get { return waternetDaily; }
            set { waternetDaily = value; }
        }

        public SlidingCurve Curve
        {
            get { return curve; }
            set { curve = value; }
        }

        public SlipPlaneUpliftVan SlipPlaneUpliftVan
        {
            get { return slipPlaneUpliftVan; }
            set { slipPlaneUpliftVan = value; }
        }

        public List<UniformLoad> TrafficLoad
        {
            get { return trafficLoad; }
            set { trafficLoad = value; }
        }

        public DegreeofConsolidationMatrix DegreeOfConsolidationMatrix
        {
            get { return degreeOfConsolidationMatrix; }
            set { degreeOfConsolidationMatrix = value; }
        }

        public double XMinEntry
        {
            get { return xMinEntry; }
            set { xMinEntry = value; }
        }

        public double XMaxEntry
        {
            get { return xMaxEntry; }
            set { xMaxEntry = value; }
        }

        public Location Location
        {
            get { return location; }
            set { location = value; }
        }

        public Location LocationDaily
        {
            get { return locationDaily; }
            set { locationDaily = value; }
        }

        public bool AreForbiddenZonesAuto
        {
            get { return areForbiddenZonesAuto; }
            set { areForbiddenZonesAuto = value; }
        }

        public bool IsGridAuto
        {
            get { return isGridAuto; }
            set { isGridAuto = value; }
        }
    }
}
