// Stand-in for the Farseer Physics 3 API (Collision.Shapes), handing every computation on to Aether.Physics2D.
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;
using AS = nkast.Aether.Physics2D.Collision.Shapes;

namespace FarseerPhysics.Collision.Shapes
{
    public enum ShapeType { Unknown = -1, Circle = 0, Edge = 1, Polygon = 2, Loop = 3 }

    public abstract class Shape
    {
        internal readonly AS.Shape S;
        internal Shape(AS.Shape s) { S = s; }
        public ShapeType ShapeType => (ShapeType)S.ShapeType;
    }

    public class PolygonShape : Shape
    {
        public PolygonShape(Vertices vertices, float density) : base(new AS.PolygonShape(vertices, density)) { }
    }

    public class CircleShape : Shape
    {
        public CircleShape(float radius, float density) : base(new AS.CircleShape(radius, density)) { }
    }

    public class EdgeShape : Shape
    {
        public EdgeShape(Vector2 start, Vector2 end) : base(new AS.EdgeShape(start, end)) { }
        public Vector2 Vertex1 => ((AS.EdgeShape)S).Vertex1;
        public Vector2 Vertex2 => ((AS.EdgeShape)S).Vertex2;
    }

    public class LoopShape : Shape
    {
        public LoopShape(Vertices vertices) : base(new AS.ChainShape(vertices, true)) { Vertices = vertices; }
        public Vertices Vertices { get; }
    }
}
