// Stand-in for the Farseer Physics 3 API (Common), handing every computation on to Aether.Physics2D.
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using A = nkast.Aether.Physics2D.Dynamics;
using AC = nkast.Aether.Physics2D.Common;

namespace FarseerPhysics.Common
{
    public class Vertices : AC.Vertices
    {
        public Vertices() { }
        public Vertices(IEnumerable<Vector2> vertices) : base(vertices) { }
    }

    public class Path : AC.Path { }

    public static class PathManager
    {
        public static List<Body> EvenlyDistributeShapesAlongPath(World world, Path path, IEnumerable<Shape> shapes, BodyType type, int copies)
            => AC.PathManager.EvenlyDistributeShapesAlongPath(world.W, path, shapes.Select(s => s.S), (A.BodyType)type, copies, null)
                .ConvertAll(b => new Body(world, b));

        public static List<Joint> AttachBodiesWithRevoluteJoint(World world, List<Body> bodies, Vector2 localAnchorA, Vector2 localAnchorB, bool connectFirstAndLast, bool collideConnected)
            => AC.PathManager.AttachBodiesWithRevoluteJoint(world.W, bodies.ConvertAll(b => b.B), localAnchorA, localAnchorB, connectFirstAndLast, collideConnected)
                .ConvertAll(j => new Joint(j));
    }

    public static class PolygonTools
    {
        public static Vertices CreatePolygon(uint[] data, int width, bool holeDetection)
            => new Vertices(AC.PolygonTools.CreatePolygon(data, width, holeDetection));

        public static Vertices CreateRectangle(float hx, float hy, Vector2 center, float angle)
            => new Vertices(AC.PolygonTools.CreateRectangle(hx, hy, center, angle));
    }
}

namespace FarseerPhysics.Common.PolygonManipulation
{
    public static class SimplifyTools
    {
        public static Vertices ReduceByDistance(Vertices vertices, float distance)
            => new Vertices(AC.PolygonManipulation.SimplifyTools.ReduceByDistance(vertices, distance));
    }
}

namespace FarseerPhysics.Common.Decomposition
{
    public static class BayazitDecomposer
    {
        public static List<Vertices> ConvexPartition(Vertices vertices)
            => AC.Decomposition.Triangulate.ConvexPartition(vertices, AC.Decomposition.TriangulationAlgorithm.Bayazit)
                .ConvertAll(v => new Vertices(v));
    }
}
