/*
 * Turns map line data into OpenGL vertex arrays and draws them. CreateSegments splits a line's
 * lat/lon list into segments of points. The Create builders project each point through
 * IWorldShape.CoordinateToWorld plus Offset into a vertex buffer and build an index list for one
 * primitive mode: lines, line strip, points or lines with adjacency. A running vertex counter
 * carries on across segments, so the indices of a later segment follow on from the earlier ones.
 * RenderOutlined and RenderLine take a built vertex array and a mark style, work out a pixel
 * width, set shader uniforms and issue the draw calls.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using BelviVo;
using SylaNor.Maps.World.Shape;

namespace SylaNor.Maps.OTK.VboGeometries
{
    public class Polylines
    {
        /// <summary>
        /// Minimal mark point that carries only a latitude and longitude; CreateSegments sets Lat
        /// and Lon and leaves every other property at its default.
        /// </summary>
        private class LL : IMarkPoint
        {
            public LL()
            {
                Wj.RJo.KP9YRz();
            }

            public double Lat { get; set; }

            public double Lon { get; set; }

            public int Pos { get; set; }

            public int Id { get; set; }

            public int IdParent { get; set; }

            public double Alt { get; set; }

            public double Depth { get; set; }

            public double Course { get; set; }

            public double Speed { get; set; }

            public double TotalMeters { get; set; }

            public double TotalSeconds { get; set; }

            public DateTime Datetime { get; set; }

            /// <summary>
            /// Always rebuilt from Lat and Lon when read; the setter ignores its value, so
            /// assigning Coordinate does not move the point.
            /// </summary>
            public Coordinate Coordinate { get => new Coordinate(Lat, Lon); set { } }
        }

        public Polylines()
        {
            Wj.RJo.KP9YRz();
        }

        /// <summary>
        /// Splits a line's lat/lon list into segments of LL points. With no boundary array, every
        /// point goes into one segment. Otherwise each pair of neighbouring entries in
        /// OuterInnerIdx marks a half-open range, so {0, 4, 7} gives one segment of points 0–3 and
        /// one of points 4–6.
        /// </summary>
        private static Segments CreateSegments(object obj)
        {
            LanraVia.Qmv.ListLatLon list = ((LanraVia.Qmv.Line)obj).LatLons;
            int[] outerInnerIdx = list.OuterInnerIdx;
            List<LanraVia.Qmv.LatLon> latLons = list;

            Segments rbSegments = new Segments();

            if (outerInnerIdx == null)
            {
                Segment rbSegment = new Segment();
                rbSegments.Add(rbSegment);
                foreach (LanraVia.Qmv.LatLon current in latLons)
                {
                    rbSegment.Add(new LL()
                    {
                        Lat = current.Lat,
                        Lon = current.Lon
                    });
                }
                return rbSegments;
            }

            // Starts at 1 so each pass can read the previous and the current boundary; an array
            // with fewer than two entries yields an empty Segments.
            for (int o = 1; o < outerInnerIdx.Length; o++)
            {
                Segment rbSegment = new Segment();
                rbSegments.Add(rbSegment);
                for (int i = outerInnerIdx[o - 1]; i < outerInnerIdx[o]; i++)
                {
                    rbSegment.Add(new LL()
                    {
                        Lat = latLons[i].Lat,
                        Lon = latLons[i].Lon
                    });
                }
            }
            return rbSegments;
        }

        internal static VertexArray<UniVertex> CreateLinesFromLine(object line, object shape) => CreateLines(CreateSegments(line), shape);

        /// <summary>
        /// Builds GL_LINES geometry. For segments of two or more points, each pair of neighbouring
        /// points becomes one two-index line piece, and no piece links one segment to the next.
        /// </summary>
        internal static VertexArray<UniVertex> CreateLines(object segments, object shape)
        {
            List<Segment> segmentList = (Segments)segments;
            _ = segmentList.Count;
            // 12 matches the position-only vertex size. The last argument is 4 where the index
            // list holds uint and 2 where it holds ushort.
            VertexBuffer<UniVertex> vertexBuffer = new VertexBuffer<UniVertex>(12, ((Segments)segments).CountPoints, 4);
            List<uint> list = new List<uint>();
            // Index of the last vertex added. It starts at -1 and is not reset per segment, so a
            // second segment's indices continue from the first's.
            int num = -1;
            IWorldShape worldShape = (IWorldShape)shape;
            foreach (Segment item in segmentList)
            {
                List<IMarkPoint> points = item;
                int num2 = points.Count - 1;
                for (int i = 0; i <= num2; i++)
                {
                    // Geographic coordinate projected into world space and shifted by the shape's
                    // Offset; every builder here projects points this way.
                    Vector3 position = worldShape.CoordinateToWorld(points[i].Coordinate) + worldShape.Offset;
                    vertexBuffer.AddVertex(new UniVertex(position));
                    num++;
                    list.Add((uint)num);
                    // Opens the next piece from this vertex unless the next vertex is the
                    // segment's last one, whose own index closes the final piece. For four points
                    // starting at vertex 0 the list is 0,1, 1,2, 2,3.
                    if (i < num2 - 1)
                    {
                        list.Add((uint)(num + 1));
                    }
                }
            }

            vertexBuffer.SetIndices(list.ToArray(), BeginMode.Lines);
            // One attribute of three floats at offset 0 with a 12-byte stride, in line with the
            // vertex size given to the buffer.
            return new VertexArray<UniVertex>(vertexBuffer, new VertexAttribute[1]
            {
                new VertexAttribute(Wj.SJ0.Q903(19262), 3, VertexAttribPointerType.Float, 12, 0, false)
            })
            {
                // Each builder resolves IShaderType from its own handle value, and no two builders
                // here use the same one.
                IShaderType = Type.GetTypeFromHandle(Wj.GJG.RP9YtD(33555413))
            };
        }

        internal static VertexArray<UniVertex> CreateAdjacencyLinesFromLine(object line, object shape) => CreateAdjacencyLines(CreateSegments(line), shape);

        /// <summary>
        /// Builds GL_LINES_ADJACENCY geometry, where each group of four indices draws its middle
        /// two vertices as a line and passes the outer two as neighbours. Each segment is first
        /// reduced with a tolerance of 2 meters converted to degrees, and only the reduced points
        /// become vertices.
        /// </summary>
        internal static VertexArray<UniVertex> CreateAdjacencyLines(object segments, object shape)
        {
            VertexBuffer<UniVertex> vertexBuffer = new VertexBuffer<UniVertex>(12, ((Segments)segments).CountPoints, 4);
            List<uint> list = new List<uint>();
            int num = -1;
            IWorldShape worldShape = (IWorldShape)shape;
            double meterToDegree = Calculations.MeterToDegree(2.0);
            List<Segment> reduced = ((Segments)segments).ReducedSimple(meterToDegree, out int _);
            foreach (Segment item in reduced)
            {
                List<IMarkPoint> points = item;
                int num2 = points.Count - 1;
                for (int i = 0; i <= num2; i++)
                {
                    Vector3 position = worldShape.CoordinateToWorld(points[i].Coordinate) + worldShape.Offset;
                    vertexBuffer.AddVertex(new UniVertex(position));
                    // No branch matches i == 0, so a group is added at the second point of each
                    // piece and covers the piece from the previous vertex (num) to the current one
                    // (num + 1). A one-point segment adds four indices of 0 instead.
                    if (num2 == 0)
                    {
                        list.AddRange(new List<uint>
                        {
                            0u,
                            0u,
                            0u,
                            0u
                        });
                    }
                    else if (i == 1 && num2 == 1)
                    {
                        // Two-point segment: the single piece uses each endpoint as the other's
                        // missing neighbour, giving num+1, num, num+1, num.
                        list.AddRange(new List<uint>
                        {
                            (uint)(num + 1),
                            (uint)num,
                            (uint)(num + 1),
                            (uint)num
                        });
                    }
                    else if (i == 1)
                    {
                        // First piece of a longer segment: the missing predecessor is filled with
                        // the piece's far end, and the real successor num+2 follows.
                        list.AddRange(new List<uint>
                        {
                            (uint)(num + 1),
                            (uint)num,
                            (uint)(num + 1),
                            (uint)(num + 2)
                        });
                    }
                    else if (i == num2)
                    {
                        // Last piece: the missing successor is filled with the piece's near end.
                        // For four points from vertex 0 the groups are 1,0,1,2, then 0,1,2,3, then
                        // 1,2,3,2.
                        list.AddRange(new List<uint>
                        {
                            (uint)(num - 1),
                            (uint)num,
                            (uint)(num + 1),
                            (uint)num
                        });
                    }
                    else if (i > 1)
                    {
                        // Inner piece with real neighbours on both sides.
                        list.AddRange(new List<uint>
                        {
                            (uint)(num - 1),
                            (uint)num,
                            (uint)(num + 1),
                            (uint)(num + 2)
                        });
                    }
                    // Incremented after the indices, so num still points at the previous vertex
                    // while this point's group is built.
                    num++;
                }
            }

            BeginMode mode = BeginMode.LinesAdjacency;
            vertexBuffer.SetIndices(list.ToArray(), mode);
            return new VertexArray<UniVertex>(vertexBuffer, new VertexAttribute[1]
            {
                new VertexAttribute(Wj.SJ0.Q903(19262), 3, VertexAttribPointerType.Float, 12, 0, false)
            })
            {
                IShaderType = Type.GetTypeFromHandle(Wj.GJG.RP9YtD(33555422))
            };
        }

        /// <summary>
        /// Gives each point one index in order. The indices are drawn as separate points when
        /// asPoints is set, or as a line strip when it is not.
        /// </summary>
        internal static VertexArray<UniVertex> CreateLineStrip(object segments, object shape, bool asPoints)
        {
            List<Segment> segmentList = (Segments)segments;
            _ = segmentList.Count;
            VertexBuffer<UniVertex> vertexBuffer = new VertexBuffer<UniVertex>(12, ((Segments)segments).CountPoints, 4);
            List<uint> list = new List<uint>();
            int num = -1;
            IWorldShape worldShape = (IWorldShape)shape;
            foreach (Segment item in segmentList)
            {
                List<IMarkPoint> points = item;
                int num2 = points.Count - 1;
                for (int i = 0; i <= num2; i++)
                {
                    Vector3 position = worldShape.CoordinateToWorld(points[i].Coordinate) + worldShape.Offset;
                    vertexBuffer.AddVertex(new UniVertex(position));
                    num++;
                    list.Add((uint)num);
                }
            }

            vertexBuffer.SetIndices(list.ToArray(), asPoints ? BeginMode.Points : BeginMode.LineStrip);
            return new VertexArray<UniVertex>(vertexBuffer, new VertexAttribute[1]
            {
                new VertexAttribute(Wj.SJ0.Q903(19262), 3, VertexAttribPointerType.Float, 12, 0, false)
            })
            {
                IShaderType = Type.GetTypeFromHandle(Wj.GJG.RP9YtD(33555418))
            };
        }

        /// <summary>
        /// Uses the same adjacency index scheme as CreateAdjacencyLines, but skips point reduction
        /// and gives each vertex a colour from cols.
        /// </summary>
        internal static VertexArray<ColouredVertex> CreateColouredAdjacencyLines(object segments, object shape, object cols)
        {
            // 28 bytes per vertex: 12 for the position and 16 for four colour floats, in line with
            // the two attributes set below.
            VertexBuffer<ColouredVertex> vertexBuffer = new VertexBuffer<ColouredVertex>(28, ((Segments)segments).CountPoints, 4);
            List<uint> list = new List<uint>();
            int num = -1;
            IWorldShape worldShape = (IWorldShape)shape;
            List<Segment> segmentList = (Segments)segments;
            foreach (Segment item in segmentList)
            {
                List<IMarkPoint> points = item;
                int num2 = points.Count - 1;
                for (int i = 0; i <= num2; i++)
                {
                    Vector3 position = worldShape.CoordinateToWorld(points[i].Coordinate) + worldShape.Offset;
                    // num + 1 is this vertex's index across all segments, so colours are looked up
                    // by running point number and not by position within a segment.
                    Color4 color = HelperOGL.ToColor4(((ISegmentColors)cols).GetColor1(num + 1));
                    vertexBuffer.AddVertex(new ColouredVertex(position, color));
                    if (num2 == 0)
                    {
                        list.AddRange(new List<uint>
                        {
                            0u,
                            0u,
                            0u,
                            0u
                        });
                    }
                    else if (i == 1 && num2 == 1)
                    {
                        list.AddRange(new List<uint>
                        {
                            (uint)(num + 1),
                            (uint)num,
                            (uint)(num + 1),
                            (uint)num
                        });
                    }
                    else if (i == 1)
                    {
                        list.AddRange(new List<uint>
                        {
                            (uint)(num + 1),
                            (uint)num,
                            (uint)(num + 1),
                            (uint)(num + 2)
                        });
                    }
                    else if (i == num2)
                    {
                        list.AddRange(new List<uint>
                        {
                            (uint)(num - 1),
                            (uint)num,
                            (uint)(num + 1),
                            (uint)num
                        });
                    }
                    else if (i > 1)
                    {
                        list.AddRange(new List<uint>
                        {
                            (uint)(num - 1),
                            (uint)num,
                            (uint)(num + 1),
                            (uint)(num + 2)
                        });
                    }
                    num++;
                }
            }

            BeginMode mode = BeginMode.LinesAdjacency;
            vertexBuffer.SetIndices(list.ToArray(), mode);
            // The colour attribute holds four floats at offset 12, right after the three position
            // floats, with the same 28-byte stride.
            return new VertexArray<ColouredVertex>(vertexBuffer, new VertexAttribute[2]
            {
                new VertexAttribute(Wj.SJ0.Q903(19262), 3, VertexAttribPointerType.Float, 28, 0, false),
                new VertexAttribute(Wj.SJ0.Q903(19284), 4, VertexAttribPointerType.Float, 28, 12, false)
            })
            {
                IShaderType = Type.GetTypeFromHandle(Wj.GJG.RP9YtD(33555424))
            };
        }

        /// <summary>
        /// Builds separate line pieces from coordinate pairs. Each tuple adds two new vertices and
        /// the index pair (n, n+1), so pairs never share vertices.
        /// </summary>
        internal static VertexArray<UniVertex> CreateLinePairs(List<Tuple<Coordinate, Coordinate>> list, object shape)
        {
            // Indices here are ushort, so they can reach at most 65536 vertices, which is 32768
            // pairs.
            VertexBuffer<UniVertex> vertexBuffer = new VertexBuffer<UniVertex>(12, list.Count * 2, 2);
            List<ushort> list2 = new List<ushort>();
            ushort num = 0;
            IWorldShape worldShape = (IWorldShape)shape;
            foreach (Tuple<Coordinate, Coordinate> item in list)
            {
                Vector3 position = worldShape.CoordinateToWorld(item.Item1) + worldShape.Offset;
                vertexBuffer.AddVertex(new UniVertex(position));
                Vector3 position2 = worldShape.CoordinateToWorld(item.Item2) + worldShape.Offset;
                vertexBuffer.AddVertex(new UniVertex(position2));
                list2.Add(num);
                list2.Add((ushort)(num + 1));
                num += 2;
            }

            vertexBuffer.SetIndices(list2.ToArray(), BeginMode.Lines);
            return new VertexArray<UniVertex>(vertexBuffer, new VertexAttribute[1]
            {
                new VertexAttribute(Wj.SJ0.Q903(19262), 3, VertexAttribPointerType.Float, 12, 0, false)
            })
            {
                IShaderType = Type.GetTypeFromHandle(Wj.GJG.RP9YtD(33555417))
            };
        }

        /// <summary>
        /// Adds one vertex and one ushort index per point of every segment, in segment order, for
        /// GL_POINTS.
        /// </summary>
        internal static VertexArray<UniVertex> CreatePoints(object segments, object shape)
        {
            VertexBuffer<UniVertex> vertexBuffer = new VertexBuffer<UniVertex>(12, ((Segments)segments).CountPoints, 2);
            List<ushort> list = new List<ushort>();
            ushort num = 0;
            IWorldShape worldShape = (IWorldShape)shape;
            List<Segment> segmentList = (Segments)segments;
            foreach (Segment item in segmentList)
            {
                List<IMarkPoint> points = item;
                foreach (IMarkPoint item2 in points)
                {
                    Vector3 position = worldShape.CoordinateToWorld(item2.Coordinate) + worldShape.Offset;
                    vertexBuffer.AddVertex(new UniVertex(position));
                    list.Add(num);
                    num++;
                }
            }

            vertexBuffer.SetIndices(list.ToArray(), BeginMode.Points);
            return new VertexArray<UniVertex>(vertexBuffer, new VertexAttribute[1]
            {
                new VertexAttribute(Wj.SJ0.Q903(19262), 3, VertexAttribPointerType.Float, 12, 0, false)
            })
            {
                IShaderType = Type.GetTypeFromHandle(Wj.GJG.RP9YtD(33555416))
            };
        }

        /// <summary>
        /// Draws the bound geometry up to twice at the same pixel width. The first pass uses the
        /// style's Color2, with a uniform set to width scaled by the same factors. The second uses
        /// Color1, with that uniform set to zero, so the inner pass lands on top of the outer one.
        /// </summary>
        internal static void RenderOutlined(object program, object geometry, object options, float renderscale, float width)
        {
            ShaderProgram shader = (ShaderProgram)program;
            IVertexArray vertexArray = (IVertexArray)geometry;
            IMarkStyle style = (IMarkStyle)options;

            // Pixel width is the style size in line pixels × the global render scale factor ×
            // renderscale, for example 2 × 1.5 × 2 = 6. A result of zero returns before anything
            // is bound.
            float num = StyleExtensions.StyleSizeToLinePixel(style.Size1) * QvxApp.Settings.Maps.RenderScaleFactor * renderscale;
            if (num == 0f)
            {
                return;
            }

            vertexArray.Bind();
            shader.SetUniform(Wj.SJ0.Q903(19650), (object)num);

            // The style gates each pass on its own, so either colour can be skipped while the
            // array stays bound for the other.
            if (StyleExtensions.RenderOuterColor(style))
            {
                Vector4 outerColour = HelperOGL.ToColor4(style.Color2).ToVector4();
                shader.SetUniform(Wj.SJ0.Q903(35542), (object)(width * QvxApp.Settings.Maps.RenderScaleFactor * renderscale));
                shader.SetUniform(Wj.SJ0.Q903(19636), (object)outerColour);
                vertexArray.RenderRaw();
            }

            if (StyleExtensions.RenderInnerColor(style))
            {
                Vector4 innerColour = HelperOGL.ToColor4(style.Color1).ToVector4();
                shader.SetUniform(Wj.SJ0.Q903(35542), (object)0f);
                shader.SetUniform(Wj.SJ0.Q903(19636), (object)innerColour);
                vertexArray.RenderRaw();
            }

            // Pairs with the Bind above. The early return comes before Bind, so that path needs no
            // unbind.
            vertexArray.UnBind();
        }

        /// <summary>
        /// Draws the geometry in one pass with the style's Color1. Before calling Render it sets
        /// the viewport size, two fixed integer uniforms (5 and 3) and the colour.
        /// </summary>
        internal static void RenderLine(object program, object geometry, object options, float renderscale, Vector2 viewport)
        {
            ShaderProgram shader = (ShaderProgram)program;
            IMarkStyle style = (IMarkStyle)options;

            float num = StyleExtensions.StyleSizeToLinePixel(style.Size1) * QvxApp.Settings.Maps.RenderScaleFactor * renderscale;
            if (num == 0f)
            {
                return;
            }

            Vector4 colour = HelperOGL.ToColor4(style.Color1).ToVector4();
            // GL.LineWidth is global OpenGL state. It is only changed when the colour is not fully
            // transparent; otherwise the width left by earlier draws stays in effect.
            if (colour.W > 0f)
            {
                GL.LineWidth(num);
            }

            shader.SetUniform(Wj.SJ0.Q903(19560), (object)viewport);
            shader.SetUniform(Wj.SJ0.Q903(19590), (object)5);
            shader.SetUniform(Wj.SJ0.Q903(19610), (object)3);
            shader.SetUniform(Wj.SJ0.Q903(19636), (object)colour);
            ((IVertexArray)geometry).Render();
        }
    }
}
