/*
 * Checks the preconsolidation stress points of a stability model's soil profile and returns what
 * it finds as validation results. Validate first confirms that the profile, every surface's soil
 * and the surface line exist. It adds an error when soils or the surface line are absent. Only
 * after that, and only if some undrained soil has UsePop off, does it run four checks that each
 * append warnings to one shared list. The model is fixed at construction and only read.
 */
using System.Collections.Generic;
using System.Linq;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability
{
    public class PreConsolidationStressListValidator
    {
        /// <summary>
        /// Ids attached to the results next to their translated text, one per kind of finding.
        /// </summary>
        public const string CannotValidateMissingDataId = "NO_VALIDATE_MISSING_DATA";
        public const string DataOutOfBounds = "PRECONSOLIDATION_DATA_OUT_OF_BOUNDS";
        public const string DataOnLayerBoundary = "PRECONSOLIDATION_DATA_ON_LAYER_BOUNDARY"; 
        
        private readonly StabilityModel model;

        public PreConsolidationStressListValidator(StabilityModel stabilityModel)
        {
            model = stabilityModel;
        }

        /// <summary>
        /// Returns an empty array when nothing is wrong or when the soil profile is absent. The
        /// gate check runs first because the later checks dereference the soils and SurfaceLine2
        /// directly.
        /// </summary>
        public IValidationResult[] Validate()
        {
            var validationMessages = new List<IValidationResult>();
            
            if (RequiredDataAvailableForValidation(validationMessages))
            {
                if (IsPreconsolidationStressDataRequired())
                {
                    // This call can add several warnings, one per offending point, while each
                    // following check adds at most one for the whole list.
                    ValidateDataNotMissing(validationMessages);
                    ValidateDataInsideProfileBounds(validationMessages);
                    ValidateDataAvailableForSoilProfile(validationMessages);
                    ValidateDataNotOnLayerBoundary(validationMessages);
                }
            }

            return validationMessages.ToArray();
        }

        private bool RequiredDataAvailableForValidation(ICollection<IValidationResult> validationMessages)
        {
            // A missing profile stops validation silently: false is returned and no message is
            // added.
            var missingDataForValidation = model.SoilProfile == null;
            if (missingDataForValidation)
            {
                return false;
            }

            // Any surface without a soil, or a missing surface line, ends validation with one
            // error naming the profile.
            if (model.SoilProfile.Surfaces.Any(s => s.Soil == null) || model.SurfaceLine2 == null)
            {
                var errorText = TranslateHelper.Translate(this, "Validation::NoValidationDueLackingData_LocationName{0}");
                var message = string.Format(errorText, model.SoilProfile.Name);
                validationMessages.Add(new ValidationResult(ValidationResultType.Error, message, model)
                                           .AddPropertyAndId(model.GetMemberName(m => m.SoilProfile.PreconsolidationStresses), 
                                           CannotValidateMissingDataId));
                return false;
            }
            return true;
        }

        private bool IsPreconsolidationStressDataRequired()
        {
            // Soils are non-null here because the gate check ran first; a single undrained soil
            // with UsePop false is enough to require the data.
            return model.SoilProfile.Surfaces.Any(s => s.Soil.ShearStrengthModel == ShearStrengthModel.Undrained && !s.Soil.UsePop);
        }

        private ValidationResult Create_NoPreconsolidationStress_ValidationResult()
        {
            var errorText = TranslateHelper.Translate(this, "Validation::NoPreconsolidationStress_LocationName{0}");
            var message = string.Format(errorText, model.SoilProfile.Name);
            var validationMessage = new ValidationResult(ValidationResultType.Warning, message, model)
                .AddPropertyAndId(model.GetMemberName(m => m.SoilProfile.PreconsolidationStresses), "NO_PRE_CON_DATA");
            return validationMessage;
        }


        private void ValidateDataNotMissing(ICollection<IValidationResult> validationMessages)
        {
            // A point with a NaN value and also a NaN X or Z gets two warnings, one from each
            // loop.
            foreach (var preconsolidationStress in model.SoilProfile.PreconsolidationStresses.Where(x => double.IsNaN(x.StressValue)))
            {
                var error = TranslateHelper.Translate(this, "Validation::PreconsolidationStressValueMissing{0}{1}");
                var errorMessage = string.Format(error, preconsolidationStress.X, preconsolidationStress.Z);
                var validationPSV = new ValidationResult(ValidationResultType.Warning, errorMessage, model)
                    .AddPropertyAndId(model.GetMemberName(m => m.SoilProfile.PreconsolidationStresses), DataOutOfBounds);
                validationMessages.Add(validationPSV);
            }

            foreach (var preconsolidationStress in model.SoilProfile.PreconsolidationStresses.Where(x => double.IsNaN(x.X) || double.IsNaN(x.Z)))
            {
                var error = TranslateHelper.Translate(this, "Validation::PreconsolidationStressCoordinateMissing{0}{1}");
                var errorMessage = string.Format(error, preconsolidationStress.X, preconsolidationStress.Z);
                var validationPSC = new ValidationResult(ValidationResultType.Warning, errorMessage, model)
                    .AddPropertyAndId(model.GetMemberName(m => m.SoilProfile.PreconsolidationStresses), DataOutOfBounds);
                validationMessages.Add(validationPSC);
            }
            
        }

        private void ValidateDataInsideProfileBounds(ICollection<IValidationResult> validationMessages)
        {
            // Adds one warning for the whole list, however many points lie above the surface.
            if (model.SoilProfile.PreconsolidationStresses.Any(PreConsolidationStressOutsideSoilProfileBounds))
            {
                var errorText = TranslateHelper.Translate(this, "Validation::PreconsolidationStressOutOfBounds_LocationName{0}");
                var message = string.Format(errorText, model.SoilProfile.Name);
                var validationResult = new ValidationResult(ValidationResultType.Warning, message, model)
                    .AddPropertyAndId(model.GetMemberName(m => m.SoilProfile.PreconsolidationStresses), DataOutOfBounds);
                validationMessages.Add(validationResult);
            }
        }

        private bool PreConsolidationStressOutsideSoilProfileBounds(PreConsolidationStress preConsolidationStress)
        {
            // Example: if the surface line is at Z = 2.0 at the point's X, a point at Z = 2.5 is
            // outside and one at Z = 2.0 is not; a NaN Z compares false and counts as inside.
            var topSoilLayerZ = model.SurfaceLine2.Geometry.GetZatX(preConsolidationStress.X);
            return topSoilLayerZ < preConsolidationStress.Z;
        }

        private void ValidateDataAvailableForSoilProfile(ICollection<IValidationResult> validationMessages)
        {
            // An empty stress list gives the NO_PRE_CON_DATA warning.
            if (!PreConsolidationDataAvailableForSoilProfile())
            {
                validationMessages.Add(Create_NoPreconsolidationStress_ValidationResult());
            }
        }

        private bool PreConsolidationDataAvailableForSoilProfile()
        {
            return model.SoilProfile.PreconsolidationStresses.Any();
        }

        private void ValidateDataNotOnLayerBoundary(ICollection<IValidationResult> validationMessages)
        {
            if (model.SoilProfile.PreconsolidationStresses.Any(PreConsolidationStressOnLayerBoundary))
            {
                var errorText = TranslateHelper.Translate(this, "Validation::PreconsolidationStressOnLayerBoundary_LocationName{0}");
                var message = string.Format(errorText, model.SoilProfile.Name);
                var validationResult = new ValidationResult(ValidationResultType.Warning, message, model)
                    .AddPropertyAndId(model.GetMemberName(m => m.SoilProfile.PreconsolidationStresses), DataOnLayerBoundary);
                validationMessages.Add(validationResult);
            }
        }

        private bool PreConsolidationStressOnLayerBoundary(PreConsolidationStress preConsolidationStress)
        {
            // True when the point lies on any curve of the model geometry, as ContainsPoint judges
            // it with MinimumSliceWidth (0.001) as its second argument. The loop keeps scanning
            // after a hit, but the result can only change from false to true.
            var psLocationOnGeometry = false;

            var point2D = new Point2D{X = preConsolidationStress.X, Z = preConsolidationStress.Z};
            foreach (var geometryCurve in model.Geometry.Curves)
            {
                if (geometryCurve.ContainsPoint(point2D, Constants.MinimumSliceWidth))
                {
                    psLocationOnGeometry = true;
                }
            }

            return psLocationOnGeometry;
        }
    }
}
