using System.Collections.Generic;
using System.Linq;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Finds the layers that a vertical line meets.
    /// </summary>
    public class LayerDetector
    {
        private readonly IEnumerable<SoilLayer2D> layers;
        private readonly List<LayerIntersection> layerList = new List<LayerIntersection>();

        /// <summary>
        /// Initializes a detector for the layers.
        /// </summary>
        public LayerDetector(IEnumerable<SoilLayer2D> layers)
        {
            this.layers = layers;
        }

        /// <summary>
        /// The layers met at the last x, top down.
        /// </summary>
        public List<LayerIntersection> LayerList
        {
            get { return layerList; }
        }

        /// <summary>
        /// Fills <see cref="LayerList"/> with one entry per layer that the vertical at x meets,
        /// top down; a layer that the vertical only touches is left out.
        /// </summary>
        public void DetermineMaterials(double x)
        {
            layerList.Clear();
            foreach (var layer in layers)
            {
                var heights = layer.GeometrySurface.GetVerticalCut(x);
                if (heights.Count > 0 && heights.Max() - heights.Min() > Constants.CAlmostZero)
                {
                    layerList.Add(new LayerIntersection(layer, new Point2D(x, heights.Max()), new Point2D(x, heights.Min())));
                }
            }

            layerList.Sort((a, b) => b.StartPoint.Z.CompareTo(a.StartPoint.Z));
        }
    }

    /// <summary>
    /// Where a vertical line meets a layer: from its top (start) to its bottom (end).
    /// </summary>
    public class LayerIntersection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LayerIntersection"/> class.
        /// </summary>
        public LayerIntersection(SoilLayer2D layer, Point2D startPoint, Point2D endPoint)
        {
            Layer = layer;
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        /// <summary>
        /// The layer met.
        /// </summary>
        public SoilLayer2D Layer { get; private set; }

        /// <summary>
        /// The top of the layer at the vertical.
        /// </summary>
        public Point2D StartPoint { get; private set; }

        /// <summary>
        /// The bottom of the layer at the vertical.
        /// </summary>
        public Point2D EndPoint { get; private set; }
    }
}
