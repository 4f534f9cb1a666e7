/*
 * Configures an uplift-Van search with a left grid, a right grid and one shared set of tangent
 * lines. Each is linked back to this object, and the stability model is passed on to the tangent
 * lines when either one is replaced. XLeft and XRight cover the combined extent of both grids,
 * widened by the tangent offset and clipped to the geometry bounds. ActiveSide and ModelOption are
 * stored here but not used by this code.
 */
using System;
using Quarovan.WTIStability.Data;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data.Standard.Logging;

namespace Quarovan.WTIStability
{
    public class SlipPlaneUpliftVan : GeometryObject, ITangentLinesBoundaries, ISlipCircleGridOwner, IDisposable
    {
        private ActiveSideType activeSide;
        
        private ModelOptions modelOption;

        private StabilityModel stabilityModel;

        private SlipCircleGrid leftGrid = new SlipCircleGrid();

        private SlipCircleGrid rightGrid = new SlipCircleGrid();
 
        private SlipCircleTangentLine tangentLine = new SlipCircleTangentLine();

        /// <summary>
        /// The field initializers create both grids and the tangent lines. This body names them and
        /// sets their back-links.
        /// </summary>
        public SlipPlaneUpliftVan()
        {
            leftGrid.Name = "Calculation grid - Left";
            rightGrid.Name = "Calculation grid - Right";
            tangentLine.Name = "Calculation Tangent Lines";
            tangentLine.TangentLinesBoundaries = this;
            leftGrid.Owner = this;
            rightGrid.Owner = this;
        }

        [System.Xml.Serialization.XmlElement("LeftGrid")]
        public SlipCircleGrid SlipPlaneLeftGrid
        {
            get { return leftGrid; }
            // Replacing a grid also re-links its Owner. A null value would throw.
            set { leftGrid = value; leftGrid.Owner = this; }
        }
        [System.Xml.Serialization.XmlElement("RightGrid")]
        public SlipCircleGrid SlipPlaneRightGrid
        {
            get { return rightGrid; }
            set { rightGrid = value; rightGrid.Owner = this; }
        }
        [System.Xml.Serialization.XmlElement("TangentLines")]
        public SlipCircleTangentLine SlipPlaneTangentLine
        {
            get { return tangentLine; }
            set
            {
                // The previous tangent line is disposed, and then the new one is linked to this
                // object and to the current model.
                if (tangentLine != null)
                {
                    tangentLine.Dispose();
                }
                tangentLine = value;
                tangentLine.TangentLinesBoundaries = this;
                tangentLine.StabilityModel = StabilityModel;
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public ModelOptions ModelOption
        {
            get { return modelOption; }
            set { modelOption = value; }
        }
        public ActiveSideType ActiveSide
        {
            get { return activeSide; }
            set { activeSide = value; }
        }

        #region ITangentLinesBoundaries Members

        [System.Xml.Serialization.XmlIgnore]
        public StabilityModel StabilityModel
        {
            get { return stabilityModel; }
            set 
            {
                stabilityModel = value;
                if (tangentLine != null)
                {
                    tangentLine.StabilityModel = value;
                }
            }
        }
        /// <summary>
        /// A read-only alias, so code that asks for SlipCircleTangentLine finds the uplift-Van
        /// tangent lines.
        /// </summary>
        public SlipCircleTangentLine SlipCircleTangentLine
        {
            get { return SlipPlaneTangentLine; }
        }
        public double XLeft
        {
            get
            {
                // Uses whichever grid starts further left. Example: grid lefts of 4 and 10, offset
                // 1 and geometry left 0 give max(0, 4-1) = 3.
                return Math.Max(this.StabilityModel.GeometryData.Left, 
                                Math.Min(SlipPlaneLeftGrid.GridXLeft, 
                                SlipPlaneRightGrid.GridXLeft) - SlipCircleTangentLine.TangentLineOffset);
            }
        }
        public double XRight
        {
            get
            {
                // Uses whichever grid ends further right, plus the offset, capped at the
                // geometry's right bound. This needs a stability model, or it throws.
                return Math.Min(this.StabilityModel.GeometryData.Right, 
                                Math.Max(SlipPlaneLeftGrid.GridXRight, 
                                SlipPlaneRightGrid.GridXRight) + SlipCircleTangentLine.TangentLineOffset);
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Only the tangent lines are disposed. The grids keep this object as Owner.
        /// </summary>
        public virtual void Dispose()
        {
            tangentLine.Dispose();
        }
        #endregion
    }
}
