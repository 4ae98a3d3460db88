/*
 * Draws a temporary outline on the map while the user drags: a polyline, rectangle, circle or
 * shifted bounding box, in a colour whose alpha is at least 0.5. SetVertex stores the anchor
 * points, colour and mode, hands the old vertex array to the map control for release and drops the
 * vertex buffer. The next Render rebuilds the buffer through Init with placeholder vertices.
 * ApplyChange then takes the cursor coordinate, turns the shape's corners into world positions
 * through WorldShape and uploads them. The Hidden flag blocks both drawing and updates; SetVertex
 * clears it and Hide sets it.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World.Shape;
using LanraVia.Db;
using LanraVia.Geo;
using Wj;

namespace SylaNor.Maps.World
{
    public partial class Rubberband : IRenderObject
    {
        /// <summary>
        /// _vertexBuffer is null from SetVertex until the next Render calls Init, and ApplyChange
        /// writes nothing while it is null.
        /// </summary>
        VertexBuffer<ColouredVertex> _vertexBuffer;
        VertexArray<ColouredVertex> _vertexArray;
        ShaderProgram _shader;
        IMapControlQvx1 _mapControl;
        Color4 _color;
        /// <summary>
        /// _c0 is the fixed anchor that every shape is drawn from, and _c1 is the second point of a
        /// line; both are held at altitude zero.
        /// </summary>
        Coordinate _c0;
        Coordinate _c1;
        bool _isInit;
        /// <summary>
        /// When _boundingBox is set, the default mode draws a box that moves with the cursor
        /// instead of a line.
        /// </summary>
        LocationArea _boundingBox;
        DrawingEntityType _drawMode;
        Shape.IWorldShape _WorldShape;
        /// <summary>
        /// Every branch of ApplyChange calls WorldShape, so it must be set before the first update.
        /// </summary>
        public Shape.IWorldShape WorldShape { internal get { return _WorldShape; } set { _WorldShape = value; } }
        

        public Rubberband(IMapControlQvx1 mapControl)
        {
            this._mapControl = mapControl;
        }

        /// <summary>
        /// The first point is needed as a fixed point
        /// </summary>
        public Coordinate InitPoint
        {
            get
            {
                return _c0;
            }
        }

        /// <summary>
        /// Passing the same position twice starts a fresh segment: the line runs from the position
        /// to the cursor and back.
        /// </summary>
        public void SetPointOfFix(Coordinate position)
        {
            SetVertex(_color, position, position,_drawMode);
        }

        /// <summary>
        /// Goes back to the anchor saved by the last SetVertex, with both points set to it.
        /// SetVertex then saves the current anchor, so a second call returns to where the first
        /// call started.
        /// </summary>
        public void UndoLastPoint()
        {
            if (_undoC0 != null)
            {
                SetVertex(_color, _undoC0, _undoC0, _drawMode);
            }
            else
            {
                Hide();
            }
            
        }

        public void SetVertex(Color4 color, Coordinate c0, Coordinate c1, DrawingEntityType drawMode = DrawingEntityType.Line)
        {
            // Anchors are saved for undo only while the band is visible; after Hide there is
            // nothing saved, and UndoLastPoint just hides again.
            _undoC0 = Hidden ? null : _c0;
            _undoC1 = Hidden ? null : _c1;

            // The old array goes to the map control instead of being disposed here. Clearing the
            // buffer makes Init build a new one for the new colour and mode, such as the extra
            // vertices a circle needs.
            if (_vertexArray != null)
            {
                _mapControl.ReleaseGlResource(_vertexArray);
            }
            _vertexBuffer = null;

            _color = color;
            // Alpha is raised to at least 0.5: A = 0.2 becomes 0.5, while A = 0.8 stays as it is.
            if (_color.A < 0.5)
            {
                _color.A = 0.5f;
            }

            _c0 = c0;
            _c1 = c1;
            _c0.Altitude = 0;
            _c1.Altitude = 0;

            _drawMode = drawMode;
            Hidden = false;
        }

        public void ApplyChange(object sender, WhatsChanging change)
        {
            // The sender carries the cursor position, and the shape is spanned between the anchor
            // _c0 and that position.
            Coordinate c = (sender as Coordinate);

            if (Hidden)
            {
                return;
            }

            try
            {
                // Nothing is written until Render has run Init after the last SetVertex.
                if (_vertexBuffer == null) return;

                switch (_drawMode)
                {
                    case DrawingEntityType.Rectangle :
                        //RECTANGLE
                        {
                            // The other two corners each take one coordinate from each point: _c0
                            // = (10, 20) and c = (12, 25) give (10, 25) and (12, 20). The fifth
                            // vertex repeats v0 to close the outline.
                            Coordinate c1 = new Coordinate(_c0.Latitude, c.Longitude);
                            Coordinate c2 = new Coordinate(c.Latitude, _c0.Longitude);

                            Vector3 v0 = WorldShape.CoordinateToWorld(_c0);
                            Vector3 v1 = WorldShape.CoordinateToWorld(c1);
                            Vector3 v2 = WorldShape.CoordinateToWorld(c);
                            Vector3 v3 = WorldShape.CoordinateToWorld(c2);

                            _vertexBuffer.SetPosition(0, v0);
                            _vertexBuffer.SetPosition(1, v1);
                            _vertexBuffer.SetPosition(2, v2);
                            _vertexBuffer.SetPosition(3, v3);
                            _vertexBuffer.SetPosition(4, v0);
                        }
                        break;

                    case DrawingEntityType.Circle :
                        //CIRCLES
                        {

                            // CalcCirclePoints gets the two off-diagonal corners of the rectangle
                            // between _c0 and the cursor. Each returned point fills the vertex
                            // with the same index.
                            Coordinate cc0 = new Coordinate(_c0.Latitude, c.Longitude);
                            Coordinate cc1 = new Coordinate(c.Latitude, _c0.Longitude);

                            List <Coordinate> arcpoints = Calculations.CalcCirclePoints(cc0, cc1, 8);

                            for (int i = 0; i < arcpoints.Count; i++)
                            {
                                Vector3 vv = WorldShape.CoordinateToWorld(arcpoints[i]);
                                _vertexBuffer.SetPosition(i, vv);
                            }
                        }
                        break;

                    default:
                        if (_boundingBox == null)
                        {
                            //LINE
                            Vector3 v0 = WorldShape.CoordinateToWorld(_c0);
                            Vector3 v1 = WorldShape.CoordinateToWorld(_c1);
                            Vector3 vc = WorldShape.CoordinateToWorld(c);

                            // The strip runs from _c0 to the cursor to _c1. The last two vertices
                            // repeat _c1, so the leftover segments have zero length.
                            _vertexBuffer.SetPosition(0, v0);
                            _vertexBuffer.SetPosition(1, vc);
                            _vertexBuffer.SetPosition(2, v1);
                            _vertexBuffer.SetPosition(3, v1);
                            _vertexBuffer.SetPosition(4, v1);
                        }
                        else
                        {
                            //BOUNDING BOX
                            Coordinate diff = (Coordinate)(c - _c0);

                            // diff is the cursor's offset from _c0, so the box keeps its size and
                            // follows the cursor; the fifth vertex closes it.
                            Vector3 v0 = WorldShape.CoordinateToWorld(_boundingBox.Northwest + diff);
                            Vector3 v1 = WorldShape.CoordinateToWorld(_boundingBox.Northeast + diff);
                            Vector3 v2 = WorldShape.CoordinateToWorld(_boundingBox.Southeast + diff);
                            Vector3 v3 = WorldShape.CoordinateToWorld(_boundingBox.Southwest + diff);

                            _vertexBuffer.SetPosition(0, v0);
                            _vertexBuffer.SetPosition(1, v1);
                            _vertexBuffer.SetPosition(2, v2);
                            _vertexBuffer.SetPosition(3, v3);
                            _vertexBuffer.SetPosition(4, v0);
                        }
                        break;
                }

                // Sends the changed vertices to the shader; it must follow all SetPosition writes of one
                // move.
                _vertexArray.CreateArray(_shader);
            }
            catch (Exception ex)
            {
            }
        }

        private void Init()
        {
            // The shader is built once and kept across SetVertex calls; only the buffer and the
            // array are rebuilt.
            if (_shader == null)
            {
                _shader = new ShaderProgram(new ShaderColor());
            }

            // An existing buffer means the current mode and colour have already been built.
            if (_vertexBuffer != null)
            {
                return;
            }

            _vertexBuffer = new VertexBuffer<ColouredVertex>(28, 8, 2);
            // Five placeholder vertices at the origin carry the colour; ApplyChange moves them
            // to real positions.
            _vertexBuffer.AddVertex(new ColouredVertex(Vector3.Zero, _color));
            _vertexBuffer.AddVertex(new ColouredVertex(Vector3.Zero, _color));
            _vertexBuffer.AddVertex(new ColouredVertex(Vector3.Zero, _color));
            _vertexBuffer.AddVertex(new ColouredVertex(Vector3.Zero, _color));
            _vertexBuffer.AddVertex(new ColouredVertex(Vector3.Zero, _color));
            // A circle takes one vertex for each of the 33 points ApplyChange computes (8 a quarter
            // and the closing one).
            while (_drawMode == DrawingEntityType.Circle && _vertexBuffer.CountVertex < 33)
                _vertexBuffer.AddVertex(new ColouredVertex(Vector3.Zero, _color));
            // The indices are just 0 to n-1, so the strip draws the vertices in buffer order.
            ushort[] indices = new ushort[_vertexBuffer.CountVertex];
            for (ushort i = 0; i < indices.Length; i++)
                indices[i] = i;
            // Five indices in a line strip give up to four segments, enough for a closed rectangle
            // or box; a circle's 33 give its 32 arcs.
            _vertexBuffer.SetIndices(indices, BeginMode.LineStrip);

            // Each ColouredVertex takes 28 bytes: three position floats at offset 0 and four
            // colour floats at byte offset 12.
            _vertexArray = new VertexArray<ColouredVertex>(_vertexBuffer,
                new VertexAttribute("vVertex", 3, VertexAttribPointerType.Float, 28, 0, false),
                new VertexAttribute("vColour", 4, VertexAttribPointerType.Float, 28, 12, false)
            );

            _vertexArray.CreateArray(_shader);
        }

        /// <summary>
        /// Draws nothing; drawing goes through the overload that takes shader parameters.
        /// </summary>
        public void Render(Matrix4 projection_matrix, Matrix4 view_matrix)
        {
        }

        public void Render(List<Tuple<string, object>> shader_params)
        {
            // A hidden band skips drawing but keeps its GL resources.
            if (Hidden)
            {
                return;
            }

            // Init returns early once the buffer exists, so only the first Render after SetVertex
            // builds it.
            Init();

            _shader.SetUniforms(shader_params);
            GL.LineWidth(2);
            HelperOGL.GetError();
            // Depth testing is off during the draw so other geometry does not cover the outline,
            // and it is turned back on for the objects drawn after it.
            GL.Disable(EnableCap.DepthTest);
            _vertexArray.Render();
            GL.Enable(EnableCap.DepthTest);
        }

        /// <summary>
        /// Only sets the flag; the buffers stay in place until the next SetVertex or Dispose.
        /// </summary>
        public void Hide()
        {
            Hidden = true;
        }

        public void Dispose()
        {
            // The array is null if Render has never run since construction.
            if (_vertexArray != null)
            {
                _vertexArray.Dispose();
            }
        }



        #region IRenderObject implementation

        public int GetDrawPriority()
        {
            return 0;
        }

        /// <summary>
        /// The band never reports a hit, so picking passes through it.
        /// </summary>
        public bool Contains(Vector3 origin, Coordinate c, ref List<object> loc)
        {
            return false;
        }

        public bool IsMouseOver
        {
            // Always false, and the setter ignores the value it is given.
            get
            {
                return false;
            }
            set
            {
            }
        }

        public void SetRenderLoopFlags(eRenderLoopFlags flags)
        {
        }

        public Vector3 Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }

        public Vector4 Rotation
        {
            get
            {
                return _rotation;
            }
            set
            {
                _rotation = value;
            }
        }

        public Vector3 Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        public bool IsChanging
        {
            get
            {
                return _isChanging;
            }
            set
            {
                _isChanging = value;
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
            }
        }

        public bool Hidden
        {
            get
            {
                return _hidden;
            }
            set
            {
                _hidden = value;
            }
        }

        public bool RenderLast
        {
            get
            {
                return _renderLast;
            }
            set
            {
                _renderLast = value;
            }
        }

        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// _undoC0 is the anchor UndoLastPoint returns to; null means there is none.
        /// </summary>
        Coordinate _undoC0;
        Coordinate _undoC1;
        bool _hidden;
        bool _renderLast;
        Vector3 _location;
        Vector4 _rotation;
        Vector3 _size;
        bool _isChanging;
        bool _selected;
        string _key;
        string _name;

        public void PrepareForView(IRenderObject a, qwJ b, bool c)
        {
        }
    }
    #endregion
}
