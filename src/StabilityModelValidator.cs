/*
 * Checks a StabilityModel's input and turns each problem into an IValidationResult error or
 * warning with localized text. There is one public Validate method per area: slip-plane settings,
 * Spencer, uplift-Van and Bishop grids and tangent lines, uniform loads, soil parameters, circle
 * and surface intersections, traffic load, boundaries, characteristic points and waternet data.
 * The geometry-range checks share cached state. PopulateErrorList clears and rebuilds per-object
 * results by reading named properties through reflection and comparing them with the geometry's X
 * and Z limits. The slip-plane, uplift-Van, slip-circle and uniform-load validators call it before
 * reading those results, SetValidationResultText turns the stored IDs into messages, and
 * GetErrorList hands the cached results out by sender type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarovan.WTIStability.Data;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability
{
    /// <summary>
    /// Holds one model for its whole lifetime. Every Validate method reads the model as it is at
    /// call time and returns a new array, while the cached per-object results and the two limit
    /// texts change whenever PopulateErrorList runs.
    /// </summary>
    public class StabilityModelValidator
    {
        /// <summary>
        /// These are the IDs stored next to each invalid property name. The switches in
        /// SetValidationResultText and PopulateValidationResult compare them by exact value, so
        /// editing a value changes which branch formats the message.
        /// </summary>
        private const string greaterThanMax = "GreaterThanMax";
        private const string lessThanMin = "LessThanMin";
        private const string notincreasing = "NotIncreasing";
        private const string cannotBeZero = "CannotBeZero";
        private const string notOnSurface = "Not on surface";
        private const string atSamePoint = "AtSamePoint";
        private const string sameStartAndEndPoint = "Same Start and End Point";
        private readonly StabilityModel model;
        /// <summary>
        /// Created once from the same model; ValidatePreconsolidationStresses only forwards to it.
        /// </summary>
        private readonly PreConsolidationStressListValidator preConsolidationStressListValidator;
        /// <summary>
        /// Holds one result per slip-plane point, in plane and point order. PopulateErrorList
        /// refills it, and SlipPlaneErrorList and GetErrorList return this same list object.
        /// </summary>
        private readonly List<IValidationResult> slipPlaneErrorList;
        /// <summary>
        /// Holds one result per uniform load, in model order, and is refilled the same way.
        /// PopulateValidationResult reads this list right after refilling it.
        /// </summary>
        private readonly List<IValidationResult> uniformLoadErrorList;
        private readonly List<IValidationResult> slipPlaneUpliftVanList;
        private readonly List<IValidationResult> slipCircleList;
        /// <summary>
        /// Message tails quoting the geometry X and Z ranges, read by SetValidationResultText. They
        /// are set only when PopulateErrorList runs with a soil profile, so they stay null until
        /// then and keep their last value if the profile is later removed.
        /// </summary>
        private string isOutsideGeometryX;
        private string isOutsideGeometryZ;

        /// <summary>
        /// Geometry-range results for the slip circle and the two uplift-Van parts.
        /// PopulateErrorList clears these objects and then replaces them with new ones, so a
        /// reference taken earlier, for example through a list returned by GetErrorList, ends up
        /// cleared and never receives the new results.
        /// </summary>
        public IValidationResult ErrorInputSlipCircle = new ValidationResult();
        public IValidationResult ErrorInputSlipPlaneUpliftVanLeftGridAndTangentLine = new ValidationResult();
        public IValidationResult ErrorInputSlipPlaneUpliftVanRightGrid = new ValidationResult();

        /// <summary>
        /// A null model throws ArgumentNullException. All cached lists start empty and stay empty
        /// until a method that calls PopulateErrorList runs.
        /// </summary>
        public StabilityModelValidator(StabilityModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            this.model = model;
            slipPlaneUpliftVanList = new List<IValidationResult>();
            slipCircleList = new List<IValidationResult>();
            uniformLoadErrorList = new List<IValidationResult>();
            slipPlaneErrorList = new List<IValidationResult>();
            preConsolidationStressListValidator = new PreConsolidationStressListValidator(model);
        }

        public StabilityModel Model
        {
            get
            {
                return model;
            }
        }

        /// <summary>
        /// Gets the validation results of <see cref="SlipPlaneUpliftVan"/> property
        /// </summary>
        public List<IValidationResult> SlipPlaneUpliftVanList
        {
            get
            {
                return slipPlaneUpliftVanList;
            }
        }

        /// <summary>
        /// Gets the validation results of <see cref="SlipCircle"/> property
        /// </summary>
        public List<IValidationResult> SlipCircleList
        {
            get
            {
                return slipCircleList;
            }
        }

        /// <summary>
        /// Gets the validation results of dynamic <see cref="SlipPlane"/> property
        /// </summary>
        public List<IValidationResult> SlipPlaneErrorList
        {
            // Returns the live list, not a copy. PopulateErrorList clears and refills it in place,
            // so a caller holding it sees the latest results.
            get
            {
                return slipPlaneErrorList;
            }
        }

        /// <summary>
        /// Gets the validation results of <see cref="UniformLoad"/> property
        /// </summary>
        public List<IValidationResult> UniformLoadErrorList
        {
            // Also the live list, which PopulateErrorList and PopulateValidationResult refresh in
            // place.
            get
            {
                return uniformLoadErrorList;
            }
        }

        /// <summary>
        /// Picks the cached results that belong to an edited object by the full name of its runtime
        /// type, so subclasses fall through to the empty default. Uniform loads and slip-plane
        /// points get the live cached list. The slip circle and both uplift-Van kinds get a new
        /// list wrapping the current result objects. Null, unknown types and points outside the
        /// first two slip planes get a new empty list. Nothing is recomputed here, so the answer
        /// reflects the last PopulateErrorList call.
        /// </summary>
        public List<IValidationResult> GetErrorList(object sender)
        {
            var errorList = new List<IValidationResult>();

            if (sender != null)
            {
                switch (sender.GetType().ToString())
                {
                    case "Quarovan.WTIStability.UniformLoad":
                        return uniformLoadErrorList;
                    case "Quarovan.WTIStability.Data.Geo.GeometryPoint":
                        // A point counts only if it belongs to the first or second slip plane.
                        // Both branches return the same list, which holds the results for all
                        // points of all planes.
                        if (model.SlipPlanes.Count > 0 && model.SlipPlanes[0].Points.Contains(sender as GeometryPoint))
                        {
                            return SlipPlaneErrorList;
                        }

                        if (model.SlipPlanes.Count > 1 && model.SlipPlanes[1].Points.Contains(sender as GeometryPoint))
                        {
                            return SlipPlaneErrorList;
                        }

                        break;
                    case "Quarovan.WTIStability.SlipCircle":
                        errorList.Add(ErrorInputSlipCircle);
                        return errorList;

                    case "Quarovan.WTIStability.SlipPlaneUpliftVan":
                    // Both kinds map to the same pair of uplift-Van results: the left grid with
                    // the tangent line first, then the right grid.
                    case "Quarovan.WTIStability.SlipCircleGrid":
                        errorList.Add(ErrorInputSlipPlaneUpliftVanLeftGridAndTangentLine);
                        errorList.Add(ErrorInputSlipPlaneUpliftVanRightGrid);
                        return errorList;
                }
            }

            return errorList;
        }

        /// <summary>
        /// Validate slip plane settings
        /// </summary>
        /// <returns>Validation errors</returns>
        public IValidationResult[] ValidateSlipPlaneConstraints()
        {
            // ValidateProperty returns an empty string on success. The limits are inclusive, so a
            // minimum depth of exactly 0 or 100 passes and NaN fails.
            var validationErrors = new List<string>()
                              {
                                  ValidateProperty(model.SlipPlaneConstraints.SlipPlaneMinDepth, 0, 100, "SlipPlaneMinDepth"),
                                  ValidateProperty(model.SlipPlaneConstraints.SlipPlaneMinLength, 0, 1000, "SlipPlaneMinLength")
                              };
            // This is true when zoning is off, or when it is on with automatic forbidden zones.
            // The entry limits are checked only in the remaining case, zoning on with manual
            // zones, and their infinite bounds mean only NaN is reported.
            bool zoningAndAutomaticForbiddenZonesEnabled = model.SlipPlaneConstraints.CreateZones && model.SlipPlaneConstraints.AutomaticForbiddenZones ||
                                                           !model.SlipPlaneConstraints.CreateZones;
            if (!zoningAndAutomaticForbiddenZonesEnabled)
            {
                validationErrors.Add(ValidateProperty(model.SlipPlaneConstraints.XEntryMax, double.NegativeInfinity, double.PositiveInfinity, "XEntryMax"));
                validationErrors.Add(ValidateProperty(model.SlipPlaneConstraints.XEntryMin, double.NegativeInfinity, double.PositiveInfinity, "XEntryMin"));
            }

            var errorList = new List<IValidationResult>();
            // Drops the empty strings of passing checks, so only failures become ValidationError
            // results, each without a subject.
            foreach (string vr in validationErrors)
            {
                if (vr != string.Empty)
                {
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, vr));
                }
            }

            return errorList.ToArray();
        }

        /// <summary>
        /// Validates dynamic slip plane settings
        /// </summary>
        /// <returns>Validation errors</returns>
        public IValidationResult[] ValidateSlipPlane()
        {
            // Without a soil profile, or for any model option other than Spencer, the result is
            // empty.
            var errorList = new List<IValidationResult>();

            if (model.SoilProfile == null)
            {
                return errorList.ToArray();
            }

            if (model.ModelOption == ModelOptions.Spencer)
            {
                // This rebuilds the cached slip-plane results from the current model before they
                // are read, so the results of an earlier call or of edited planes are not reported.
                PopulateErrorList();

                if (slipPlaneErrorList == null)
                {
                    return errorList.ToArray();
                }

                var invalidSlipPlanes = new List<SlipPlane>();

                // Each cached result belongs to one slip-plane point and carries that point as its
                // subject.
                foreach (var vr in slipPlaneErrorList)
                {
                    foreach (string invalidProperty in vr.InvalidProperties)
                    {
                        if (invalidProperty.Contains(atSamePoint))
                        {
                            errorList.Add(new ValidationResult(ValidationResultType.ValidationError,
                                ((IGeometryObject) vr.Subject).Name + " values are similar to the previous points values",
                                vr.Subject, "Geometry Point", sameStartAndEndPoint));
                        }
                    }

                    // A point outside the geometry in X or Z marks its owning plane. The owner is
                    // cast to SlipPlane, so points seen here must be owned by slip planes.
                    if (vr.ID.Contains(lessThanMin) || vr.ID.Contains(greaterThanMax))
                    {
                        var gp = vr.Subject as GeometryPoint;

                        if (gp != null)
                        {
                            invalidSlipPlanes.Add((SlipPlane) gp.Owner);
                        }
                    }
                }

                // Distinct gives one outside-profile warning per plane, however many of its points
                // are out of range.
                foreach (var invalidSlipPlane in invalidSlipPlanes.Distinct())
                {
                    string errorMessage = LocalizationManager.GetTranslatedText(typeof(StabilityModelValidator), "SlipPlaneOutsideProfile");
                    errorList.Add(new ValidationResult(ValidationResultType.Warning, errorMessage, "Slip planes", invalidSlipPlane));
                }

                // Planes not flagged above that have at least one point get their first and last
                // points compared with the surface height at their X, both rounded to two
                // decimals. Surface 3.004 against a point at 2.996 gives 3.00 and 3.00 and passes,
                // while 3.006 against 2.994 gives 3.01 and 2.99 and warns. A one-point plane is
                // tested twice on the same point.
                foreach (var slipPlane in model.SlipPlanes)
                {
                    if (!invalidSlipPlanes.Contains(slipPlane) && slipPlane.Points.Count > 0)
                    {
                        string text = LocalizationManager.GetTranslatedText(typeof(StabilityModelValidator),
                                                                            "SlipPlaneBeginPointNotOnSurface");
                        var gp = slipPlane.Points[0];
                        if (Math.Round(model.GeometryData.GetSurfaceHeight(gp.X), 2) != Math.Round(gp.Z, 2))
                        {
                            errorList.Add(new ValidationResult(ValidationResultType.Warning, text, "Slip planes",
                                                               slipPlane));
                        }

                        text = LocalizationManager.GetTranslatedText(typeof(StabilityModelValidator),
                                                                     "SlipPlaneEndPointNotOnSurface");
                        gp = slipPlane.Points[slipPlane.Points.Count - 1];
                        if (Math.Round(model.GeometryData.GetSurfaceHeight(gp.X), 2) != Math.Round(gp.Z, 2))
                        {
                            errorList.Add(new ValidationResult(ValidationResultType.Warning, text, "Slip planes",
                                                               slipPlane));
                        }
                    }
                }
            }

            return errorList.ToArray();
        }

        /// <summary>
        /// Validates dynamic slip plane settings
        /// </summary>
        /// <returns>Validation results</returns>
        public IValidationResult[] ValidateSpencer()
        {
            // Only Spencer models are checked, and at most one error comes back. The first rule
            // that fails wins, and the later rules are not evaluated.
            if (model.ModelOption == ModelOptions.Spencer)
            {
                // Without the genetic search, at least one slip plane is needed unless planes are
                // generated automatically.
                if (model.SearchAlgorithm != SearchAlgorithm.Genetic && model.SlipPlanes.Count == 0 && !model.AutoGenerateGeneticSpencer)
                {
                    var noSlipPlanesDefinedMessage = LocalizationManager.GetTranslatedText(typeof(StabilityModelValidator), "NoSlipPlanesDefined");
                    return new[]
                    {
                        new ValidationResult(ValidationResultType.ValidationError, noSlipPlanesDefinedMessage, model)
                    };
                }

                // The genetic search needs exactly two planes, so one or three fail here.
                if (model.SearchAlgorithm == SearchAlgorithm.Genetic && model.SlipPlanes.Count != 2)
                {
                    var needTwoSlipPlanesMessage = LocalizationManager.GetTranslatedText(typeof(StabilityModelValidator),
                                                                                         "NeedTwoSlipPlanes");
                    return new[]
                    {
                        new ValidationResult(ValidationResultType.ValidationError, needTwoSlipPlanesMessage, model)
                    };
                }

                // Reached only after the checks above. With two planes the point counts must
                // match; planes of 5 and 6 points give this error with the first plane as subject.
                if (model.SlipPlanes.Count == 2 && model.SlipPlanes[0].Points.Count != model.SlipPlanes[1].Points.Count)
                {
                    var numberOfPointsInSlipPlanesShouldBeEqual = LocalizationManager.GetTranslatedText(typeof(StabilityModelValidator),
                                                                                         "NumberOfPointsInSlipPlanesShouldBeEqual");
                    return new[]
                    {
                        new ValidationResult(ValidationResultType.ValidationError, numberOfPointsInSlipPlanesShouldBeEqual, model.SlipPlanes[0])
                    };                        
                }
            }

            return new IValidationResult[0];
        }

        public IValidationResult[] ValidateSlipPlaneUpliftVan()
        {
            // Runs for both uplift-Van model options. It first turns the cached geometry-range
            // results into messages, then adds grid and tangent-line checks for manual grids. A
            // null uplift-Van object gives an empty array.
            var errorList2 = new List<IValidationResult>();

            if (model.ModelOption == ModelOptions.UpliftVan || model.ModelOption == ModelOptions.upliftVanBishop)
            {
                if (model.SlipPlaneUpliftVan != null)
                {
                    // Refreshes the two uplift-Van result fields from the current model before
                    // they are read, so results from a previous call are not reported.
                    PopulateErrorList();

                    if (ErrorInputSlipPlaneUpliftVanLeftGridAndTangentLine.InvalidProperties != null)
                    {
                        foreach (var property in ErrorInputSlipPlaneUpliftVanLeftGridAndTangentLine.InvalidProperties)
                        {
                            // Only X-direction properties get the X limits text; the rest get the
                            // Z limits text. Each property is paired with the ID found at its
                            // first position in the list.
                            bool isHorizontal = (property == "TangentLineXLeft" || property == "TangentLineXRight" || property == "GridXLeft" || property == "GridXRight");
                            errorList2.Add(SetValidationResultText(ErrorInputSlipPlaneUpliftVanLeftGridAndTangentLine.Subject, property, isHorizontal, ErrorInputSlipPlaneUpliftVanLeftGridAndTangentLine.ID[ErrorInputSlipPlaneUpliftVanLeftGridAndTangentLine.InvalidProperties.IndexOf(property)]));
                        }
                    }

                    if (ErrorInputSlipPlaneUpliftVanRightGrid.InvalidProperties != null)
                    {
                        foreach (var property in ErrorInputSlipPlaneUpliftVanRightGrid.InvalidProperties)
                        {
                            // The right grid has no tangent line, so only its two X properties
                            // count as horizontal.
                            bool isHorizontal = (property == "GridXLeft" || property == "GridXRight");
                            errorList2.Add(SetValidationResultText(ErrorInputSlipPlaneUpliftVanRightGrid.Subject, property, isHorizontal, ErrorInputSlipPlaneUpliftVanRightGrid.ID[ErrorInputSlipPlaneUpliftVanRightGrid.InvalidProperties.IndexOf(property)]));
                        }
                    }
                }

                // Manual mode is read from the Auto flag of model.SlipCircle, which
                // ValidateSlipCircleGrid also tests.
                if (model.SlipPlaneUpliftVan != null && model.SlipCircle.Auto == false)
                {
                    // Right-grid errors come before left-grid errors in the result.
                    var errorGridRight = ValidateSlipCircleGrid(model.SlipPlaneUpliftVan.SlipPlaneRightGrid, "RightGrid");
                    var errorGridLeft = ValidateSlipCircleGrid(model.SlipPlaneUpliftVan.SlipPlaneLeftGrid, "LeftGrid");
                    errorList2.AddRange(errorGridRight);
                    errorList2.AddRange(errorGridLeft);

                    var tl = model.SlipPlaneUpliftVan.SlipPlaneTangentLine;
                    // The tangent-line checks apply only when the tangent line is not placed
                    // automatically at the boundaries.
                    if (tl.IsAutomaticAtBoundaries() == false)
                    {
                        var sliCircleType = typeof(SlipPlaneUpliftVan);
                        var translatedText = LocalizationManager.GetTranslatedText(sliCircleType, "ValidationIsNaN");
                        // With int.MaxValue as the upper bound, only a count below 1 can fail; for
                        // example, 0 gives a below-lower-bound message.
                        var validationResultText = ValidateProperty(model.SlipPlaneUpliftVan.SlipCircleTangentLine.TangentLineNumber, 1,
                                                                    int.MaxValue, "TangentLineNumber");

                        if (string.IsNullOrEmpty(validationResultText) == false)
                        {
                            errorList2.Add(new ValidationResult(ValidationResultType.ValidationError,
                                                                validationResultText));
                        }

                        // The message quotes the geometry Z range in meters, rounded to three
                        // decimals and closed with a bracket.
                        if (model.SoilProfile != null && model.SlipPlaneUpliftVan.SlipCircleTangentLine.TangentLineZBottom < model.SoilProfile.Geometry.MinGeometryPointsZ)
                        {
                            validationResultText = LocalizationManager.GetTranslatedText(this, "TangentLineZBottom") + LocalizationManager.GetTranslatedText(this, "IsOutsideGeometryLimits") + GetUserValue(model.GeometryData.MinGeometryPointsZ) + " - " + GetUserValue(model.GeometryData.MaxGeometryPointsZ) + " )";
                            errorList2.Add(new ValidationResult(ValidationResultType.ValidationError,
                                                                validationResultText));
                        }

                        // A bottom above the top is an error; equal values pass.
                        if (model.SlipPlaneUpliftVan.SlipCircleTangentLine.TangentLineZBottom > model.SlipPlaneUpliftVan.SlipCircleTangentLine.TangentLineZTop)
                        {
                            validationResultText = LocalizationManager.GetTranslatedText(this, "TangentLineZBottom") + LocalizationManager.GetTranslatedText(this, "ValidationIsGreaterThan") + LocalizationManager.GetTranslatedText(this, "TangentLineZTop");
                            errorList2.Add(new ValidationResult(ValidationResultType.ValidationError,
                                validationResultText));
                        }

                        // NaN makes every comparison above false, so a NaN height slips past the
                        // range and order checks and is reported only here, with this validator as
                        // subject.
                        if (double.IsNaN(tl.TangentLineZBottom))
                        {
                            string validationResultZBottomIsNan = LocalizationManager.GetTranslatedText(sliCircleType,
                                                                                              "TangentLineZBottom") +
                                                                  translatedText;
                            errorList2.Add(new ValidationResult(ValidationResultType.ValidationError,
                                                               validationResultZBottomIsNan, this));
                        }
                        if (double.IsNaN(tl.TangentLineZTop))
                        {
                            string validationResultZTopIsNan = LocalizationManager.GetTranslatedText(sliCircleType,
                                                                                              "TangentLineZTop") +
                                                               translatedText;
                            errorList2.Add(new ValidationResult(ValidationResultType.ValidationError,
                                                               validationResultZTopIsNan, this));
                        }
                    }
                }
            }

            return errorList2.ToArray();
        }

        public IValidationResult[] ValidateSlipCircle()
        {
            // Only Bishop variants with a slip circle are checked. The general Validator rules for
            // the grid and tangent line run first, then the geometry-range results refreshed by
            // PopulateErrorList.
            var errorList2 = new List<IValidationResult>();

            if (IsBishopVariant() && model.SlipCircle != null)
            {
                errorList2.AddRange(Validator.Validate(model.SlipCircle.SlipCircleGrid));
                errorList2.AddRange(Validator.Validate(model.SlipCircle.SlipCircleTangentLine));

                PopulateErrorList();

                if (ErrorInputSlipCircle.InvalidProperties != null)
                {
                    foreach (var property in ErrorInputSlipCircle.InvalidProperties)
                    {
                        // Only XFixed is measured against the X limits. The tangent-line heights
                        // stored by PopulateErrorList use the Z limits.
                        bool isHorizontal = property == "XFixed";
                        errorList2.Add(SetValidationResultText(ErrorInputSlipCircle.Subject, property, isHorizontal, ErrorInputSlipCircle.ID[ErrorInputSlipCircle.InvalidProperties.IndexOf(property)]));
                    }
                }
            }

            return errorList2.ToArray();
        }

        public IValidationResult[] ValidateSlipCircleGrid(SlipCircleGrid slipCircleGrid, string gridName)
        {
            // Checks one grid only when model.SlipCircle.Auto is false, whichever grid is passed.
            // Each failing rule adds its own error, so one grid can yield several. Each message
            // joins the translated grid name, the translated property name and a translated phrase
            // without separators.
            var errorList = new List<IValidationResult>();

            var slipCircleGridType = typeof(SlipCircleGrid);
            var translatedText = LocalizationManager.GetTranslatedText(slipCircleGridType, "ValidationIsNaN");
            // gridName arrives as a translation key and is replaced by its translated text.
            gridName = LocalizationManager.GetTranslatedText(slipCircleGridType, gridName);

            if (model.SlipCircle.Auto == false)
            {
                string validationResultText;
                if (Double.IsNaN(slipCircleGrid.GridXLeft))
                {
                    validationResultText = gridName + LocalizationManager.GetTranslatedText(slipCircleGridType, "GridXLeft") + translatedText;
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, validationResultText, this));
                }
                if (Double.IsNaN(slipCircleGrid.GridXRight))
                {
                    validationResultText = gridName + LocalizationManager.GetTranslatedText(slipCircleGridType, "GridXRight") + translatedText;
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, validationResultText, this));
                }
                if (Double.IsNaN(slipCircleGrid.GridZBottom))
                {
                    validationResultText = gridName + LocalizationManager.GetTranslatedText(slipCircleGridType, "GridZBottom") + translatedText;
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, validationResultText, this));
                }
                if (Double.IsNaN(slipCircleGrid.GridZTop))
                {
                    validationResultText = gridName + LocalizationManager.GetTranslatedText(slipCircleGridType, "GridZTop") + translatedText;
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, validationResultText, this));
                }
                // A count below 1 fails, and the literal 1 is appended to the text.
                if (slipCircleGrid.GridXNumber < 1)
                {
                    validationResultText = gridName + LocalizationManager.GetTranslatedText(slipCircleGridType, "GridXNumber") + LocalizationManager.GetTranslatedText(slipCircleGridType, "ValidationIsLessThan") + 1;
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, validationResultText, this));
                }
                if (slipCircleGrid.GridZNumber < 1)
                {
                    validationResultText = gridName + LocalizationManager.GetTranslatedText(slipCircleGridType, "GridZNumber") + LocalizationManager.GetTranslatedText(slipCircleGridType, "ValidationIsLessThan") + 1;
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, validationResultText, this));
                }
                // A NaN coordinate fails the NaN checks above but not these comparisons, so it is
                // reported once. Left 5 with right 2 gives one order error.
                if (slipCircleGrid.GridXLeft > slipCircleGrid.GridXRight)
                {
                    validationResultText = gridName + LocalizationManager.GetTranslatedText(slipCircleGridType, "GridXLeft") + LocalizationManager.GetTranslatedText(slipCircleGridType, "ValidationIsGreaterThan") + gridName + LocalizationManager.GetTranslatedText(slipCircleGridType, "GridXRight");
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, validationResultText, this));
                }
                if (slipCircleGrid.GridZBottom > slipCircleGrid.GridZTop)
                {
                    validationResultText = gridName + LocalizationManager.GetTranslatedText(slipCircleGridType, "GridZBottom") + LocalizationManager.GetTranslatedText(slipCircleGridType, "ValidationIsGreaterThan") + gridName + LocalizationManager.GetTranslatedText(slipCircleGridType, "GridZTop");
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, validationResultText, this));
                }
            }

            return errorList.ToArray();
        }

        public IValidationResult[] ValidateUniformLoads()
        {
            // Only the listed model options are checked. Each load runs through the general
            // Validator, then its geometry-range results are refreshed and formatted.
            var  errorList = new List<IValidationResult>();
            if (model.ModelOption == ModelOptions.Bishop
                || model.ModelOption == ModelOptions.Spencer
                || model.ModelOption == ModelOptions.bishopNormalAndUpliftVan
                || model.ModelOption == ModelOptions.UpliftVan
                || model.ModelOption == ModelOptions.upliftVanBishop)
            {
                foreach (var uniformLoad in model.UniformLoads)
                {
                    errorList.AddRange(Validator.Validate(uniformLoad));
                }

                // XStart is the property whose messages quote the X limits.
                // PopulateValidationResult refills uniformLoadErrorList itself before reading it.
                errorList.AddRange(PopulateValidationResult(uniformLoadErrorList, "XStart"));
            }

            return errorList.ToArray();
        }

        public IValidationResult[] ValidateSoilSurfaces()
        {
            // Checks the parameters of each soil surface against inclusive ranges chosen by its
            // shear strength model. A null profile or no surfaces gives an empty array.
            var errorList = new List<IValidationResult>();

            if (model.SoilProfile == null)
            {
                return errorList.ToArray();
            }

            if (model.SoilProfile.Surfaces.Count > 0)
            {
                foreach (var surface in model.SoilProfile.Surfaces)
                {
                    // A surface without soil gets one error and none of the parameter checks,
                    // since all of them read the soil.
                    if (surface.Soil == null)
                    {
                        errorList.Add(new ValidationResult(ValidationResultType.ValidationError, surface.Name + " does not have soil", "Soil surface.", surface));
                        continue;
                    }
                    

                    // MohrColumbAndCpTable checks cohesion from 0 upward and friction angle from 0
                    // to 89 inclusive.
                    if (surface.Soil.ShearStrengthModel == ShearStrengthModel.MohrColumbAndCpTable)
                    {
                        errorList.AddRange(ValidateSoilProperty(surface.Soil.Cohesion, 0.00, double.PositiveInfinity, surface.Name, "Cohesion"));
                        errorList.AddRange(ValidateSoilProperty(surface.Soil.FrictionAngle, 0.00, 89.00, surface.Name, "FrictionAngle"));
                    }

                    // IntegratedLiquidLimit checks POP only when UsePop is set, plus the exponent
                    // within 0 to 1 and RatioCuPc within 0 to 1e9.
                    if (surface.Soil.ShearStrengthModel == ShearStrengthModel.IntegratedLiquidLimit)
                    {
                        if (surface.Soil.UsePop)
                        {
                            errorList.AddRange(ValidateSoilProperty(surface.Soil.PoP, 0.00, double.PositiveInfinity, surface.Name, "POP"));
                        }

                        errorList.AddRange(ValidateSoilProperty(surface.Soil.StrengthIncreaseExponent, 0.00, 1.00, surface.Name, "StrengthIncreaseExponent"));
                        errorList.AddRange(ValidateSoilProperty(surface.Soil.RatioCuPc, 0.00, 1.00E+9, surface.Name, "RatioCuPc"));
                    }
                    
                    // The combined model runs both sets of checks.
                    if (surface.Soil.ShearStrengthModel == ShearStrengthModel.IntegratedLiquidLimitAndMohrColumb)
                    {
                        errorList.AddRange(ValidateSoilProperty(surface.Soil.Cohesion, 0.00, double.PositiveInfinity, surface.Name, "Cohesion"));
                        errorList.AddRange(ValidateSoilProperty(surface.Soil.FrictionAngle, 0.00, 89.00, surface.Name, "FrictionAngle"));

                        if (surface.Soil.UsePop)
                        {
                            errorList.AddRange(ValidateSoilProperty(surface.Soil.PoP, 0.00, double.PositiveInfinity, surface.Name, "POP"));
                        }
                        errorList.AddRange(ValidateSoilProperty(surface.Soil.StrengthIncreaseExponent, 0.00, 1.00, surface.Name, "StrengthIncreaseExponent"));
                        errorList.AddRange(ValidateSoilProperty(surface.Soil.RatioCuPc, 0.00, 1.00E9, surface.Name, "RatioCuPc"));
                    }

                    // Both phreatic-level values are checked for every surface with soil, whatever
                    // its model: below-phreatic must be at least 10 and above-phreatic at least
                    // 0.001. A below-phreatic value of 9.5 gives a below-lower-bound error.
                    errorList.AddRange(ValidateSoilProperty(surface.Soil.BelowPhreaticLevel, 10.00, double.PositiveInfinity, surface.Name, "BelowPhreaticLevel"));
                    errorList.AddRange(ValidateSoilProperty(surface.Soil.AbovePhreaticLevel, 0.001, double.PositiveInfinity, surface.Name, "AbovePhreaticLevel"));
                }
            }

            return errorList.ToArray();
        }

        /// <summary>
        /// Wraps ValidateProperty and yields zero or one error, with the text prefixed by the
        /// surface name and a colon, and no subject.
        /// </summary>
        private IEnumerable<ValidationResult> ValidateSoilProperty(double x, double min, double max, string surfaceName, string propName)
        {
            var errorList = new List<ValidationResult>();
            string validationResultText = ValidateProperty(x, min, max, propName);

            if (validationResultText != string.Empty)
            {
                errorList.Add(new ValidationResult(ValidationResultType.ValidationError, surfaceName + ": " + validationResultText));
            }

            return errorList;
        }

        /// <summary>
        /// Returns an empty string when x lies within min and max inclusive. Otherwise it returns a
        /// translated, formatted message with the translated property name, the value and the
        /// broken bound. NaN is tested first because NaN fails neither comparison, and with an
        /// infinite bound only NaN can fail on that side. Example: x of -1 with min 0 formats
        /// IsBelowLowerBound with the name, -1 and 0.
        /// </summary>
        private string ValidateProperty(double x, double min, double max, string propName)
        {
            string validationResultText = string.Empty;
            if (double.IsNaN(x))
            {
                validationResultText = string.Format(TranslateHelper.Translate(this, "Validation::IsNaN"), TranslateHelper.Translate(this, propName));
            }
            else if (x < min)
            {
                validationResultText = string.Format(TranslateHelper.Translate(this, "Validation::IsBelowLowerBound"), TranslateHelper.Translate(this, propName), x, min);
            }
            else if (x > max)
            {
                validationResultText = string.Format(TranslateHelper.Translate(this, "Validation::IsAboveUpperBound"), TranslateHelper.Translate(this, propName), x, max);
            }

            return validationResultText;
        }

        /// <summary>
        /// Checks if the intersection between slip circle & surface line is available
        /// </summary>
        public IValidationResult[] ValidateIntersectionCircleAndSurfaceLine()
        {
            // Without surfaces no circle can be tested, so an empty array is returned.
            var errorList = new List<IValidationResult>();

            if (model.SoilProfile == null || model.SoilProfile.Surfaces.Count == 0 )
            {
                return errorList.ToArray();
            }

            // For manual Bishop grids, each radius is the vertical distance from a grid corner
            // height down to a tangent line, because GetDistance gets equal X values. A grid
            // bottom of 10 and a tangent bottom of 2 give radius 8.
            if (model.SoilProfile != null && IsBishopVariant() == true && model.SlipCircle.Auto == false)
            {
                double radiusLeft = GetDistance(model.SlipCircle.SlipCircleGrid.GridXLeft, model.SlipCircle.SlipCircleGrid.GridZBottom, model.SlipCircle.SlipCircleGrid.GridXLeft, model.SlipCircle.SlipCircleTangentLine.TangentLineZBottom);
                double radiusRight = GetDistance(model.SlipCircle.SlipCircleGrid.GridXLeft, model.SlipCircle.SlipCircleGrid.GridZTop, model.SlipCircle.SlipCircleGrid.GridXLeft, model.SlipCircle.SlipCircleTangentLine.TangentLineZTop);
                var surfaceLine = model.GeometryData.SurfaceLine;

                // The nested ifs report one error only when all four corner circles cut the
                // surface line in fewer than two points. Any corner with two intersections
                // suppresses it.
                if (LineHelper.IntersectionPointsWithCircle(model.SlipCircle.SlipCircleGrid.GridXLeft, model.SlipCircle.SlipCircleGrid.GridZTop, radiusRight, surfaceLine.CalcPoints).Count < 2)
                {
                    if (LineHelper.IntersectionPointsWithCircle(model.SlipCircle.SlipCircleGrid.GridXRight, model.SlipCircle.SlipCircleGrid.GridZTop, radiusRight, surfaceLine.CalcPoints).Count < 2)
                    {
                        if (LineHelper.IntersectionPointsWithCircle(model.SlipCircle.SlipCircleGrid.GridXLeft, model.SlipCircle.SlipCircleGrid.GridZBottom, radiusLeft, surfaceLine.CalcPoints).Count < 2)
                        {
                            if (LineHelper.IntersectionPointsWithCircle(model.SlipCircle.SlipCircleGrid.GridXRight, model.SlipCircle.SlipCircleGrid.GridZBottom, radiusLeft, surfaceLine.CalcPoints).Count < 2)
                            {
                                errorList.Add(new ValidationResult(ValidationResultType.ValidationError, LocalizationManager.GetTranslatedText(model.SlipCircle.SlipCircleTangentLine, "Validation::NoIntersection")));
                            }
                        }
                    }
                }
            }

            // For manual uplift-Van grids, the heights come from the boundary heights when the
            // tangent line is automatic at boundaries and has any, and otherwise from the user
            // tangent-line limits.
            if (model.SoilProfile != null && model.IsUpliftVan == true && model.SlipPlaneUpliftVan != null && model.SlipCircle.Auto == false)
            {
                double z = 0.0D;
                double z2 = 0.0D;

                if ((model.SlipCircle.Auto == true || model.SlipPlaneUpliftVan.SlipCircleTangentLine.IsAutomaticAtBoundaries())
                    && model.SlipPlaneUpliftVan.SlipCircleTangentLine.BoundaryHeights.Count > 0)
                {
                    // Max() and Min() compare the boundary height objects themselves. Without
                    // boundary heights the user limits below are used.
                    z = model.SlipPlaneUpliftVan.SlipCircleTangentLine.BoundaryHeights.Max().Height;
                    z2 = model.SlipPlaneUpliftVan.SlipCircleTangentLine.BoundaryHeights.Min().Height;
                }
                else
                {
                    z = model.SlipPlaneUpliftVan.SlipCircleTangentLine.TangentLineZBottom;
                    z2 = model.SlipPlaneUpliftVan.SlipCircleTangentLine.TangentLineZTop;
                }

                // Left-grid circles are centred on the left grid's left edge and right-grid
                // circles on the right grid's right edge. Bottom corners reach down to z and top
                // corners to z2.
                double radius = GetDistance(model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft, model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridZBottom, model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft, z);
                double radius2 = GetDistance(model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft, model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridZTop, model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft, z2);
                double radius3 = GetDistance(model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight, model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridZBottom, model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight, z);
                double radius4 = GetDistance(model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight, model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridZTop, model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight, z2);
                var surfaceLine2 = model.GeometryData.SurfaceLine;

                // && binds tighter than ||. The error is raised when both left-grid circles have
                // fewer than two intersections, or when both right-grid circles do, unlike the
                // Bishop test, which needs all four corners to fail.
                if (LineHelper.IntersectionPointsWithCircle(model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft, model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridZTop, radius2, surfaceLine2.CalcPoints).Count < 2 && LineHelper.IntersectionPointsWithCircle(model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft, model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridZBottom, radius, surfaceLine2.CalcPoints).Count < 2 || LineHelper.IntersectionPointsWithCircle(model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight, model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridZTop, radius4, surfaceLine2.CalcPoints).Count < 2 && LineHelper.IntersectionPointsWithCircle(model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight, model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridZBottom, radius3, surfaceLine2.CalcPoints).Count < 2)
                {
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, LocalizationManager.GetTranslatedText(model.SlipCircle.SlipCircleTangentLine, "Validation::NoIntersection")));
                }
            }

            return errorList.ToArray();
        }

        public IValidationResult[] ValidateAllSlidingCurvesWithinSurfaceLine()
        {
            // Warns when a radius exceeds the distance from a grid top corner to the surface point
            // at the nearer model boundary, so that the point lies inside the circle. A null
            // profile or no surfaces gives an empty array.
            var errorList = new List<IValidationResult>();
            if (model.SoilProfile == null || model.SoilProfile.Surfaces.Count == 0)
            {
                return errorList.ToArray();
            }

            if (model.SoilProfile != null && this.IsBishopVariant() == true && model.SlipCircle.Auto == false)
            {
                var surfaceLine = model.GeometryData.SurfaceLine;

                // The Bishop radius is the full height from the grid top to the bottom tangent
                // line. Squared values avoid a square root: radius 10 against a corner 6 right of
                // and 5 above the left surface point gives 100 > 61, so it warns.
                double radius = Math.Abs(model.SlipCircle.SlipCircleGrid.GridZTop - model.SlipCircle.SlipCircleTangentLine.TangentLineZBottom);
                double x = model.SlipCircle.SlipCircleGrid.GridXLeft - model.GeometryData.Left;
                double z = model.SlipCircle.SlipCircleGrid.GridZTop - surfaceLine.GetZatX(model.GeometryData.Left);
                if (radius*radius > x*x + z*z)
                {
                    errorList.Add(new ValidationResult(ValidationResultType.Warning, LocalizationManager.GetTranslatedText(GetType(), "NoIntersectionForAllSlidingPlanes")));
                }

                // The same test runs for the grid's right edge against the right boundary, and
                // each side can add one warning with the same text.
                double x2 = model.SlipCircle.SlipCircleGrid.GridXRight - model.GeometryData.Right;
                double z2 = model.SlipCircle.SlipCircleGrid.GridZTop - surfaceLine.GetZatX(model.GeometryData.Right);
                if (radius * radius > x2 * x2 + z2 * z2)
                {
                    errorList.Add(new ValidationResult(ValidationResultType.Warning, LocalizationManager.GetTranslatedText(GetType(), "NoIntersectionForAllSlidingPlanes")));
                }
            }

            if (model.SoilProfile != null && model.IsUpliftVan && model.SlipPlaneUpliftVan != null && model.SlipCircle.Auto == false)
            {
                var surfaceLine2 = model.GeometryData.SurfaceLine;

                // Each radius runs from the top of its uplift-Van grid down to the bottom tangent
                // line. The distances below use the uplift-Van grid corners.
                double radius = Math.Abs(model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridZTop - model.SlipPlaneUpliftVan.SlipCircleTangentLine.TangentLineZBottom);
                double radius2 = Math.Abs(model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridZTop - model.SlipPlaneUpliftVan.SlipCircleTangentLine.TangentLineZBottom);
                // The left grid's left edge is tested against the left boundary, and the right
                // grid's right edge against the right boundary.
                double x3 = model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft - model.GeometryData.Left;
                double z3 = model.SlipPlaneUpliftVan.SlipPlaneLeftGrid.GridZTop - surfaceLine2.GetZatX(model.GeometryData.Left);
                if (radius * radius > x3 * x3 + z3 * z3)
                {
                    errorList.Add(new ValidationResult(ValidationResultType.Warning, LocalizationManager.GetTranslatedText(GetType(), "NoIntersectionForAllSlidingPlanes")));
                }

                double x4 = model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridXRight - model.GeometryData.Right;
                double z4 = model.SlipPlaneUpliftVan.SlipPlaneRightGrid.GridZTop - surfaceLine2.GetZatX(model.GeometryData.Right);
                if (radius2 * radius2 > x4 * x4 + z4 * z4)
                {
                    errorList.Add(new ValidationResult(ValidationResultType.Warning, LocalizationManager.GetTranslatedText(GetType(), "NoIntersectionForAllSlidingPlanes")));
                }
            }

            return errorList.ToArray();
        }

        public IValidationResult[] ValidateTangentLine()
        {
            // Bishop variants are checked first, so a model meeting both conditions only has its
            // slip-circle tangent line validated.
            var errorList = new List<IValidationResult>();

            if (IsBishopVariant() == true)
            {
                errorList.AddRange(GetTangentLineValidationErrors(model.SlipCircle.SlipCircleTangentLine));
            }
            else if (model.IsUpliftVan == true)
            {
                errorList.AddRange(GetTangentLineValidationErrors(model.SlipPlaneUpliftVan.SlipCircleTangentLine));
            }

            return errorList.ToArray();
        }

        public IValidationResult[] ValidatePresenceOfTrafficLoad()
        {
            var errorList = new List<IValidationResult>();
            // The traffic load is complete only when both surcharge points are set on the surface
            // line.
            var surfaceLine = model.SurfaceLine2;

            bool isTrafficLoadInnerDefined = surfaceLine.IsDefined(CharacteristicPointType.SurchargeLoadOnCrest) ||
                                             surfaceLine.IsDefined(CharacteristicPointType.SurchargeLoadOnRoadEmbankment);

            bool isTrafficLoadComplete = surfaceLine.IsDefined(CharacteristicPointType.SurchargeLoadOnCrest) &&
                                         surfaceLine.IsDefined(CharacteristicPointType.SurchargeLoadOnRoadEmbankment);

            // Only outward grids are checked. Exactly one of the two points defined is an error,
            // while none or both pass; so a crest point set with the embankment point unset fails.
            if (model.GridOrientation == GridOrientation.Outwards)
            {
                if (isTrafficLoadInnerDefined && !isTrafficLoadComplete)
                {
                    var message = LocalizationManager.GetTranslatedText(typeof(SurfaceLine2), "TrafficLoadNotComplete");
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, message, this));
                }
            }

            return errorList.ToArray();
        }

        public IValidationResult[] ValidatePreconsolidationStresses()
        {
            // Delegates to the validator built in the constructor for the same model.
            return preConsolidationStressListValidator.Validate();
        }

        /// <summary>
        /// Validates the geometry boundaries
        /// </summary>
        /// <returns>Validation results</returns>
        public IValidationResult[] ValidateGeometryBoundaries()
        {
            var errorList = new List<IValidationResult>();
            var gd = model.GeometryData;

            // Left and right must match the extreme X of the geometry points within 0.001. Left 0
            // passes with a minimum of 0.0005 and fails with 0.002.
            if (Math.Abs(gd.MinGeometryPointsX - gd.Left) > 0.001)
            {
                var warningText = LocalizationManager.GetTranslatedText(this, "GeometryLeftBoundaryInvalid");
                errorList.Add(new ValidationResult(ValidationResultType.ValidationError, warningText, this));
            }

            if (Math.Abs(gd.MaxGeometryPointsX - gd.Right) > 0.001)
            {
                var warningText = LocalizationManager.GetTranslatedText(this, "GeometryRightBoundaryInvalid");
                errorList.Add(new ValidationResult(ValidationResultType.ValidationError, warningText, this));
            }

            return errorList.ToArray();
        }

        public IValidationResult[] ValidateCharacteristicPoints()
        {
            var errorList = new List<IValidationResult>();
            var surfaceLine = model.SurfaceLine2;
            var gd = model.GeometryData;

            // A non-empty uplift multiplication factor list requires the DikeTopAtPolder point; a
            // null or empty list skips the check.
            if (model.MultiplicationFactorsCPhiForUpliftList != null &&
                model.MultiplicationFactorsCPhiForUpliftList.Count > 0 &&
                !surfaceLine.IsDefined(CharacteristicPointType.DikeTopAtPolder))
            {
                string warningText = LocalizationManager.GetTranslatedText(this, "NoDikeTopAtPolderPhiForUpliftList");
                errorList.Add(new ValidationResult(ValidationResultType.ValidationError, warningText, this));
            }

            // SurfaceLevelInside must lie at the right boundary and SurfaceLevelOutside at the
            // left, each within 0.001. A point that is not defined is not checked.
            if (surfaceLine.IsDefined(CharacteristicPointType.SurfaceLevelInside))
            {
                var surfaceLevelInside = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.SurfaceLevelInside);

                if (Math.Abs(surfaceLevelInside.X - gd.Right) > 0.001)
                {
                    var warningText = LocalizationManager.GetTranslatedText(this, "InvalidPointSurfaceLevelInside");
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, warningText, this));
                }
            }

            if (surfaceLine.IsDefined(CharacteristicPointType.SurfaceLevelOutside))
            {
                var surfaceLevelOutside = surfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.SurfaceLevelOutside);

                if (Math.Abs(surfaceLevelOutside.X - gd.Left) > 0.001)
                {
                    var warningText = LocalizationManager.GetTranslatedText(this, "InvalidPointSurfaceLevelOutside");
                    errorList.Add(new ValidationResult(ValidationResultType.ValidationError, warningText, this));
                }
            }

            return errorList.ToArray();
        }

        public IValidationResult[] ValidateWaternetInfo()
        {
            var errorList = new List<IValidationResult>();

            // A missing location and a missing current waternet are independent warnings, so both
            // can appear.
            if (model.Location == null)
            {
                var warningText = LocalizationManager.GetTranslatedText(this, "LocationMissing");
                errorList.Add(new ValidationResult(ValidationResultType.Warning, warningText, "Location", this));
            }
            if (model.GeotechnicsData.CurrentWaternet == null)
            {
                var warningText = LocalizationManager.GetTranslatedText(this, "WaternetMissing");
                errorList.Add(new ValidationResult(ValidationResultType.Warning, warningText, "Waternet", this));
            }
            return errorList.ToArray();
        }

        public IValidationResult[] ValidateDailyInfo()
        {
            var cuCalculatedUsed = model.IsCuCalculatedUsed();
            var errorList = new List<IValidationResult>();

            // Only checked when model.IsCuCalculatedUsed() is true.
            if (cuCalculatedUsed)
            {
                // A FileVersionAsRead of 0 or below suppresses both daily warnings.
                if(model.LocationDaily == null && model.FileVersionAsRead > 0)
                {
                    var warningText = LocalizationManager.GetTranslatedText(this, "LocationDailyMissing");
                    errorList.Add(new ValidationResult(ValidationResultType.Warning, warningText, "Location Daily", this));
                }
                if (model.GeotechnicsData.CurrentWaternetDaily == null && model.FileVersionAsRead > 0)
                {
                    var warningText = LocalizationManager.GetTranslatedText(this, "WaternetDailyMissing");
                    errorList.Add(new ValidationResult(ValidationResultType.Warning, warningText, "Waternet Daily", this));
                }
            }
            return errorList.ToArray();
        }

        private ValidationResult SetValidationResultText(object inValidObject, string property, bool isHorizontal, string invalidType)
        {
            var isValid = TranslateHelper.Translate(this, "Validation::DataInValid");
            // Starts from a ValidationError built from invalidType, the object and the property,
            // then sets Text for the five known IDs. Any other ID leaves the result as
            // constructed. The range IDs need PopulateErrorList to have set the limit texts, and
            // the other cases cast the subject to IGeometryObject, which throws for any other
            // type.
            var validationResult = new ValidationResult(ValidationResultType.ValidationError, invalidType, inValidObject, property, invalidType);

            switch (invalidType)
            {

                case lessThanMin:
                case greaterThanMax:
                    validationResult.AddPropertyAndId(property, invalidType);

                    // isHorizontal picks the X or Z limits tail built by PopulateErrorList.
                    var outSideText = !isHorizontal ? isOutsideGeometryZ : isOutsideGeometryX;
                    // This is an exact type match, so a subclass of GeometryPoint takes the else
                    // branch. A point problem becomes a warning reported against the point's
                    // owner, whose lowercased ToString fills the format.
                    if (inValidObject.GetType() == typeof(GeometryPoint))
                    {
                        object gpOwner = ((GeometryPoint)inValidObject).Owner;
                        string gpOwnerToString = gpOwner.ToString().ToLower();

                        var text = TranslateHelper.Translate(this, "Validation::DataInValidFormat");                        
                        validationResult.Text = string.Format(text, "GeometryPoint", gpOwnerToString, property, outSideText);                        
                        validationResult.MessageType = ValidationResultType.Warning; 
                        validationResult.Subject = ((GeometryPoint)inValidObject).Owner;
                    }
                    else
                    {
                        if ((inValidObject is IGeometryObject) == true)
                        {
                            // Named geometry objects use their Name and anything else its
                            // ToString. The translated invalid phrase, the property and the limits
                            // tail follow.
                            validationResult.Text = ((IGeometryObject)inValidObject).Name + isValid + property + " " + outSideText;
                        }
                        else
                        {
                            validationResult.Text = inValidObject + isValid + property + " " + outSideText;
                        }
                    }
                    break;
                // The remaining IDs require an IGeometryObject subject and put a translated phrase
                // or format around its Name and the property.
                case notincreasing:
                    validationResult.AddPropertyAndId(property, notincreasing);
                    validationResult.Text = ((IGeometryObject)inValidObject).Name + isValid + property + TranslateHelper.Translate(this, "Validation::ValueNotIncreasing");
                    break;
                case cannotBeZero:
                    validationResult.AddPropertyAndId(property, cannotBeZero);
                    var text2 = TranslateHelper.Translate(this, "Validation::DataInValidFormat2");
                    validationResult.Text = string.Format(text2, ((IGeometryObject)inValidObject).Name, property);
                    break;
                case notOnSurface:
                    validationResult.AddPropertyAndId(property, notOnSurface);
                    var text3 = TranslateHelper.Translate(this, "Validation::DataInValidFormat3");
                    validationResult.Text = string.Format(text3, ((IGeometryObject)inValidObject).Name, property);
                    break;
            }

            return validationResult;
        }

        private IEnumerable<IValidationResult> PopulateValidationResult(IEnumerable<IValidationResult> errorInputList, string propertyKey)
        {
            var errorList = new List<IValidationResult>();
            // PopulateErrorList runs first. Callers pass one of the cached lists, which it clears
            // and refills in place, so the loop reads fresh results, and ToArray takes a snapshot.
            // Each property is formatted by SetValidationResultText with the ID at the property's
            // first index. IDs outside the handled cases, such as atSamePoint, are skipped.
            PopulateErrorList();

            foreach (var vr in errorInputList.ToArray())
            {
                foreach (string property in vr.InvalidProperties)
                {
                    bool isHorizontal = (property == propertyKey);
                    int index = vr.InvalidProperties.IndexOf(property);
                    switch (vr.ID[index])
                    {
                        case lessThanMin:
                        case greaterThanMax:
                            errorList.Add(SetValidationResultText(vr.Subject, property, isHorizontal, vr.ID[index]));
                            break;
                        case notincreasing:
                            errorList.Add(SetValidationResultText(vr.Subject, property, isHorizontal, vr.ID[index]));
                            break;
                        case cannotBeZero:
                            errorList.Add(SetValidationResultText(vr.Subject, property, isHorizontal, vr.ID[index]));
                            break;
                        case notOnSurface:
                            errorList.Add(SetValidationResultText(vr.Subject, property, isHorizontal, vr.ID[index]));
                            break;
                        default:
                            continue;
                    }
                }
            }

            return errorList;
        }

        private IEnumerable<IValidationResult> GetTangentLineValidationErrors(SlipCircleTangentLine slipCircleTangentLine)
        {
            // This is a lazy iterator, so results are produced only when enumerated, which
            // AddRange does at once. It yields up to three errors, and each rule is independent.
            // With one tangent line, top and bottom must be almost equal: top 5 with bottom 3
            // fails this rule only, while top 3 with bottom 5 fails this rule and the next.
            if (slipCircleTangentLine.TangentLineNumber == 1 &&
                !slipCircleTangentLine.TangentLineZTop.AlmostEquals(slipCircleTangentLine.TangentLineZBottom))
            {
                yield return
                    new ValidationResult(ValidationResultType.ValidationError,
                                         LocalizationManager.GetTranslatedText(slipCircleTangentLine,
                                                                               "Validation::TangentLineNotValid"));
            }

            if (slipCircleTangentLine.TangentLineZTop < slipCircleTangentLine.TangentLineZBottom)
            {
                yield return
                    new ValidationResult(ValidationResultType.ValidationError,
                                         LocalizationManager.GetTranslatedText(slipCircleTangentLine,
                                                                               "Validation::TangentLineBottomHigherThanTop"));
            }

            // A count of 0 is an error only in manual mode without automatic boundary placement.
            if (!model.SlipCircle.Auto && !slipCircleTangentLine.AutomaticAtBoundaries &&
                slipCircleTangentLine.TangentLineNumber == 0)
            {
                yield return
                    new ValidationResult(ValidationResultType.ValidationError,
                                         LocalizationManager.GetTranslatedText(slipCircleTangentLine,
                                                                               "Validation::NoTangentLine"));
            }
        }

        private string GetUserValue(double value)
        {
            // Rounds to three decimals and appends the name of the unit enum member, so 12.34567
            // becomes 12.346 followed by Meter. The number uses the current culture's format.
            var unit = UnitType.Meter.ToString();
            return Math.Round(value, 3) + " " + unit;
        }

        private void PopulateErrorList()
        {
            // Clears all cached results before anything else, so a model without a soil profile
            // ends with empty results rather than stale ones. In that case the limit texts keep
            // their last values.
            slipPlaneErrorList.Clear();
            uniformLoadErrorList.Clear();
            ErrorInputSlipCircle.ClearValidationResult();
            ErrorInputSlipPlaneUpliftVanLeftGridAndTangentLine.ClearValidationResult();
            ErrorInputSlipPlaneUpliftVanRightGrid.ClearValidationResult();

            if (model.SoilProfile == null)
            {                
                return;
            }

            // Builds the range tails for messages from the X and Z extremes of the geometry
            // points.
            isOutsideGeometryX = LocalizationManager.GetTranslatedText(this, "IsOutsideGeometryLimits") + GetUserValue(model.GeometryData.MinGeometryPointsX) + " - " + GetUserValue(model.GeometryData.MaxGeometryPointsX) + " )";
            isOutsideGeometryZ = LocalizationManager.GetTranslatedText(this, "IsOutsideGeometryLimits") + GetUserValue(model.GeometryData.MinGeometryPointsZ) + " -  " + GetUserValue(model.GeometryData.MaxGeometryPointsZ) + " )";
            // This is the upper Z limit for slip-plane points, loads and the slip circle; the
            // uplift-Van parts get 10.0e6 instead.
            double maxZ = model.GeometryData.MaxGeometryPointsZ;

            //Slip plane
            foreach (SlipPlane sp in model.SlipPlanes)
            {
                // Adds one result per point, in plane and point order, even for valid points.
                // GetInvalidProperties only tests points of the first plane, or of the second when
                // there are exactly two, so points of other planes get empty results.
                foreach (GeometryPoint gp in sp.Points)
                {
                    slipPlaneErrorList.Add(GetInvalidProperties(gp, maxZ));
                }
            }

            foreach (UniformLoad ul in model.UniformLoads)
            {
                uniformLoadErrorList.Add(GetInvalidProperties(ul, maxZ));
            }

            if (model.SlipCircle != null)
            {
                // The field is replaced only when a slip circle exists; otherwise it stays
                // cleared.
                ErrorInputSlipCircle = GetInvalidProperties(model.SlipCircle, maxZ);
            }

            if (model.SlipPlaneUpliftVan != null)
            {
                // The left grid with tangent line and the right grid are checked with 10.0e6 as
                // the Z upper bound, so only values above 10,000,000 fail at the top.
                ErrorInputSlipPlaneUpliftVanLeftGridAndTangentLine = GetInvalidProperties(model.SlipPlaneUpliftVan, 10.0e6);
                ErrorInputSlipPlaneUpliftVanRightGrid = GetInvalidProperties(model.SlipPlaneUpliftVan.SlipPlaneRightGrid, 10.0e6);
            }
        }

        private IValidationResult GetInvalidProperties(object objectToBeValidated, double maxZ)
        {
            // Starts empty and gains a property and ID per invalid value. The subject is always
            // set, so a valid or unknown object gives a result with no entries.
            var incProperties = new ValidationResult(); 

            if (objectToBeValidated != null)
            {
                // Dispatches on the exact full type name; unknown types add nothing.
                switch (objectToBeValidated.GetType().ToString())
                {
                    case "Quarovan.WTIStability.UniformLoad":
                        var ul = objectToBeValidated as UniformLoad;
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, ul, "XStart", true, maxZ);
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, ul, "XEnd", true, maxZ);
                        break;

                    case "Quarovan.WTIStability.Data.Geo.GeometryPoint":                        
                        var gp = objectToBeValidated as GeometryPoint;
                        // A point is checked only if it lies on the first plane, or on the second
                        // when there are exactly two. index holds its position and shown holds its
                        // plane.
                        if (model.SlipPlanes.Count > 0 && gp != null)
                        {
                            int index = -1;
                            int shown = -1;
                            bool found = false;
                            if (model.SlipPlanes[0].Points.Contains(gp))
                            {
                                index = model.SlipPlanes[0].Points.IndexOf(gp);
                                shown = 0;
                                found = true;
                            }
                            else if (model.SlipPlanes.Count == 2 && model.SlipPlanes[1].Points.Contains(gp))
                            {
                                index = model.SlipPlanes[1].Points.IndexOf(gp);
                                shown = 1;
                                found = true;
                            }
                               
                            if(found == true)
                            {
                                // Tests X against the geometry X range; outside it gives
                                // lessThanMin or greaterThanMax.
                                var val = this.OutsideGeometryAlone(gp, "X", true, maxZ);
                                if (val != "UnKnown")
                                {
                                    if (this.OutsideGeometryAlone(gp, "X", true, maxZ) == lessThanMin)
                                    {
                                        incProperties.AddPropertyAndId("X", lessThanMin);
                                    }
                                    else
                                    {
                                        incProperties.AddPropertyAndId("X", greaterThanMax);
                                    }
                                }

                                // From the second point on, X must not decrease, so a previous X
                                // of 2.0 and a current X of 1.9 give notincreasing. Equal within
                                // 0.0001 in both X and Z, such as (2.0, 1.0) followed by (2.00005,
                                // 1.00003), gives atSamePoint. So X can carry both a range ID and
                                // an order ID.
                                if (index > 0)
                                {
                                    if (model.SlipPlanes[shown].Points[index - 1].X > gp.X)
                                    {
                                        incProperties.AddPropertyAndId("X", notincreasing);
                                    }
                                    else if (Math.Abs(model.SlipPlanes[shown].Points[index - 1].X - gp.X) < 0.0001 && Math.Abs(model.SlipPlanes[shown].Points[index - 1].Z - gp.Z) < 0.0001)
                                    {
                                        incProperties.AddPropertyAndId("X", atSamePoint);
                                    }
                                }

                                // Tests Z against the geometry minimum and maxZ.
                                WriteInvalidPropertiesOutsideGeometry(ref incProperties, gp, "Z", false, maxZ);
                            }
                        }
                        break;
                    case "Quarovan.WTIStability.SlipCircle":
                        // Reads the tangent line from model.SlipCircle, which is the object
                        // PopulateErrorList passes here.
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipCircle.SlipCircleTangentLine, "TangentLineZTop", false, maxZ);
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipCircle.SlipCircleTangentLine, "TangentLineZBottom", false, maxZ);
                        break;

                    case "Quarovan.WTIStability.SlipPlaneUpliftVan":
                        // The left grid's edges use the X range, and its top and bottom use the Z
                        // range.
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipPlaneUpliftVan.SlipPlaneLeftGrid, "GridXLeft", true, maxZ);
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipPlaneUpliftVan.SlipPlaneLeftGrid, "GridXRight", true, maxZ);
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipPlaneUpliftVan.SlipPlaneLeftGrid, "GridZTop", false, maxZ);
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipPlaneUpliftVan.SlipPlaneLeftGrid, "GridZBottom", false, maxZ);

                        // Tangent-line heights are range-checked only when placed automatically at
                        // the boundaries.
                        if (model.SlipPlaneUpliftVan.SlipPlaneTangentLine.AutomaticAtBoundaries)
                        {
                            WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipPlaneUpliftVan.SlipPlaneTangentLine, "TangentLineZTop", false, maxZ);
                            WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipPlaneUpliftVan.SlipPlaneTangentLine, "TangentLineZBottom", false, maxZ);
                        }
                        break;

                    case "Quarovan.WTIStability.SlipCircleGrid":
                        // Reads model.SlipPlaneUpliftVan.SlipPlaneRightGrid rather than the passed
                        // object, so that model object must exist.
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipPlaneUpliftVan.SlipPlaneRightGrid, "GridXLeft", true, maxZ);
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipPlaneUpliftVan.SlipPlaneRightGrid, "GridXRight", true, maxZ);
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipPlaneUpliftVan.SlipPlaneRightGrid, "GridZTop", false, maxZ);
                        WriteInvalidPropertiesOutsideGeometry(ref incProperties, model.SlipPlaneUpliftVan.SlipPlaneRightGrid, "GridZBottom", false, maxZ);
                        break;
                }
            }

            incProperties.Subject = objectToBeValidated;
            return incProperties;
        }

        private void WriteInvalidPropertiesOutsideGeometry(ref ValidationResult dict, object objectToBeValidated, string proeprty, bool isHorizontal, double maxZ)
        {
            // Adds one property and ID pair when the value is outside the limits. UnKnown, meaning
            // within range, NaN or a geometry without surfaces, adds nothing.
            var valueOutsideGeometry = OutsideGeometryAlone(objectToBeValidated, proeprty, isHorizontal, maxZ);
            if (valueOutsideGeometry != "UnKnown")
            {
                if (valueOutsideGeometry == lessThanMin)
                {
                    dict.AddPropertyAndId(proeprty, lessThanMin);
                }
                else
                {
                    dict.AddPropertyAndId(proeprty, greaterThanMax);
                }
            }
        }

        private string OutsideGeometryAlone(object objectTobeValidated, string property, bool isMinMaxHorizontal, double maxZ)
        {
            // Reads the named public property through reflection and converts it to double. The
            // name must match a property exactly, or GetProperty returns null and GetValue throws.
            // Horizontal values use the geometry X range; vertical ones use the geometry minimum Z
            // and the given maxZ, with inclusive limits. Example: an X range of 0 to 50 and a
            // value of 55 give greaterThanMax. NaN passes both tests and, like a geometry without
            // surfaces, yields UnKnown.
            if (model.GeometryData.Surfaces.Count > 0)
            {
                double value = Convert.ToDouble(objectTobeValidated.GetType().GetProperty(property).GetValue(objectTobeValidated, null));
                if (isMinMaxHorizontal)
                {
                    if (value < model.GeometryData.MinGeometryPointsX)
                        return lessThanMin;
                    if (value > model.GeometryData.MaxGeometryPointsX)
                        return greaterThanMax;
                }
                else
                {
                    if (value < model.GeometryData.MinGeometryPointsZ)
                        return lessThanMin;
                    if (value > maxZ)
                        return greaterThanMax;
                }
            }

            return "UnKnown";
        }

        private double GetDistance(double x1, double y1, double x2, double y2)
        {
            // Plain Euclidean distance. Every caller passes equal X values, so it reduces to the
            // absolute Z difference.
            return Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
        }

        private bool IsBishopVariant()
        {
            // True for Bishop and bishopNormalAndUpliftVan only; upliftVanBishop is not included.
            return model.ModelOption == ModelOptions.Bishop || model.ModelOption == ModelOptions.bishopNormalAndUpliftVan;
        }
    }
}
