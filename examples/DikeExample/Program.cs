/*
 * Runs the stability library end to end on one hand-built dike. BuildDike draws three soil layers
 * and the characteristic points on a cross section from x 0 to 60 m and sets the water levels.
 * Main then passes that one model to Run three times, once per model option. Each Run switches the
 * option and asks the model to regenerate its automatic definitions. It then prints the search
 * grids or slip planes that result, the entry limits, the waternet lines, the log and the
 * validation messages. The model is shared and changed across runs, so each run sees every setting
 * made before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarovan.WaternetCreator;
using Quarovan.WTIStability;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;

namespace DikeExample
{
    /// <summary>
    /// Plays the caller of the library: builds a small dike, lets the library set up its grids,
    /// tangent lines, slip planes, entry limits and waternet, validates it and prints the result.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The model is disposed once, after the third run ends.
            using (var model = BuildDike())
            {
                Run(model, "Bishop inwards", ModelOptions.Bishop);
                Run(model, "Uplift-Van", ModelOptions.UpliftVan);
                // This is set only before the Spencer run and never reset, so the two earlier runs
                // go without it and any run added after this one would keep it.
                model.AutoGenerateGeneticSpencer = true;
                Run(model, "Spencer", ModelOptions.Spencer);
            }
        }

        private static void Run(StabilityModel model, string title, ModelOptions option)
        {
            Console.WriteLine("== " + title);
            model.ModelOption = option;
            var log = new List<LogMessage>();
            // A new list is made for each run, so the log printed below holds only the messages of
            // this regeneration; everything printed afterwards is read after this call.
            model.UpdateAutomaticDefinitions(log);

            // Bishop reads a single circle grid and Uplift-Van reads a left and a right grid; any
            // other option, here Spencer, falls through to listing the slip planes point by point.
            if (option == ModelOptions.Bishop)
            {
                var grid = model.SlipCircle.SlipCircleGrid;
                Console.WriteLine("Grid: x {0} to {1} ({2} intervals), z {3} to {4} ({5} intervals)", grid.GridXLeft, grid.GridXRight, grid.XIntervalNumber, grid.GridZBottom, grid.GridZTop, grid.ZIntervalNumber);
                Console.WriteLine("Tangent lines: " + string.Join(" ", model.SlipCircle.SlipCircleTangentLine.BoundaryHeights));
            }
            else if (option == ModelOptions.UpliftVan)
            {
                var left = model.SlipPlaneUpliftVan.SlipPlaneLeftGrid;
                var right = model.SlipPlaneUpliftVan.SlipPlaneRightGrid;
                Console.WriteLine("Left grid: x {0} to {1}, z {2} to {3}", left.GridXLeft, left.GridXRight, left.GridZBottom, left.GridZTop);
                Console.WriteLine("Right grid: x {0} to {1}, z {2} to {3}", right.GridXLeft, right.GridXRight, right.GridZBottom, right.GridZTop);
                Console.WriteLine("Tangent lines: " + string.Join(" ", model.SlipPlaneUpliftVan.SlipCircleTangentLine.BoundaryHeights));
            }
            else
            {
                foreach (var slipPlane in model.SlipPlanes)
                {
                    // F2 rounds to two decimals, and string.Format uses the current culture, so
                    // the decimal separator may be a comma.
                    Console.WriteLine(slipPlane.Name + ": " + string.Join(" ", slipPlane.CalcPoints.Select(p => string.Format("({0:F2}, {1:F2})", p.X, p.Z))));
                }
            }

            Console.WriteLine("Entry limits: {0} to {1}", model.SlipPlaneConstraints.XEntryMin, model.SlipPlaneConstraints.XEntryMax);
            var waternet = model.GeotechnicsData.CurrentWaternet;
            Console.WriteLine("Phreatic line: " + string.Join(" ", waternet.PhreaticLine.CalcPoints.Select(p => string.Format("({0:F2}, {1:F2})", p.X, p.Z))));
            Console.WriteLine("Head line aquifer: " + string.Join(" ", waternet.HeadLine.CalcPoints.Select(p => string.Format("({0:F2}, {1:F2})", p.X, p.Z))));
            foreach (var message in log)
            {
                Console.WriteLine("Log {0}: {1}", message.MessageType, message.Message);
            }

            var results = Validator.Validate(model);
            Console.WriteLine("Validation: {0} messages", results.Length);
            foreach (var result in results)
            {
                Console.WriteLine("{0}: {1}", result.MessageType, result.Text);
            }
        }

        /// <summary>
        /// A clay dike and a clay cover on a sand aquifer, with a ditch behind the dike, a river
        /// level of 4 m and a polder level of -0.5 m.
        /// </summary>
        private static StabilityModel BuildDike()
        {
            var model = new StabilityModel();
            var profile = new SoilProfile2D { Name = "Example dike" };
            profile.Geometry.Left = 0;
            profile.Geometry.Right = 60;
            profile.Geometry.Bottom = -10;
            // Layers are added bottom up so each outline can reuse the points of the one below:
            // the clay cover takes (0,-3) and (60,-3) from the sand, and the dike takes (10,0) and
            // (34,0) from the cover.
            AddLayer(profile, "Sand", 32, 18, 20, true, 0, -10, 60, -10, 60, -3, 0, -3);
            // The cover's top runs flat at 0 except between x 42 and 47, where it dips to -1.5 m
            // to form the ditch; the dike sits on it from x 10 to 34.
            AddLayer(profile, "Clay cover", 22, 15, 15, false, 0, -3, 60, -3, 60, 0, 47, 0, 45.5, -1.5, 43.5, -1.5, 42, 0, 34, 0, 10, 0, 0, 0);
            AddLayer(profile, "Clay dike", 25, 18, 18, false, 10, 0, 34, 0, 24, 6, 20, 6);
            model.SoilProfile = profile;

            // These positions repeat corners of the outlines: toes at 10 and 34, crest from 20 to
            // 24 at 6 m, ditch from 42 to 47. Each Mark makes a new point rather than using the
            // profile's point.
            Mark(model, CharacteristicPointType.SurfaceLevelOutside, 0, 0);
            Mark(model, CharacteristicPointType.DikeToeAtRiver, 10, 0);
            Mark(model, CharacteristicPointType.DikeTopAtRiver, 20, 6);
            Mark(model, CharacteristicPointType.DikeTopAtPolder, 24, 6);
            Mark(model, CharacteristicPointType.DikeToeAtPolder, 34, 0);
            Mark(model, CharacteristicPointType.DitchDikeSide, 42, 0);
            Mark(model, CharacteristicPointType.BottomDitchDikeSide, 43.5, -1.5);
            Mark(model, CharacteristicPointType.BottomDitchPolderSide, 45.5, -1.5);
            Mark(model, CharacteristicPointType.DitchPolderSide, 47, 0);
            Mark(model, CharacteristicPointType.SurfaceLevelInside, 60, 0);

            model.Location.WaternetCreationMode = WaternetCreationMode.Automatic;
            model.Location.WaterLevelRiver = 4;
            model.Location.WaterLevelPolder = -0.5;
            model.SlipPlaneConstraints.CreateZones = true;
            model.SlipPlaneConstraints.AutomaticForbiddenZones = true;
            return model;
        }

        private static void AddLayer(SoilProfile2D profile, string name, double frictionAngle, double dry, double wet, bool aquifer, params double[] outline)
        {
            var geometry = profile.Geometry;
            var points = new List<GeometryPoint>();
            // The outline is read as x, z pairs, so it needs an even number of values; an odd
            // count would index past the end at outline[i + 1].
            for (int i = 0; i < outline.Length; i += 2)
            {
                // Coordinates are compared exactly, which matches here because neighbouring layers
                // pass the same literals; a shared corner becomes one point object in both
                // outlines.
                var point = geometry.Points.FirstOrDefault(p => p.X == outline[i] && p.Z == outline[i + 1]);
                if (point == null)
                {
                    point = new GeometryPoint { X = outline[i], Z = outline[i + 1] };
                    geometry.Points.Add(point);
                }

                points.Add(point);
            }

            for (int i = 0; i < points.Count; i++)
            {
                // The modulo joins the last point back to the first, so n points give n curves;
                // the sand's four corners give four curves.
                geometry.Curves.Add(new GeometryCurve(points[i], points[(i + 1) % points.Count]));
            }

            var surface = new GeometrySurface(points) { Name = name };
            geometry.Surfaces.Add(surface);
            var soil = new Soil
            {
                ShearStrengthModel = ShearStrengthModel.MohrColumbAndCpTable,
                FrictionAngle = frictionAngle,
                AbovePhreaticLevel = dry,
                BelowPhreaticLevel = wet
            };
            profile.Surfaces.Add(new SoilLayer2D { Name = name, Soil = soil, GeometrySurface = surface, IsAquifer = aquifer });
        }

        private static void Mark(StabilityModel model, CharacteristicPointType type, double x, double z)
        {
            model.CharacteristicPoints.Add(new CharacteristicPoint { CharacteristicPointType = type, GeometryPoint = new GeometryPoint { X = x, Z = z } });
        }
    }
}
