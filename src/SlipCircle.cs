/*
 * Configures a single-circle search. It owns a calculation grid, a moved grid and a set of tangent
 * lines, and links each of them back to this object as owner or as boundaries provider. The
 * stability model is passed on to the tangent lines whenever the model or the tangent line object
 * is replaced. XLeft and XRight give the horizontal range for tangent lines: the grid extent,
 * widened by the tangent offset and clipped to the geometry bounds. Dispose unlinks the grids and
 * disposes the tangent lines.
 */
using System;
using Quarovan.WTIStability.Data;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data.Standard.Logging;

using Point2D = Quarovan.WTIStability.Data.Geo.Point2D;

namespace Quarovan.WTIStability
{
    public class SlipCircle : GeometryObject, ITangentLinesBoundaries, ISlipCircleGridOwner, IDisposable
    {
        private StabilityModel stabilityModel;

        private bool auto = true;

        private SlipCircleGrid movedSlipCircleGrid = new SlipCircleGrid();
        private SlipCircleGrid slipCircleGrid = new SlipCircleGrid();

        private SlipCircleTangentLine slipCircleTangenTLine = new SlipCircleTangentLine();

        /// <summary>
        /// The field initializers have already created the grids and the tangent lines, so this
        /// body only names them and sets their back-links.
        /// </summary>
        public SlipCircle()
        {
            SlipCircleGrid.Name = "Calculation Grid";
            SlipCircleTangentLine.Name = "Calculation Tangent Lines";
            SlipCircleTangentLine.TangentLinesBoundaries = this;
            slipCircleGrid.Owner = this;
            movedSlipCircleGrid.Owner = this;
        }

        /// <summary>
        /// For StiX Serializer
        /// </summary>
        [System.Xml.Serialization.XmlElement("CalculationGrid")]
        public SlipCircleGrid SlipCircleGrid
        {
            get { return slipCircleGrid; }
            // Setting a grid also re-links its Owner. A null value would throw.
            set { slipCircleGrid = value; slipCircleGrid.Owner = this; }
        }

        public SlipCircleGrid MovedSlipCircleGrid
        {
            get { return movedSlipCircleGrid; }
            set { movedSlipCircleGrid = value; movedSlipCircleGrid.Owner = this; }
        }

        public virtual bool Auto
        {
            // Reads false whenever no stability model is set, whatever the stored flag says.
            get { return stabilityModel != null && auto; }
            set { auto = value; }
        }
        /// <summary>
        /// For StiX Serializer
        /// </summary>
        [System.Xml.Serialization.XmlElement("TangentLines")]
        public SlipCircleTangentLine SlipCircleTangentLine
        {
            get { return slipCircleTangenTLine; }
            set
            {
                // The old tangent line is disposed before it is replaced. The new one gets the
                // current model, so the model and the tangent line can be assigned in either
                // order.
                if (slipCircleTangenTLine != null)
                {
                    slipCircleTangenTLine.Dispose();
                }
                slipCircleTangenTLine = value;
                slipCircleTangenTLine.TangentLinesBoundaries = this;
                slipCircleTangenTLine.StabilityModel = StabilityModel;
            }
        }

        #region ITangentLinesBoundaries Members

        [System.Xml.Serialization.XmlIgnore]
        public StabilityModel StabilityModel
        {
            get { return stabilityModel; }
            set
            {
                stabilityModel = value;
                if (slipCircleTangenTLine != null)
                {
                    slipCircleTangenTLine.StabilityModel = value;
                }
            }
        }
        public double XLeft
        {
            get
            {
                // Example: geometry left 0, grid left 5 and offset 2 give max(0, 3) = 3. A grid
                // left of 1 gives max(0, -1) = 0. This needs a stability model, or it throws.
                return Math.Max(stabilityModel.GeometryData.Left, this.SlipCircleGrid.GridXLeft - SlipCircleTangentLine.TangentLineOffset);
            }
        }
        public double XRight
        {
            get
            {
                // This mirrors XLeft: the grid right edge plus the offset, capped at the
                // geometry's right bound.
                return Math.Min(stabilityModel.GeometryData.Right, this.SlipCircleGrid.GridXRight + SlipCircleTangentLine.TangentLineOffset);
            }
        }
        #endregion


        #region IDisposable Members

        /// <summary>
        /// The grids are unlinked and the tangent lines disposed. The StabilityModel reference is
        /// kept.
        /// </summary>
        public virtual void Dispose()
        {
            // Just in case this wasn't cleaned up before!
            this.slipCircleGrid.Owner = null;
            // Just in case this wasn't cleaned up before!
            this.movedSlipCircleGrid.Owner = null;
            this.slipCircleTangenTLine.Dispose();
        }

        #endregion
    }
}
