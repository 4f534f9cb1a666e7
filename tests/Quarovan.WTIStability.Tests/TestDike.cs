/*
 * Builds a stability model of a clay dike on layered subsoil for tests, with flags that switch a
 * polder ditch, an inner shoulder, a single-layer subsoil and the aquifer marking, and values that
 * move the sand top at the right edge and the river level. Build draws each layer as a closed
 * polygon through Add, which shares corner points between layers and gives each layer its soil. It
 * then marks the characteristic points at the same coordinates as the outline and sets both water
 * levels in automatic waternet mode. Tests also call Mark to add points and Layer to look up a
 * layer by name.
 */
using System.Collections.Generic;
using System.Linq;
using Quarovan.WaternetCreator;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Tests
{
    /// <summary>
    /// Builds the test dike: a clay dike (toe 10 to toe 34, crest 20 to 24 at 6 m) on a clay cover
    /// (top 0 m) over a sand aquifer (top -3 m, bottom -10 m), 0 to 60 m wide, with a river level of
    /// 4 m and a polder level of -0.5 m in Automatic waternet mode.
    /// </summary>
    internal class TestDike
    {
        /// <summary>
        /// When true, the polder surface gets a ditch 1.5 m deep from x 42 to 47, with matching
        /// characteristic points; when false, the polder surface runs flat at 0 to x 60.
        /// </summary>
        public bool Ditch { get; set; } = true;

        /// <summary>
        /// Adds an inner berm at 3.5 m from x 28 to 31 to the inner slope, together with its two
        /// characteristic points.
        /// </summary>
        public bool Shoulder { get; set; }

        /// <summary>
        /// Replaces sand, cover and dike with one soil body named Soil that reaches down to -15 m.
        /// </summary>
        public bool OneLayer { get; set; }

        /// <summary>
        /// Sets IsAquifer of the sand layer, or of the single Soil body when OneLayer is set; the
        /// two clay layers are passed false.
        /// </summary>
        public bool Aquifer { get; set; } = true;

        /// <summary>
        /// Height of the sand top at x 60; the top runs straight from (34, -3) to this point, so -3
        /// keeps it flat and any other value tilts the sand/cover boundary behind the dike.
        /// </summary>
        public double SandTopAtRight { get; set; } = -3;

        public double RiverLevel { get; set; } = 4;

        public StabilityModel Build()
        {
            var model = new StabilityModel();
            var profile = new SoilProfile2D { Name = "Test dike" };
            profile.Geometry.Left = 0;
            profile.Geometry.Right = 60;
            profile.Geometry.Bottom = OneLayer ? -15 : -10;

            var dikeTop = Shoulder
                ? new[] { P(10, 0), P(20, 6), P(24, 6), P(28, 3.5), P(31, 3.5), P(34, 0) }
                : new[] { P(10, 0), P(20, 6), P(24, 6), P(34, 0) };
            var polder = Ditch
                ? new[] { P(42, 0), P(43.5, -1.5), P(45.5, -1.5), P(47, 0), P(60, 0) }
                : new[] { P(60, 0) };
            if (OneLayer)
            {
                // Traced from the bottom left along the base, up at x 60, then right to left along
                // the surface through the reversed polder and dike points, ending at (0, 0); Add
                // closes it back to the start.
                var outline = new[] { P(0, -15), P(60, -15) }.Concat(polder.Reverse()).Concat(dikeTop.Reverse()).Concat(new[] { P(0, 0) });
                Add(profile, "Soil", 18, 20, Aquifer, outline);
            }
            else
            {
                // The sand top goes from (60, SandTopAtRight) back to (34, -3), so the cover above
                // can share the same three boundary points.
                Add(profile, "Sand", 18, 20, Aquifer, new[] { P(0, -10), P(60, -10), P(60, SandTopAtRight), P(34, -3), P(0, -3) });
                // The cover follows the sand top from left to right, then the surface from right
                // to left, including the dike base from 34 to 10 that the dike polygon also uses.
                var cover = new[] { P(0, -3), P(34, -3), P(60, SandTopAtRight) }.Concat(polder.Reverse()).Concat(new[] { P(34, 0), P(10, 0), P(0, 0) });
                Add(profile, "Clay cover", 14, 16, false, cover);
                // The dike polygon is open along its base; Add closes it with a curve from (34, 0)
                // back to (10, 0).
                Add(profile, "Clay dike", 17, 19, false, dikeTop);
            }

            model.SoilProfile = profile;
            // Characteristic points repeat the outline's corners and are added from the outer
            // surface to the inner edge in increasing X.
            Mark(model, CharacteristicPointType.SurfaceLevelOutside, 0, 0);
            Mark(model, CharacteristicPointType.DikeToeAtRiver, 10, 0);
            Mark(model, CharacteristicPointType.DikeTopAtRiver, 20, 6);
            Mark(model, CharacteristicPointType.DikeTopAtPolder, 24, 6);
            if (Shoulder)
            {
                Mark(model, CharacteristicPointType.ShoulderBaseInside, 28, 3.5);
                Mark(model, CharacteristicPointType.ShoulderTopInside, 31, 3.5);
            }

            Mark(model, CharacteristicPointType.DikeToeAtPolder, 34, 0);
            if (Ditch)
            {
                Mark(model, CharacteristicPointType.DitchDikeSide, 42, 0);
                Mark(model, CharacteristicPointType.BottomDitchDikeSide, 43.5, -1.5);
                Mark(model, CharacteristicPointType.BottomDitchPolderSide, 45.5, -1.5);
                Mark(model, CharacteristicPointType.DitchPolderSide, 47, 0);
            }

            Mark(model, CharacteristicPointType.SurfaceLevelInside, 60, 0);
            model.Location.WaternetCreationMode = WaternetCreationMode.Automatic;
            model.Location.WaterLevelRiver = RiverLevel;
            model.Location.WaterLevelPolder = -0.5;
            return model;
        }

        public static void Mark(StabilityModel model, CharacteristicPointType type, double x, double z)
        {
            model.CharacteristicPoints.Add(new CharacteristicPoint { CharacteristicPointType = type, GeometryPoint = new GeometryPoint { X = x, Z = z } });
        }

        public static SoilLayer2D Layer(StabilityModel model, string name)
        {
            // Single throws when no layer, or more than one layer, has the name, so a misspelled
            // name makes the test fail at once.
            return model.SoilProfile.Surfaces.Single(s => s.Name == name);
        }

        private static GeometryPoint P(double x, double z)
        {
            return new GeometryPoint { X = x, Z = z };
        }

        private static void Add(SoilProfile2D profile, string name, double dry, double wet, bool aquifer, IEnumerable<GeometryPoint> outline)
        {
            var points = outline.ToList();
            var geometry = profile.Geometry;
            // A point is added only when no point with the same X and Z is already in the
            // geometry, so corners shared by layers, such as (34, -3) of sand and cover, appear
            // once.
            geometry.Points.AddRange(points.Where(p => !geometry.Points.Any(q => q.X == p.X && q.Z == p.Z)));
            // One curve per edge, with the modulo joining the last point back to the first: four
            // points give edges 0-1, 1-2, 2-3 and 3-0. A shared edge gets a curve from each layer.
            geometry.Curves.AddRange(points.Select((p, i) => new GeometryCurve(p, points[(i + 1) % points.Count])));
            var surface = new GeometrySurface(points) { Name = name };
            geometry.Surfaces.Add(surface);
            // Every layer uses Mohr-Coulomb with a 30 degree friction angle; only the unit weights
            // above and below the phreatic line differ, for example 14 and 16 for the cover.
            var soil = new Soil { ShearStrengthModel = ShearStrengthModel.MohrColumbAndCpTable, FrictionAngle = 30, AbovePhreaticLevel = dry, BelowPhreaticLevel = wet };
            profile.Surfaces.Add(new SoilLayer2D { Name = name, Soil = soil, GeometrySurface = surface, IsAquifer = aquifer });
        }
    }
}
