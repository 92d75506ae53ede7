/*
 * Gathers line segments as pairs of coloured vertices in a fixed array and sends them to the
 * GraphicsDevice as a LineList drawn with a BasicEffect. Callers must call Begin, then any number
 * of DrawLine or DrawLineShape calls, then End. Drawing or ending without Begin, or calling Begin
 * twice, throws InvalidOperationException. When the array is full, the next draw first flushes it
 * as one draw call, and End flushes whatever remains, so one batch may reach the device in several
 * calls. The effect's projection, view and first pass are applied once, in Begin.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Collision.Shapes;

namespace FarseerPhysics.SamplesFramework
{
    /// <summary>
    /// An XNA GraphicsDevice wrapper for line primitives.
    /// </summary>
    public class LineBatch : IDisposable
    {
        #region Constants

        /// <summary>
        /// The default size of the internal vertex buffer.
        /// </summary>
        private const int DefaultBufferSize = 500;

        #endregion

        #region Fields

        /// <summary>
        /// The GraphicsDevice used to create and reference vertex resources.
        /// </summary>
        private readonly GraphicsDevice _device;

        /// <summary>
        /// The effect used to render the primitives.
        /// </summary>
        private readonly BasicEffect _basicEffect;

        /// <summary>
        /// The internal buffer for line vertices.
        /// </summary>
        private VertexPositionColor[] _lineVertices;

        /// <summary>
        /// The number of used vertices in the line buffer.
        /// </summary>
        private int _lineVertsCount;

        /// <summary>
        /// Indicates whether <see cref="Begin"/> has been called more recently than <see cref="End"/>.
        /// </summary>
        private bool _hasBegun;

        /// <summary>
        /// Indicates if the LineBatch has been disposed.
        /// </summary>
        private bool _isDisposed;

        #endregion

        #region Methods

        /// <summary>
        /// Initialises a new instance of the LineBatch class.
        /// </summary>
        /// <param name="graphicsDevice">The GraphicsDevice used to create and reference vertex resources.</param>
        public LineBatch(GraphicsDevice graphicsDevice)
            : this(graphicsDevice, DefaultBufferSize)
        {
        }

        /// <summary>
        /// Initialises a new instance of the LineBatch class.
        /// </summary>
        /// <param name="graphicsDevice">The GraphicsDevice used to create and reference vertex resources.</param>
        /// <param name="bufferSize">The size of the internal vertex buffer.</param>
        public LineBatch(GraphicsDevice graphicsDevice, int bufferSize)
        {
            if (graphicsDevice == null)
                throw new ArgumentNullException("graphicsDevice");

            _device = graphicsDevice;
            // The length is rounded down to an even number so vertices always come in whole pairs:
            // 500 stays 500 and 501 becomes 500. The full check before each pair then always
            // leaves room for index count + 1.
            _lineVertices = new VertexPositionColor[bufferSize - (bufferSize%2)];
            _basicEffect = new BasicEffect(graphicsDevice);
            // Lets each vertex's own Color reach the output, which is how each line gets its own
            // colour.
            _basicEffect.VertexColorEnabled = true;
        }

        #region Dispose

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Work happens only when called with true, and the _isDisposed flag makes repeated
            // calls return early. Only the effect is released; the device passed in is left alone.
            if (disposing)
            {
                if (_isDisposed)
                    return;

                if (_basicEffect != null)
                    _basicEffect.Dispose();

                _isDisposed = true;
            }
        }

        /// <summary>
        /// Immediately releases the unmanaged resources used by this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Begin is called to tell the LineBatch what effect to use, and what transformations to apply to the effect
        /// before rendering those primitives.
        /// </summary>
        /// <param name="projection">The projection transform to apply to the effect while rendering.</param>
        /// <param name="view">The view transform to apply to the effect while rendering.</param>
        /// <exception cref="InvalidOperationException"><see cref="Begin"/> cannot be called again until <see cref="End"/> has been succesfully called.</exception>
        public void Begin(Matrix projection, Matrix view)
        {
            if (_hasBegun)
                throw new InvalidOperationException("End must be called before Begin can be called again.");

            _device.SamplerStates[0] = SamplerState.AnisotropicClamp;
            

            //set up all fixed properties of the effect
            _basicEffect.Projection = projection;
            _basicEffect.View = view;
            // The pass is applied only here and Flush does not reapply it, so any other rendering
            // that changes device state between Begin and End also affects lines flushed
            // afterwards.
            _basicEffect.CurrentTechnique.Passes[0].Apply();

            // Set last, so a Begin that throws above leaves the batch unstarted.
            _hasBegun = true;
        }

        #region Draw Lines

        /// <summary>
        /// Called to draw the edges of the specified shape.
        /// </summary>
        /// <param name="shape">The shape.</param>
        public void DrawLineShape(Shape shape)
        {
            DrawLineShape(shape, Color.Black);
        }

        /// <summary>
        /// Called to draw the edges of the specified shape.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <param name="color">The color.</param>
        public void DrawLineShape(Shape shape, Color color)
        {
            if (!_hasBegun)
                throw new InvalidOperationException("Begin must be called before DrawLineShape can be called.");

            // Only edge and loop shapes are made of lines; circles and polygons throw
            // NotSupportedException.
            if (shape.ShapeType != ShapeType.Edge && shape.ShapeType != ShapeType.Loop)
                throw new NotSupportedException("The specified shapeType is not supported by LineBatch.");

            if (shape.ShapeType == ShapeType.Edge)
            {
                // Checked before a pair is written: with an even buffer length, any count below
                // the length leaves two free slots.
                if (_lineVertsCount >= _lineVertices.Length)
                    Flush();

                EdgeShape edge = (EdgeShape) shape;

                _lineVertices[_lineVertsCount].Position = new Vector3(edge.Vertex1, 0);
                _lineVertices[_lineVertsCount + 1].Position = new Vector3(edge.Vertex2, 0);

                // The chained assignment gives both ends of the segment the same colour.
                _lineVertices[_lineVertsCount].Color = _lineVertices[_lineVertsCount + 1].Color = color;

                _lineVertsCount += 2;
            }
            else if (shape.ShapeType == ShapeType.Loop) //Shape is a loop
            {
                LoopShape loop = (LoopShape) shape;
                
                // Each vertex is paired with NextVertex, which wraps to the first vertex after the
                // last, so n vertices give n segments forming a closed outline. A square's 4
                // vertices fill 8 slots.
                for (int i = 0; i < loop.Vertices.Count; i++)
                {
                    // Checked per segment, so a loop longer than the buffer is split across
                    // several flushes.
                    if (_lineVertsCount >= _lineVertices.Length)
                        Flush();

                    _lineVertices[_lineVertsCount].Position = new Vector3(loop.Vertices[i], 0);
                    _lineVertices[_lineVertsCount + 1].Position = new Vector3(loop.Vertices.NextVertex(i), 0);

                    _lineVertices[_lineVertsCount].Color = _lineVertices[_lineVertsCount + 1].Color = color;

                    _lineVertsCount += 2;
                }
            }
        }

        /// <summary>
        /// Called to draw a line.
        /// </summary>
        /// <param name="v1">The start position.</param>
        /// <param name="v2">The end position.</param>
        public void DrawLine(Vector2 v1, Vector2 v2)
        {
            DrawLine(v1, v2, Color.Black);
        }

        /// <summary>
        /// Called to draw a line.
        /// </summary>
        /// <param name="v1">The start position.</param>
        /// <param name="v2">The end position.</param>
        /// <param name="color">The color.</param>
        public void DrawLine(Vector2 v1, Vector2 v2, Color color)
        {
            if (!_hasBegun)
                throw new InvalidOperationException("Begin must be called before DrawLineShape can be called.");
                
            // The same room check as in DrawLineShape, so a full buffer is drawn before this pair
            // overwrites it.
            if (_lineVertsCount >= _lineVertices.Length)
                Flush();

            _lineVertices[_lineVertsCount].Position = new Vector3(v1, 0);
            _lineVertices[_lineVertsCount + 1].Position = new Vector3(v2, 0);

            _lineVertices[_lineVertsCount].Color = _lineVertices[_lineVertsCount + 1].Color = color;

            _lineVertsCount += 2;
        }

        #endregion

        /// <summary>
        /// End is called once all the primitives have been drawn using AddVertex.
        /// it will call Flush to actually submit the draw call to the graphics card, and then tell the basic effect to end.
        /// </summary>
        /// <exception cref="InvalidOperationException"><see cref="Begin"/> must be called before <see cref="End"/> can be called.</exception>
        public void End()
        {
            if (!_hasBegun)
                throw new InvalidOperationException("Begin must be called before End can be called.");

            // Sends the remaining vertices before the batch is marked ended, since Flush itself
            // requires _hasBegun to still be true.
            Flush();

            _hasBegun = false;
        }

        /// <exception cref="InvalidOperationException"><see cref="Begin"/> must be called before <see cref="Flush"/> can be called.</exception>
        private void Flush()
        {
            if (!_hasBegun)
                throw new InvalidOperationException("Begin must be called before Flush can be called.");

            // With no pending pair there is nothing to draw, so no draw call is made.
            if (_lineVertsCount >= 2)
            {
                // Each line takes two vertices, so 500 pending vertices give 250 lines. Because
                // the count is always even, subtracting primitiveCount * 2 resets it to zero, and
                // the array is overwritten from the start.
                int primitiveCount = _lineVertsCount/2;

                //submit the draw call to the graphics card
                _device.DrawUserPrimitives(PrimitiveType.LineList, _lineVertices, 0, primitiveCount);

                //once the draw call has been sent, reset the number of vertices we're using
                _lineVertsCount -= primitiveCount*2;
            }
        }

        #endregion
    }
}
