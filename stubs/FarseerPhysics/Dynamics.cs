// Stand-in for the Farseer Physics 3 API (Dynamics), handing every computation on to Aether.Physics2D.
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using A = nkast.Aether.Physics2D.Dynamics;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType { Static, Kinematic, Dynamic }

    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);
    public delegate void OnSeparationEventHandler(Fixture fixtureA, Fixture fixtureB);

    public class World
    {
        internal readonly A.World W;
        private readonly List<Action> _pending = new List<Action>();

        public World(Vector2 gravity) { W = new A.World(gravity); }

        public Vector2 Gravity { get => W.Gravity; set => W.Gravity = value; }

        public void Step(float dt)
        {
            W.Step(dt);
            foreach (Action a in _pending) a();
            _pending.Clear();
        }

        public void Clear() { _pending.Clear(); W.Clear(); }

        public void RemoveJoint(Joint joint) => Remove(joint.J);

        // Changes asked for during a step (removals, body types) are carried out once it ends.
        internal void Later(Action a)
        {
            if (W.IsLocked) _pending.Add(a); else a();
        }

        // Removing twice does nothing.
        internal void Remove(object o) => Later(() =>
        {
            if (o is A.Body b) { if (b.World == W) W.Remove(b); }
            else if (o is A.Joints.Joint j && j.World == W) W.Remove(j);
        });
    }

    public class Body : IDisposable
    {
        internal readonly A.Body B;
        private readonly World _world;

        public Body(World world, object userData = null) : this(world, world.W.CreateBody()) { UserData = userData; }

        internal Body(World world, A.Body b)
        {
            _world = world;
            B = b;
            b.Tag = this;
            b.OnCollision += (f, o, c) => OnCollision == null || OnCollision(Fixture.Of(f), Fixture.Of(o), new Contact(c));
            b.OnSeparation += (f, o, c) => OnSeparation?.Invoke(Fixture.Of(f), Fixture.Of(o));
        }

        public event OnCollisionEventHandler OnCollision;
        public event OnSeparationEventHandler OnSeparation;

        public object UserData { get; set; }
        public Vector2 Position { get => B.Position; set => B.Position = value; }
        public float Rotation { get => B.Rotation; set => B.Rotation = value; }
        public Vector2 LinearVelocity { get => B.LinearVelocity; set => B.LinearVelocity = value; }
        public float AngularVelocity { get => B.AngularVelocity; set => B.AngularVelocity = value; }
        public float Mass => B.Mass;
        public BodyType BodyType { get => (BodyType)B.BodyType; set => _world.Later(() => B.BodyType = (A.BodyType)value); }
        public bool IsStatic { get => BodyType == BodyType.Static; set => BodyType = value ? BodyType.Static : BodyType.Dynamic; }
        public bool IsSensor { set { foreach (A.Fixture f in B.FixtureList) f.IsSensor = value; } }
        public float Friction { get => B.FixtureList[0].Friction; set { foreach (A.Fixture f in B.FixtureList) f.Friction = value; } }
        public bool SleepingAllowed { get => B.SleepingAllowed; set => B.SleepingAllowed = value; }
        /// <summary>
        /// This stub builds a new list on each read, so adding to it or removing from it leaves the
        /// body unchanged, unlike Farseer, whose FixtureList is the body's own list.
        /// </summary>
        public List<Fixture> FixtureList => B.FixtureList.Select(Fixture.Of).ToList();

        // Newest joint first, as in Farseer; a snapshot, so joints may be removed while walking it.
        public JointEdge JointList
        {
            get
            {
                JointEdge head = null, last = null;
                for (A.Joints.JointEdge e = B.JointList; e != null; e = e.Next)
                {
                    JointEdge n = new JointEdge { Joint = Joint.Of(e.Joint) };
                    if (last == null) head = n; else last.Next = n;
                    last = n;
                }
                return head;
            }
        }

        public void ApplyForce(Vector2 force) => B.ApplyForce(force);
        public void ApplyAngularImpulse(float impulse) => B.ApplyAngularImpulse(impulse);
        public void SetTransform(Vector2 position, float rotation) => B.SetTransform(position, rotation);
        public void Dispose() => _world.Remove(B);
    }

    public class Fixture
    {
        internal readonly A.Fixture F;

        internal Fixture(A.Fixture f) { F = f; f.Tag = this; }
        internal static Fixture Of(A.Fixture f) => f.Tag as Fixture ?? new Fixture(f);

        public Body Body => (Body)F.Body.Tag;
        public bool IsSensor { get => F.IsSensor; set => F.IsSensor = value; }
        public object UserData { get; set; }
    }
}

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// This stub's Contact exposes no members, unlike Farseer's, which offers Enabled and
    /// GetWorldManifold.
    /// </summary>
    public class Contact
    {
        internal readonly A.Contacts.Contact C;
        internal Contact(A.Contacts.Contact c) { C = c; }
    }
}

namespace FarseerPhysics.Dynamics.Joints
{
    /// <summary>
    /// This stub exposes only the two bodies, unlike Farseer's Joint, which also has members such
    /// as Enabled and JointType.
    /// </summary>
    public class Joint
    {
        internal readonly A.Joints.Joint J;

        internal Joint(A.Joints.Joint j) { J = j; j.Tag = this; }
        internal static Joint Of(A.Joints.Joint j) => j.Tag as Joint ?? new Joint(j);

        public Body BodyA => J.BodyA.Tag as Body;
        public Body BodyB => J.BodyB.Tag as Body;
    }

    public class JointEdge
    {
        public Joint Joint;
        public JointEdge Next;
    }
}
