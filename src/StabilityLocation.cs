/*
 * Adapts a stability model to the Location base type: the soil profile, surface line and inward
 * direction are read live from the assigned StabilityModel rather than stored.
 */
using Quarovan.WaternetCreator;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using System.Xml.Serialization;

namespace Quarovan.WTIStability
{
    public class StabilityLocation : Location
    {
        /// <summary>
        /// This must be set before SoilProfile2D, Surfaceline or Inwards are read, since their
        /// getters dereference it.
        /// </summary>
        private StabilityModel stabilityModel;

        [XmlIgnore]
        public StabilityModel StabilityModel
        {
            get { return stabilityModel; }
            set { stabilityModel = value; }
        }

        [XmlIgnore]
        public override SoilProfile2D SoilProfile2D
        {
            get
            {
                return stabilityModel.SoilProfile;
            }
            // The empty setters discard any assigned value, so these properties always reflect the
            // model.
            set {}
        }

        [XmlIgnore]
        public override SurfaceLine2 Surfaceline
        {
            get
            {
                return stabilityModel.SurfaceLine2;
            }
            set { }
        }

        public override bool Inwards
        {
            get
            {
                // True only for GridOrientation.Inwards; every other orientation gives false.
                return (stabilityModel.GridOrientation == GridOrientation.Inwards);
            }
            set { }
        }

        public override string ToString()
        {
            return LocalizationManager.GetTranslatedText(typeof(StabilityLocation), "StabilityLocation");
        }
    }
}
