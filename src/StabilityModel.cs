using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Quarovan.WTIStability.Data;
using Quarovan.WTIStability.Data.Standard;

using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Levenberg;
using Quarovan.WaternetCreator;

namespace Quarovan.WTIStability
{
    /// <summary>
    /// Stability Model containing all information of the stability model
    /// </summary>
    public class StabilityModel : IDisposable
    {
        #region AAA - Validation related

        /// Validator for this stability model
        private readonly StabilityModelValidator validator; 
        /// <summary>
        /// Methods marked Validate are found by GetErrorList through reflection. Dropping the
        /// attribute removes that check from the error list.
        /// </summary>
        [Validate]
        public IValidationResult[] ValidateSlipPlaneUpliftVan()
        {
            return validator.ValidateSlipPlaneUpliftVan();
        }

        [Validate]
        public IValidationResult[] ValidateSlipCircle()
        {
            return validator.ValidateSlipCircle();
        }

        [Validate]
        public IValidationResult[] ValidateIntersectionCircleAndSurfaceLine()
        {
            return validator.ValidateIntersectionCircleAndSurfaceLine();
        }

        [Validate]
        public IValidationResult[] ValidateAllSlidingCurvesWithinSurfaceLine()
        {
            return validator.ValidateAllSlidingCurvesWithinSurfaceLine();
        }

        [Validate]
        public IValidationResult[] ValidateTangentLine()
        {
            return validator.ValidateTangentLine();
        }

        [Validate]
        public IValidationResult[] ValidateUniformLoads()
        {
            return validator.ValidateUniformLoads();
        }

        [Validate]
        public IValidationResult[] ValidateSlipPlaneConstraints()
        {
            return validator.ValidateSlipPlaneConstraints();
        }

        [Validate]
        public IValidationResult[] ValidateSlipPlane()
        {
            return validator.ValidateSlipPlane();
        }

        [Validate]
        public IValidationResult[] ValidateSpencer()
        {
            return validator.ValidateSpencer();
        }

        [Validate]
        public IValidationResult[] ValidateSoilSurfaces()
        {
            return validator.ValidateSoilSurfaces();
        }

        [Validate]
        public IValidationResult[] ValidatePreconsolidationStresses()
        {
            return validator.ValidatePreconsolidationStresses();
        }

        [Validate]
        public IValidationResult[] ValidateTrafficLoad()
        {
            // This forwards to the presence check of the traffic load.
            return validator.ValidatePresenceOfTrafficLoad();
        }

        [Validate]
        public IValidationResult[] ValidateGeometryBoundaries()
        {
            return validator.ValidateGeometryBoundaries();
        }

        [Validate]
        public IValidationResult[] ValidateCharacteristicPoints()
        {
            return validator.ValidateCharacteristicPoints();
        }

        [Validate]
        public IValidationResult[] ValidateWaternetInfo()
        {
            return validator.ValidateWaternetInfo();
        }

        [Validate]
        public IValidationResult[] ValidateDailyInfo()
        {
            return validator.ValidateDailyInfo();
        }

        /// <summary>
        /// Uses reflection to search for any method marked with ValidateAttribute in 
        /// the given target and collects all validation results.
        /// </summary>
        /// <param name="target">The instance whose methods to scan and invoke</param>
        public IEnumerable<IValidationResult> GetErrorList(object target)
        {
            return validator.GetErrorList(target);
        }

        #endregion

        /// <summary> The grid and generated slip planes </summary>
        internal RTOCalculationgrid RtoCalculationgrid;
        private readonly List<SlipPlane> slipPlaneList = new List<SlipPlane>();
        /// <summary> Keeps track whether a surface line has been created as a default object </summary>
        private SurfaceLine2 createdSurfaceLineToDispose;

        private long curveDescriptionCounter;
        private readonly List<UniformLoad> uniformLoadsData = new List<UniformLoad>(); 
        private UniformLoad consolidationLoad = new UniformLoad();
        private DegreeofConsolidationMatrix consolidationMatrix = new DegreeofConsolidationMatrix();
        private bool consolidationMatrixDirty = true;
        private ShearStrengthModel defaultShearStrengthModel = ShearStrengthModel.SigmaTauTable;
        private StabilityLocation locationDaily;
        private GridOrientation gridOrientation;
        private SearchAlgorithm searchAlgorithm;
        private SurfaceLine2 surfaceLine2;

        private LevenbergMarquardtOptions levenbergMarquardtOptions = new LevenbergMarquardtOptions();
        private StabilityLocation location = new StabilityLocation();
        private double maxAllowedAngleBetweenSlices = 60;
        private double maximumSliceWidth = 1;
        private bool moveGrid = true;
        private readonly List<MultiplicationFactorOnCPhiForUplift> multiplicationFactorsCPhiForUpliftList = new List<MultiplicationFactorOnCPhiForUplift>();
        private int numberOfGridMoves = 50;

        private ModelOptions modelOption;
        
        private double requiredForcePointsInSlices = 0.8;
        private SlipCircle slipCircle = new SlipCircle();
        private SlipPlanePosition slipPlanePosition = Quarovan.WTIStability.SlipPlanePosition.High;
        private SlipPlaneUpliftVan slipPlaneUpliftVan = new SlipPlaneUpliftVan();
        private SlipPlaneConstraints slipplaneConstraints = new SlipPlaneConstraints();
        private SoilModel soilModel = new SoilModel();
        private SoilProfile2D soilProfile = new SoilProfile2D();
        private GeotechnicsModel waterData = new GeotechnicsModel();
        private readonly WaternetCreator.WaternetCreator waternetCreator = new WaternetCreator.WaternetCreator();
        private bool updatingWaternet;

        /// <summary> Explicit constructor </summary>
        public StabilityModel()
        {
            OnlyMinimumSafetyCurve = false;
            MinimumSafetyCurve = null;
            validator = new StabilityModelValidator(this);
            location.StabilityModel = this;
            // The setter null-checks RtoCalculationgrid because this assignment runs before the
            // grid is created two lines below.
            SurfaceLine2 = new SurfaceLine2
            {                
                CharacteristicPoints = {GeometryMustContainPoint = false},
                Geometry = new GeometryPointString()
            };
            // Remembers the default surface line so the setter can tell when it is replaced by a
            // caller's line.
            createdSurfaceLineToDispose = surfaceLine2;
            RtoCalculationgrid = new RTOCalculationgrid(this);
            slipPlaneUpliftVan.StabilityModel = this;
            slipCircle.StabilityModel = this;
            slipPlaneUpliftVan.StabilityModel = this;
            consolidationLoad.Name = "Load";
            // Geometry is taken from the default soil profile, so the water data starts on the
            // same geometry instance.
            waterData.Geometry = Geometry;

            // Every new model starts with seed 1.
            GeneticAlgorithmOptions = new GeneticAlgorithmOptions
            {
                Seed = 1
            };
        }

        /// <summary>
        /// File version with which this model was read
        /// </summary>
        public int FileVersionAsRead { get; set; }

        #region Creation methods

        /// <summary>
        /// Creates the SlipPlane.
        /// </summary>
        /// <param name="pointList">The point list with which to build the SlipPlane</param>
        /// <param name="aValidate">Not used</param>
        /// <returns>newly created SlipPlane</returns>
        public SlipPlane CreateSlipPlane(List<GeometryPoint> pointList, bool aValidate)

        {
            // The plane is added to the model's list before its points are filled in.
            SlipPlane slipPlane = new SlipPlane();
            slipPlaneList.Add(slipPlane);
            // Pre-increment makes the first name "Slip plane 1". The counter is never reset, not
            // even when SlipPlanes is cleared, so later names do not repeat earlier ones.
            slipPlane.Name = "Slip plane " + (++curveDescriptionCounter);

            var index = 0;
            foreach (var point in pointList)
            {
                // Each point is inserted at the next index, keeping the order of pointList.
                slipPlane.AddOrRemoveListObject(point, true, index);
                ++index;
            }

            return slipPlane;
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public virtual void Dispose()
        {
            this.slipCircle.StabilityModel = null;
            this.slipPlaneUpliftVan.StabilityModel = null;
            soilProfile = null;
            createdSurfaceLineToDispose = null;
            slipPlaneUpliftVan.Dispose();
            slipCircle.Dispose();
            location.Dispose();
            // GeotechnicsData can be set to null, hence the check.
            if (waterData != null)
            {
                waterData.Dispose();
            }
            soilModel = null;
        }

        #endregion
        /// <summary>
        /// Geometry of the soilprofile
        /// </summary>
        public GeometryData Geometry
        {
            get { return GeometryData; }
        }

        #region properties

        /// <summary>
        /// SurfaceLine2 so it can be easily used for initialization
        /// </summary>
        [Validate]
        public SurfaceLine2 SurfaceLine2
        {
            get
            {
                // When the surface line has no points yet but the profile geometry has, the
                // profile's surface line is copied in once. A surface line that already has points
                // is never overwritten.
                if (surfaceLine2 != null && surfaceLine2.Geometry !=null && surfaceLine2.Geometry.Count == 0 && 
                    Geometry != null && Geometry.Points.Count > 0)
                {
                    surfaceLine2.Geometry.Points.AddRange(GeometryData.SurfaceLine.Points);
                    surfaceLine2.Geometry.CalcPoints.AddRange(GeometryData.SurfaceLine.CalcPoints);        
                }
                return surfaceLine2;
            }
            set
            {
                // A replacement line is not the default one, so the default is no longer tracked.
                if (value != createdSurfaceLineToDispose)
                {
                    createdSurfaceLineToDispose = null;
                }

                // Keeps the grid's surface line in step with this model.
                if (RtoCalculationgrid != null)
                {
                    RtoCalculationgrid.SurfaceLine = value;
                }
                surfaceLine2 = value;
            }
        }

        /// <summary>
        /// Characteristic points of the surface line
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IList<CharacteristicPoint> CharacteristicPoints
        {
            // Throws when SurfaceLine2 is null.
            get { return SurfaceLine2.CharacteristicPoints; }
        }

        /// <summary>
        /// Minimum safety curve
        /// </summary>
        public SlidingCurve MinimumSafetyCurve { get; set; }
        /// <summary>
        /// Use only 1 plane if true, otherwise calculate all slip plains
        /// </summary>
        public bool OnlyMinimumSafetyCurve { get; set; }

        /// <summary>
        /// Stability Location determines the location of the surface line on the profile with its waternet lines
        /// </summary>
        [Validate]
        public StabilityLocation Location
        {
            get { return location; }
            set
            {
                location = value;
                // Null is accepted. A non-null location is linked back to this model.
                if (location != null)
                {
                    location.StabilityModel = this;
                }
            }
        }

        /// <summary>
        /// Stability Location daily case determines the location of the surface line on the profile with its waternet lines
        /// </summary>
        public StabilityLocation LocationDaily
        {
            get { return locationDaily; }
            set
            {
                locationDaily = value;
                if (locationDaily != null)
                {
                    locationDaily.StabilityModel = this;
                }
            }
        }

        /// <summary>
        /// Constraints on the location of the slip plane
        /// </summary>        
        public SlipPlaneConstraints SlipPlaneConstraints
        {
            get { return slipplaneConstraints; }
            set { slipplaneConstraints = value; }
        }

        /// <summary>
        /// Soil Model gives a list of soils and soil layers per profile
        /// </summary>
        public SoilModel SoilModel
        {
            get
            {
                return soilModel;
            }
            set
            {
                soilModel = value;
                // Keeps the soil model's option in step with this model's calculation type.
                soilModel.ModelOption = ModelOption;
            }
        }

        /// <summary>
        /// Geometry of the soilprofile
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public GeometryData GeometryData
        {
            get {
                return SoilProfile == null ? null : SoilProfile.Geometry; }
            set
            {
                // Ignored when there is no soil profile. Otherwise the profile and the water data
                // get the same geometry.
                if (SoilProfile != null)
                {
                    SoilProfile.Geometry = value;
                    waterData.Geometry = value;
                }
            }
        }

        /// <summary>
        /// Contains all information about water and pressure lines
        /// </summary>
        public GeotechnicsModel GeotechnicsData
        {
            get { return waterData; }
            set
            {
                // The previous water data is disposed, so callers must not keep using it after
                // replacing it.
                if (waterData != null)
                {
                    waterData.Dispose();
                }
                waterData = value;
            }
        }

        /// <summary>
        /// Shear Soil information per soil
        /// </summary>
        [Validate]
        [System.Xml.Serialization.XmlIgnore]
        public IList<Soil> Soils
        {
            get
            {
                return SoilModel.Soils;
            }
        }

        /// <summary>
        /// Stratigraphic information.
        /// </summary>
        [Validate]
        public SoilProfile2D SoilProfile
        {
            get
            {
                return soilProfile;
            }
            set
            {
                soilProfile = value;

                // A null profile is stored, but the grid, water data and consolidation matrix are
                // then left as they were.
                if (soilProfile != null)
                {
                    RtoCalculationgrid.SetSoilProfile2D(soilProfile);
                    waterData.Geometry = soilProfile.Geometry;
                    // The consolidation matrix is rebuilt on its next read, because its layers
                    // belong to the old profile.
                    consolidationMatrixDirty = true;
                }
            }
        }

        /// <summary>
        /// List of multiplication factors on CPhi used for Uplift
        /// </summary>
        public List<MultiplicationFactorOnCPhiForUplift> MultiplicationFactorsCPhiForUpliftList
        {
            get { return multiplicationFactorsCPhiForUpliftList; }
        }

        /// <summary>
        /// Returns the validator for this model.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public StabilityModelValidator Validator
        {
            get
            {
                return validator;
            }
        }

        /// <summary>
        /// The uniform loads of this stability model.
        /// </summary>
        public List<UniformLoad> UniformLoads
        {
            get
            {
                return uniformLoadsData;
            }
        }

        public UniformLoad ConsolidationLoad
        {
            get
            {
                return consolidationLoad;
            }
            set
            {
                // The old load is swapped out of the consolidator list so the matrix never holds
                // both loads. This uses the field, so no rebuild is triggered.
                consolidationMatrix.Consolidators.Remove(consolidationLoad);
                consolidationLoad = value;
                consolidationMatrix.Consolidators.Add(consolidationLoad);
            }
        }

        /// <summary>
        /// Consolidation values for xml serialization
        /// </summary>
        [System.Xml.Serialization.XmlElement("ConsolidationValues")]
        public IList<ConsolidationValue> XmlConsolidationValues
        {
            get { return consolidationMatrix.ConsolidationValues; }
        }

        /// <summary>
        /// Value from 0-1 determining the cutoff of how much consolidation of the consolidators
        /// should be taken into account with the consolidated.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DegreeofConsolidationMatrix ConsolidationMatrix
        {
            get
            {
                // The matrix is rebuilt lazily after a profile change.
                if (consolidationMatrixDirty)
                {
                    UpdateConsolidationMatrix();
                }
                return consolidationMatrix;
            }
            set
            {
                consolidationMatrix = value;
            }
        }

        /// <summary>
        /// Set to true to indicate that this model is dealing with spencer.
        /// Set to false to ignore.
        /// </summary>
        public bool IsSpencer
        {
            get { return ModelOption == ModelOptions.Spencer; }
            set
            {
                // Setting false leaves ModelOption unchanged. Only true switches the model to
                // Spencer.
                if (value)
                {
                    ModelOption = ModelOptions.Spencer;
                }
            }
        }

        /// <summary>
        /// Set to true to indicate that this model is dealing with uplift van.
        /// Set to false to ignore.
        /// </summary>
        public bool IsUpliftVan
        {
            get { return ModelOption == ModelOptions.UpliftVan; }
            set
            {
                // Setting false leaves ModelOption unchanged. Only true switches to
                // UpliftVan.
                if (value)
                {
                    ModelOption = ModelOptions.UpliftVan;
                }
            }
        }

        [Unit(UnitType.Length)]
        public double MaximumSliceWidth
        {
            get { return maximumSliceWidth; }
            set { maximumSliceWidth = value; }
        }

        /// <summary>
        /// Grid is in or outward
        /// </summary>
        public GridOrientation GridOrientation
        {
            get { return gridOrientation; }
            set
            {
                gridOrientation = value;
                // Any orientation other than Inwards sets InwardStability to false.
                RtoCalculationgrid.InwardStability = (gridOrientation == GridOrientation.Inwards);
            }
        }

        /// <summary>
        /// All slip planes of this stability model.
        /// </summary>
        public IList<SlipPlane> SlipPlanes
        {
            get { return slipPlaneList; }
        }

        /// <summary>
        /// Slip plane uplift van calculation
        /// </summary>
        public SlipPlaneUpliftVan SlipPlaneUpliftVan
        {
            get { return slipPlaneUpliftVan; }
            set
            {
                slipPlaneUpliftVan = value;
                if (slipPlaneUpliftVan != null)
                {
                    // A new uplift van object takes over the current model option and is linked
                    // back to this model.
                    slipPlaneUpliftVan.ModelOption = ModelOption;
                    slipPlaneUpliftVan.StabilityModel = this;
                }
            }
        }

        /// <summary>
        /// Slip Circle to determine parameters for the grid calculations
        /// </summary>
        public SlipCircle SlipCircle
        {
            get
            {
                // The back-reference is restored on every read, so a slip circle assigned
                // elsewhere still points to this model.
                if (slipCircle != null)
                {
                    slipCircle.StabilityModel = this;
                }
                return slipCircle;
            }
            set
            {
                // The previous slip circle is disposed before being replaced.
                if (slipCircle != null)
                {
                    slipCircle.Dispose();
                }
                slipCircle = value;
                if (slipCircle != null)
                {
                    slipCircle.StabilityModel = this;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is automatic spencer.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is automatic spencer; otherwise, <c>false</c>.
        /// </value>
        public bool AutoGenerateGeneticSpencer { get; set; }

        /// <summary>
        /// Backwards compatibility for slip plane position high or low
        /// </summary>
        public SlipPlanePosition SlipPlanePosition
        {
            get { return slipPlanePosition; }
            set { slipPlanePosition = value; }
        }

        /// <summary>
        /// Determines if slip plane is at high or low position
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsHighSlipPlanes
        {
            get { return SlipPlanePosition == Quarovan.WTIStability.SlipPlanePosition.High; }
            set
            {
                // Setting false leaves the position unchanged. Only true forces High.
                if (value)
                {
                    SlipPlanePosition = Quarovan.WTIStability.SlipPlanePosition.High;
                }
            }
        }

        /// <summary>
        /// True when grid can move by any iteration;
        /// false when it cannot.
        /// </summary>
        public bool MoveGrid
        {
            get
            {
                // Spencer always reports false, whatever value was stored.
                return ModelOption != ModelOptions.Spencer && moveGrid;
            }
            set
            {
                moveGrid = value;
            }
        }

        /// <summary>
        /// Search Algorithm used when calculating the slip planes.
        /// </summary>
        public SearchAlgorithm SearchAlgorithm
        {
            get
            {
                // Only these three options report the stored algorithm. All others report GridSearch,
                // while the stored value is kept for when the option changes back.
                if (ModelOption == ModelOptions.Bishop ||
                    ModelOption == ModelOptions.Spencer ||
                    ModelOption == ModelOptions.UpliftVan)
                {
                    return searchAlgorithm;
                }
                return SearchAlgorithm.GridSearch;
            }
            set
            {
                searchAlgorithm = value;
            }
        }

        /// <summary>
        /// MinReqPercForcePointsInSlices at which a slice is considered invalid
        /// </summary>
        [Unit(UnitType.Percentage)]
        [XmlOldName("MinReqPercForcePointsInSlices")]
        public double RequiredForcePointsInSlices
        {
            get { return requiredForcePointsInSlices; }
            set { requiredForcePointsInSlices = value; }
        }

        /// <summary>
        /// Maximum allowed angle in degrees between slices
        /// </summary>
        [Unit(UnitType.Angle)]
        public double MaxAllowedAngleBetweenSlices
        {
            get { return maxAllowedAngleBetweenSlices; }
            set { maxAllowedAngleBetweenSlices = value; }
        }

        /// <summary>
        /// Gets or sets the genetic algorithm options
        /// </summary>
        [Validate]
        public GeneticAlgorithmOptions GeneticAlgorithmOptions { get; set; }

        /// <summary>
        /// Gets or sets the levenberg marquardt options
        /// </summary>
        [Validate]
        public LevenbergMarquardtOptions LevenbergMarquardtOptions
        {
            get { return levenbergMarquardtOptions; }
            set { levenbergMarquardtOptions = value; }
        }

        /// <summary>
        /// NumberOfGridMoves that are allowed for the grid
        /// </summary>
        public int NumberOfGridMoves
        {
            get { return numberOfGridMoves; }
            set { numberOfGridMoves = value; }
        }

        /// <summary>
        /// Determines whether any soil uses Cu Calculated or a pre-overconsolidation table as ShearStrengthModel.
        /// </summary>
        /// <returns>true if such a soil is used</returns>
        public bool IsCuCalculatedUsed()
        {
            var shearStrengthCalculated = false;
            var soilsProcessed = new List<Soil>();
            // Throws when SoilProfile is null. Each soil is checked once, even when several layers
            // share it, and the loop stops at the first match.
            foreach (SoilLayer2D surface in SoilProfile.Surfaces)
            {
                if (soilsProcessed.Contains(surface.Soil)) continue;
                if (surface.Soil.ShearStrengthModel == ShearStrengthModel.CuCalculated ||
                    surface.Soil.ShearStrengthModel == ShearStrengthModel.PreOverConsTable)
                {
                    shearStrengthCalculated = true;
                    break;
                }
                soilsProcessed.Add(surface.Soil);
            }

            return shearStrengthCalculated;
        }

        /// <summary>
        /// Type of stability calculation
        /// </summary>
        public ModelOptions ModelOption
        {
            get { return modelOption; }
            set
            {
                // Propagation happens only on an actual change, so assigning the same option does
                // nothing.
                if (value != modelOption)
                {
                    modelOption = value;
                    if (SoilModel != null)
                    {
                        SoilModel.ModelOption = ModelOption;
                    }
                    slipCircle.StabilityModel = this;
                    slipPlaneUpliftVan.ModelOption = value;
                }
            }
        }

        /// <summary>
        /// The shearstrength of a newly created soil.
        /// </summary>
        public ShearStrengthModel DefaultShearStrengthModel
        {
            get { return defaultShearStrengthModel; }
            set { defaultShearStrengthModel = value; }
        }

        #endregion

        #region Private helper functions

        /// <summary>
        /// Updates the consolidation matrix based on soil layers and PLLines  contained inthe stability model.
        /// </summary>
        private void UpdateConsolidationMatrix()
        {
            // The dirty flag is cleared before rebuilding. The property getter used below in
            // UpdateConsolidatorsAndConsolidated then returns this matrix instead of starting the
            // rebuild again.
            consolidationMatrixDirty = false;
            // The values set so far are kept aside, to be mapped onto the current layers below.
            var consolidationValues = consolidationMatrix.ConsolidationValues.ToList();
            // Clear the matrix
            consolidationMatrix.Consolidators.Clear();
            consolidationMatrix.Consolidated.Clear();
            consolidationMatrix.ConsolidationValues.Clear();

            // Add the consolidation load and all soil layers
            consolidationMatrix.Consolidators.Add(ConsolidationLoad);
            // The consolidation load comes first among the consolidators, followed by every soil
            // layer.
            foreach (SoilLayer2D surface in SoilProfile.Surfaces)
            {
                consolidationMatrix.Consolidators.Add(surface);
            }

            
            // Every soil layer is also a consolidated item, so each layer can be consolidated by
            // the load and by every layer.
            foreach (SoilLayer2D surface in SoilProfile.Surfaces)
            {
                consolidationMatrix.Consolidated.Add(surface);
            }
         
            UpdateConsolidatorsAndConsolidated(consolidationValues);
        }

        private void UpdateConsolidatorsAndConsolidated(IEnumerable<ConsolidationValue> consolidationValues)
        {

            foreach (ConsolidationValue consolidationValue in consolidationValues)
            {
                object newConsolidator = consolidationValue.Consolidator;
                object newConsolidated = consolidationValue.Consolidated;

                if (newConsolidator is UniformLoad)
                {
                    newConsolidator = ConsolidationLoad;
                }

                // A layer from another profile instance is mapped to its counterpart in the
                // current profile. FindSoilLayer may return null when nothing matches.
                if ((newConsolidator is SoilLayer2D) &&
                    (!SoilProfile.Surfaces.Contains((SoilLayer2D) newConsolidator)))
                {
                    newConsolidator = FindSoilLayer((SoilLayer2D) newConsolidator);
                }

                if ((newConsolidated is SoilLayer2D) &&
                    (!SoilProfile.Surfaces.Contains((SoilLayer2D) newConsolidated)))
                {
                    newConsolidated = FindSoilLayer((SoilLayer2D) newConsolidated);
                }
                // This goes through the ConsolidationMatrix property, which will not rebuild here
                // because the dirty flag is already false.
                ConsolidationMatrix.SetConsolidation(newConsolidator, newConsolidated, consolidationValue.Value);
            }
        }

        /// <summary>
        /// Maps a layer from an earlier profile onto the current profile. It first looks for a
        /// layer sharing the same GeometrySurface instance, then for one with matching bounds.
        /// Returns null when neither matches.
        /// </summary>
        private SoilLayer2D FindSoilLayer(SoilLayer2D originalLayer)
        {
            const double precision = 1e-05;

            foreach(var layer in SoilProfile.Surfaces)
            {
                if (layer.GeometrySurface == originalLayer.GeometrySurface)
                {
                    return layer;
                }
            }

            // Comparing objects, yet only using the x and y values of all the points
            // in segments doesn't really work as points maybe have the same values in
            // different sequence. Therefore a bounds comparison in x and y directions is done.
            GeometryBounds bounds = originalLayer.GeometrySurface.GetGeometryBounds();

            foreach (var layer in SoilProfile.Surfaces)
            {
                GeometryBounds layerBounds = layer.GeometrySurface.GetGeometryBounds();

                // All four bounds must agree within 1e-05. For example, a layer with Left 0, Right
                // 10, Top 2, Bottom -5 matches one with Left 0.000001 and the other bounds equal.
                if (Routines2D.AreEqual(layerBounds.Left, bounds.Left, precision) &&
                    Routines2D.AreEqual(layerBounds.Right, bounds.Right, precision) &&
                    Routines2D.AreEqual(layerBounds.Top, bounds.Top, precision) &&
                    Routines2D.AreEqual(layerBounds.Bottom, bounds.Bottom, precision))
                {
                    return layer;
                }
            }

            return null;
        }

        /// <summary>
        /// Updates the automatic definitions.
        /// </summary>
        public void UpdateAutomaticDefinitions(List<LogMessage> logMessages = null)
        {
            // Check surface line characteristic points ascending order 
            // when needed for calculation or waternet creation
            bool valid = !RequiresRightOrder() || 
                Quarovan.WTIStability.Data.Geo.SurfaceLine2Validator.AreAllCharacteristicPointsXCoordinatesAscending(SurfaceLine2);
            // Check surface line with the 'right' shape if grid needs to be created
            if (valid && RequiresRightShape())
            {
                // This runs only when the order check passed, because the shape check relies on
                // the points being in ascending order.
                valid = Quarovan.WTIStability.Data.Geo.SurfaceLine2Validator.AreAllCharacteristicPointsInCorrectShape(SurfaceLine2);
            }
            // Check for an aqcuifer for (semi-)automatic grid and waternet settings
            if (valid && RequiresAquifer())
            {
                // Check soil layout if an aquifer is present
                if (!SoilProfile.Surfaces.Any(p => p.IsAquifer))
                {
                    // Once valid is false, every later automatic step is skipped, and the
                    // waternets below are cleared instead of regenerated. The existing slip planes
                    // are dropped so none are kept for a profile without an aquifer.
                    valid = false;
                    SlipPlanes.Clear();
                }
            }

            // If set to Spencer and AutoGenerateGeneticSpencer = true, generate some points
            if (valid && AutoGenerateGeneticSpencer && modelOption == ModelOptions.Spencer)
            {
                RtoCalculationgrid.GenerateSpencerSlipPlanes(this);
            }

            if (valid && SlipCircle.Auto)
            {
                if (!SoilProfile.Surfaces.Any())
                {
                    // This return also skips forbidden zone creation and both waternet updates
                    // below. A profile without surfaces therefore leaves the existing zones and
                    // waternets unchanged.
                    return; // at the moment there is no grid possible without a profile.
                }
                RtoCalculationgrid.CreateGrid(this);
            }

            if (valid && slipplaneConstraints.CreateZones && SlipPlaneConstraints.AutomaticForbiddenZones)
            {
                RtoCalculationgrid.CreateZone(this);
            }

            if (location != null)
            {
                // CurrentWaternet is passed even when null. UpdateAutomaticWaternet then only
                // clears or updates it when generation is possible.
                UpdateAutomaticWaternet(location, GeotechnicsData.CurrentWaternet, valid, logMessages);
            }

            // The daily case is optional, so it is updated only when both a daily location and a
            // daily waternet exist.
            if (locationDaily != null && GeotechnicsData.CurrentWaternetDaily != null)
            {
                UpdateAutomaticWaternet(locationDaily, GeotechnicsData.CurrentWaternetDaily, valid, logMessages);
            }
        }

        /// <summary>
        /// Updates the automatic waternets.
        /// </summary>
        private void UpdateAutomaticWaternet(StabilityLocation locationInput, Waternet currentWaternet, bool valid, List<LogMessage> logMessages)
        {
            // The updatingWaternet guard stops a nested call from regenerating the waternet while
            // an update is already in progress.
            if (locationInput.WaternetCreationMode == WaternetCreationMode.Automatic && !updatingWaternet)
            {
                if (valid && waternetCreator.CanGenerateWaternet(locationInput) && soilProfile != null)
                {
                    updatingWaternet = true;
                    // The finally block resets the guard even when UpdateWaternet throws. Without
                    // it, every later automatic update would be skipped.
                    try
                    {
                        waternetCreator.UpdateWaternet(currentWaternet, locationInput);
                    }
                    finally
                    {
                        updatingWaternet = false;
                    }

                    // Log messages are collected only when a waternet was actually generated.
                    if (logMessages != null)
                    {
                        logMessages.AddRange(waternetCreator.LogMessages);
                    } 
                }
                else if (currentWaternet != null)
                {
                    // When an automatic waternet cannot be generated, it is emptied so it does not
                    // keep lines from an earlier geometry.
                    waternetCreator.ClearWaternet(currentWaternet);
                }
            }
        }

        /// <summary>
        /// Returns if the present settings require the stability model to have an aqifer
        /// </summary>
        /// <returns></returns>
        private bool RequiresAquifer()
        {
            // This reads location directly, so it expects Location to be non-null when
            // UpdateAutomaticDefinitions is called. It uses the same condition as
            // RequiresRightOrder.
            return SlipCircle.Auto || (
                (AutoGenerateGeneticSpencer && modelOption == ModelOptions.Spencer)
                || (location.WaternetCreationMode == WaternetCreationMode.Automatic));
        }

        /// <summary>
        /// Returns if the present settings require the stability model to have its characteristic points
        /// in ascending order
        /// </summary>
        /// <returns>true, if required</returns>
        private bool RequiresRightOrder()
        {
            return SlipCircle.Auto || (
                (AutoGenerateGeneticSpencer && modelOption == ModelOptions.Spencer)
                || (location.WaternetCreationMode == WaternetCreationMode.Automatic));
        }

        /// <summary>
        /// Returns if the present settings require the stability model to have the right shape
        /// </summary>
        /// <returns>true, if required</returns>
        private bool RequiresRightShape()
        {
            // Unlike the order and aquifer checks, an automatic slip circle alone does not require
            // the shape check.
            return (AutoGenerateGeneticSpencer && modelOption == ModelOptions.Spencer)
                || (location.WaternetCreationMode == WaternetCreationMode.Automatic);
        }
        #endregion
    }
}
