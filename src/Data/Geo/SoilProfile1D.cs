using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The layers at one x of a profile, top down.
    /// </summary>
    public class SoilProfile1D
    {
        private readonly List<SoilLayer1D> layers = new List<SoilLayer1D>();

        /// <summary>
        /// The layers, top down.
        /// </summary>
        public List<SoilLayer1D> Layers
        {
            get { return layers; }
        }

        /// <summary>
        /// The number of layers.
        /// </summary>
        public int LayerCount
        {
            get { return layers.Count; }
        }

        /// <summary>
        /// The top of the highest layer; NaN without layers.
        /// </summary>
        public double TopLevel
        {
            get { return layers.Count == 0 ? double.NaN : layers[0].TopLevel; }
        }

        /// <summary>
        /// The highest layer of the run of aquifers at the bottom of the profile; null where the
        /// deepest layer is no aquifer.
        /// </summary>
        public SoilLayer1D BottomAquiferLayer
        {
            get
            {
                SoilLayer1D result = null;
                for (int i = layers.Count - 1; i >= 0 && layers[i].IsAquifer; i--)
                {
                    result = layers[i];
                }

                return result;
            }
        }
    }
}
