/*
 * Builds indexed triangle meshes for one rectangular geographic area by sampling a regular
 * latitude/longitude grid, projecting each sample through a world shape and giving it texture
 * coordinates that span the area. The flat mesh stores only position and texture coordinate. The
 * shape mesh also stores the shape's surface normal. The two DEM meshes raise each sample by a
 * scaled elevation and derive normals by averaging the faces around each vertex over a grid padded
 * by one extra ring. All four share the same row-major vertex layout and the same walk that splits
 * each grid cell into two triangles, and the cancellable ones return null as soon as cancellation
 * is seen.
 */
namespace SylaNor.Maps.World
{
	public class TileMesh
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static SylaNor.Maps.OTK.VertexBuffer<SylaNor.Maps.OTK.TextureVertex> CreateFlatMesh(object area, int resolution, object world)
		{
			// The area is cut into resolution equal cells per axis, giving resolution+1 samples
			// per row and column. For example, width 2 and resolution 4 give a step of 0.5, and
			// the last sample lands exactly on the east edge.
			double lonStep = ((LanraVia.Geo.LocationArea)area).Width / resolution;
			double latStep = ((LanraVia.Geo.LocationArea)area).Height / resolution;
			// Indices are later cast to ushort, so every vertex number must stay within 65535;
			// (resolution+1)^2 vertices satisfies that for resolution up to 255.
			int vertices = (resolution + 1) * (resolution + 1);
			var vb = new SylaNor.Maps.OTK.VertexBuffer<SylaNor.Maps.OTK.TextureVertex>(20, vertices, 2);
			// Rows advance from south to north and columns from west to east, so vertex number =
			// row*(resolution+1)+col; the index walk below depends on exactly this order.
			for (int row = 0; row <= resolution; ++row)
			{
				double lat = ((LanraVia.Geo.LocationArea)area).South + row * latStep;
				for (int col = 0; col <= resolution; ++col)
				{
					double lon = ((LanraVia.Geo.LocationArea)area).West + col * lonStep;
					// The area's unit is copied onto the coordinate so the world shape reads
					// lat/lon in the same unit the area was given in.
					OpenTK.Vector3 pos = ((SylaNor.Maps.World.Shape.IWorldShape)world).CoordinateToWorld(new LanraVia.Geo.Coordinate(lat, lon){Unit = ((LanraVia.Geo.LocationArea)area).Unit});
					// u runs from 0 at West to 1 at East, and v is flipped to run from 1 at South
					// to 0 at North. For example, the south-west corner gets (0,1) and the area
					// centre gets (0.5,0.5).
					OpenTK.Vector2 texCoord = new OpenTK.Vector2((float)((lon - ((LanraVia.Geo.LocationArea)area).West) / ((LanraVia.Geo.LocationArea)area).Width), (float)(1 - (lat - ((LanraVia.Geo.LocationArea)area).South) / ((LanraVia.Geo.LocationArea)area).Height));
					vb.AddVertex(new SylaNor.Maps.OTK.TextureVertex(pos, texCoord));
				}
			}
			System.Collections.Generic.List<ushort> indices = new System.Collections.Generic.List<ushort>();
			// This is the number of vertices in one row, so adding it to a vertex number reaches
			// the vertex directly north of it.
			int indexOffset = resolution + 1;
			int vertexOffset = 0;
			// Each pass emits the two triangles of the cell whose south-west corner is
			// vertexOffset, so resolution*resolution cells yield 6 indices each.
			for (int index = 0; index < resolution * resolution; ++index)
			{
				// The triangles are (SW+1, NE, SW) and (NE, NW, SW), where SW+1 is the south-east
				// corner and NE = SW+rowLength+1; both run in the same winding, so facing stays
				// consistent across the grid.
				indices.Add((ushort)(vertexOffset + 1));
				indices.Add((ushort)(vertexOffset + indexOffset + 1));
				indices.Add((ushort)(vertexOffset));

				indices.Add((ushort)(vertexOffset + indexOffset + 1));
				indices.Add((ushort)(vertexOffset + indexOffset));
				indices.Add((ushort)(vertexOffset));

				vertexOffset += 1;
				// Skips the last vertex of each row, which starts no cell. With resolution 2 (3
				// per row), offsets go 0,1, then 2 becomes 3, then 4, then 5 becomes 6, covering
				// the cells at 0,1,3,4.
				if ((vertexOffset + 1) % indexOffset == 0)
					vertexOffset += 1;
			}

			vb.SetIndices(indices.ToArray(), OpenTK.Graphics.OpenGL.BeginMode.Triangles);
			return vb;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static SylaNor.Maps.OTK.VertexBuffer<SylaNor.Maps.OTK.TextureVertexNormal> CreateShapeMesh(object area, int resolution, object imc, System.Threading.CancellationToken cancellation)
		{
			// The world shape comes from the map control, and the whole method projects and takes
			// normals through it.
			var world = ((IMapControlQvx1)imc).WorldShape;
			double lonStep = ((LanraVia.Geo.LocationArea)area).Width / resolution;
			double latStep = ((LanraVia.Geo.LocationArea)area).Height / resolution;
			int vertexn = 0;
			var vertices = new SylaNor.Maps.OTK.TextureVertexNormal[(resolution + 1) * (resolution + 1)];
			for (int row = 0; row <= resolution; ++row)
			{
				double lat = ((LanraVia.Geo.LocationArea)area).South + row * latStep;
				// Cancellation is checked once per row, and a null result means no mesh was
				// produced, so callers must handle null.
				if (cancellation.IsCancellationRequested) return null;
				for (int col = 0; col <= resolution; ++col)
				{
					double lon = ((LanraVia.Geo.LocationArea)area).West + col * lonStep;
					// An altitude of zero places every vertex on the shape's surface itself.
					double factor = 0;
					OpenTK.Vector3 pos = world.CoordinateToWorld(new LanraVia.Geo.Coordinate(lat, lon, factor, 0, 0, default(System.DateTime), 0, 0, 0){Unit = ((LanraVia.Geo.LocationArea)area).Unit});
					OpenTK.Vector2 texCoord = new OpenTK.Vector2((float)((lon - ((LanraVia.Geo.LocationArea)area).West) / ((LanraVia.Geo.LocationArea)area).Width), (float)(1 - (lat - ((LanraVia.Geo.LocationArea)area).South) / ((LanraVia.Geo.LocationArea)area).Height));
					// The normal comes from the shape at the projected point rather than from
					// neighbouring triangles, so shading follows the ideal surface, not the
					// faceting of the grid.
					OpenTK.Vector3 normal = world.Normal(pos);
					vertices[vertexn] = new SylaNor.Maps.OTK.TextureVertexNormal(pos, normal, texCoord);
					++vertexn;
				}
			}

			var indices = new System.Collections.Generic.List<ushort>();

			// This is the same cell walk as in CreateFlatMesh, over (resolution+1) vertices per
			// row.
			int indexOffset = resolution + 1;
			int vnOffset = 0;
			for (int index = 0; index < resolution * resolution; ++index)
			{
				indices.Add((ushort)(vnOffset + 1));
				indices.Add((ushort)(vnOffset + indexOffset + 1));
				indices.Add((ushort)(vnOffset));

				indices.Add((ushort)(vnOffset + indexOffset + 1));
				indices.Add((ushort)(vnOffset + indexOffset));
				indices.Add((ushort)(vnOffset));

				vnOffset += 1;
				if ((vnOffset + 1) % indexOffset == 0)
					vnOffset += 1;
			}

			// The vertex array is filled completely before it is handed to SetVertices. Index building
			// only reads the grid size, so the two loops could run in either order.
			var mesh = new SylaNor.Maps.OTK.VertexBuffer<SylaNor.Maps.OTK.TextureVertexNormal>(32, 0, 2);
			mesh.SetVertices(vertices);
			mesh.SetIndices(indices.ToArray(), OpenTK.Graphics.OpenGL.BeginMode.Triangles);
			return mesh;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static SylaNor.Maps.OTK.VertexBuffer<SylaNor.Maps.OTK.TextureVertexNormal> CreateSubdividedDemMesh(object area, int resolution, object world, object dem, object subdiv, System.Threading.CancellationToken cancellation)
		{
			// Starts from roughly one DEM column per cell (at least 1), then halves until it fits
			// within resolution. For example, width 1.0, ColumnWidth 0.01 and resolution 32 give
			// 100, then 50, then 25.
			int demRes = System.Math.Max(1, (int)(((LanraVia.Geo.LocationArea)area).Width / ((LanraVia.Dems.IDemReader)dem).ColumnWidth));
			while (demRes > resolution)
				demRes /= 2;
			// Adds one ring of vertices outside the area on every side, so a grid of demRes cells
			// holds demRes+3 vertices per row.
			int extend = 1;
			int vertexperrow = demRes + 1 + 2 * extend;
			// Collects the numbers of the ring vertices; any triangle that touches one of them is
			// left out of the index list.
			System.Collections.Generic.List<int> dontusevertexe = new System.Collections.Generic.List<int>();
			int vertexN = vertexperrow * vertexperrow;
			var vertexe = new SylaNor.Maps.OTK.TextureVertexNormal[vertexN];
			double lonStep = ((LanraVia.Geo.LocationArea)area).Width / demRes;
			double latStep = ((LanraVia.Geo.LocationArea)area).Height / demRes;
			int vertexn = 0;
			for (int row = -extend; row <= demRes + extend; ++row)
			{
				double lat = ((LanraVia.Geo.LocationArea)area).South + row * latStep;
				for (int col = -extend; col <= demRes + extend; ++col)
				{
					double lon = ((LanraVia.Geo.LocationArea)area).West + col * lonStep;
					float alt = 0;
					// For web-unit areas, the lat/lon passed to GetAlt first goes through PixelToCoordinate.
					// The mesh position still uses the unconverted lat/lon.
					if (((LanraVia.Geo.LocationArea)area).Unit == LanraVia.Geo.Units.eUnits.WebTile)
					{
						var p = ((Wj.FbB)subdiv).PixelToCoordinate(new LanraVia.Geo.Coordinate(lat, lon));
						// Elevation is scaled by a percentage setting. For example, GetAlt 200
						// with ElevationFactorPercent 150 gives 200*150/100 = 300.
						alt = ((LanraVia.Dems.IDemReader)dem).GetAlt(p.Latitude, p.Longitude) * BelviVo.QvxApp.Settings.Maps.Dem.ElevationFactorPercent / 100f;
					}
					else
						alt = ((LanraVia.Dems.IDemReader)dem).GetAlt(lat, lon) * BelviVo.QvxApp.Settings.Maps.Dem.ElevationFactorPercent / 100f;
					OpenTK.Vector3 pos = ((SylaNor.Maps.World.Shape.IWorldShape)world).CoordinateToWorld(new LanraVia.Geo.Coordinate(lat, lon, alt, 0, 0, default(System.DateTime), 0, 0, 0){Unit = ((LanraVia.Geo.LocationArea)area).Unit});
					OpenTK.Vector2 texCoord = new OpenTK.Vector2((float)((lon - ((LanraVia.Geo.LocationArea)area).West) / ((LanraVia.Geo.LocationArea)area).Width), (float)(1 - (lat - ((LanraVia.Geo.LocationArea)area).South) / ((LanraVia.Geo.LocationArea)area).Height));
					// The normal starts at zero because the face loop below adds each adjacent
					// face normal into it.
					vertexe[vertexn] = new SylaNor.Maps.OTK.TextureVertexNormal(pos, OpenTK.Vector3.Zero, texCoord);
					// A vertex is a ring vertex when its row or column lies one step outside the
					// area on any side. Its texture coordinates fall outside 0..1, but no emitted
					// triangle uses it.
					if (row == -extend || col == -extend || row == demRes + extend || col == demRes + extend)
						dontusevertexe.Add(vertexn);
					++vertexn;
					if (cancellation.IsCancellationRequested) return null;
				}
			}
			bool usenormals = true;

			System.Action<int> safecalcnormal;
			System.Func<int, int, int, int> getvertexidx;
			System.Action<int, int, int> calcnormals;

			getvertexidx = (idx, rowoffset, coloffset) => idx + rowoffset * vertexperrow + coloffset;
			// Each face normal is normalized before it is added, so every adjacent triangle counts
			// equally whatever its size. The final Normalize then turns the sum into an average
			// direction.
			calcnormals = (i1, i2, i3) =>
							  {
								  var v1 = vertexe[i1].position;
								  var v2 = vertexe[i2].position;
								  var v3 = vertexe[i3].position;
								  var normal = OpenTK.Vector3.Normalize(OpenTK.Vector3.Cross(v2 - v1, v3 - v1));
								  vertexe[i1].normal += normal;
								  vertexe[i2].normal += normal;
								  vertexe[i3].normal += normal;
							  };
			safecalcnormal = i =>
								  {
									  if (dontusevertexe.Contains(i))
										  return;
									  var v0 = vertexe[i].position;
									  int idxatm1m0 = getvertexidx(i, -1, 0);
									  var v1 = vertexe[idxatm1m0].position;
									  int idxatp1m0 = getvertexidx(i, 1, 0);
									  var v2 = vertexe[idxatp1m0].position;
									  int idxatm0m1 = getvertexidx(i, 0, -1);
									  var v3 = vertexe[idxatm0m1].position;
									  int idxatm0p1 = getvertexidx(i, 0, 1);
									  var v4 = vertexe[idxatm0p1].position;
									  var normal = OpenTK.Vector3.Cross(v1 - v0, v4 - v0)
										  + OpenTK.Vector3.Cross(v2 - v0, v3 - v0)
										  + OpenTK.Vector3.Cross(v3 - v0, v1 - v0)
										  + OpenTK.Vector3.Cross(v4 - v0, v2 - v0);
									  vertexe[i].normal = normal;
								  };
			var indices = new System.Collections.Generic.List<ushort>();

			int vertexOffset = 0;
			// Walks every cell of the padded grid, (demRes+2)^2 cells. For demRes 2 that is 5
			// vertices per row and 16 cells.
			for (int index = 0; index < (demRes + 2 * extend) * (demRes + 2 * extend); ++index)
			{
				int indexi = vertexOffset + 1;
				int indexj = vertexOffset + vertexperrow + 1;
				int indexo = vertexOffset;
				// Ring triangles are dropped from drawing, but the normals call after each test
				// still runs for them. Vertices on the area's edge therefore also average in the
				// slope just beyond the edge, taken from the DEM there.
				if (!dontusevertexe.Contains(indexi) && !dontusevertexe.Contains(indexj) && !dontusevertexe.Contains(indexo))
				{
					indices.Add((ushort)indexi);
					indices.Add((ushort)indexj);
					indices.Add((ushort)indexo);
				}
				if (usenormals)
					calcnormals(indexi, indexj, indexo);

				indexi = vertexOffset + vertexperrow + 1;
				indexj = vertexOffset + vertexperrow;
				indexo = vertexOffset;
				if (!dontusevertexe.Contains(indexi) && !dontusevertexe.Contains(indexj) && !dontusevertexe.Contains(indexo))
				{
					indices.Add((ushort)indexi);
					indices.Add((ushort)indexj);
					indices.Add((ushort)indexo);
				}
				if (usenormals)
					calcnormals(indexi, indexj, indexo);

				vertexOffset += 1;
				// This steps past the last vertex of a padded row, the same way as in
				// CreateFlatMesh, but using vertexperrow.
				if ((vertexOffset + 1) % vertexperrow == 0)
					vertexOffset += 1;

				if (cancellation.IsCancellationRequested) return null;
			}

			for (int n = 0; n < vertexe.Length; ++n)
			{
				if (!usenormals) safecalcnormal(n);
				// Turns each accumulated sum into a unit normal. Ring vertices are normalized too,
				// although they are never indexed.
				vertexe[n].normal.Normalize();
				if (cancellation.IsCancellationRequested) return null;
			}

			var mesh = new SylaNor.Maps.OTK.VertexBuffer<SylaNor.Maps.OTK.TextureVertexNormal>(32, 0, 2);
			mesh.SetVertices(vertexe);
			mesh.SetIndices(indices.ToArray(), OpenTK.Graphics.OpenGL.BeginMode.Triangles);
			return mesh;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static SylaNor.Maps.OTK.VertexBuffer<SylaNor.Maps.OTK.TextureVertexNormal> CreateDemMesh(object area, int resolution, object world, object dem, System.Threading.CancellationToken cancellation)
		{
			// This follows the same steps as CreateSubdividedDemMesh, but uses resolution directly
			// as the cell count and always samples the DEM at the grid's own lat/lon.
			int extend = 1;
			// With the padding ring, the vertex count is (resolution+3)^2. It stays within the
			// ushort index range only for resolution up to 253.
			int vertexperrow = resolution + 1 + 2 * extend;
			System.Collections.Generic.List<int> dontusevertexe = new System.Collections.Generic.List<int>();
			int vertexN = vertexperrow * vertexperrow;
			var vertexe = new SylaNor.Maps.OTK.TextureVertexNormal[vertexN];
			double lonStep = ((LanraVia.Geo.LocationArea)area).Width / resolution;
			double latStep = ((LanraVia.Geo.LocationArea)area).Height / resolution;
			int vertexn = 0;
			for (int row = -extend; row <= resolution + extend; ++row)
			{
				double lat = ((LanraVia.Geo.LocationArea)area).South + row * latStep;
				for (int col = -extend; col <= resolution + extend; ++col)
				{
					double lon = ((LanraVia.Geo.LocationArea)area).West + col * lonStep;
					// The DEM height is scaled by ElevationFactorPercent/100, so a setting of 100
					// keeps heights as read and 50 halves them.
					float alt = ((LanraVia.Dems.IDemReader)dem).GetAlt(lat, lon) * BelviVo.QvxApp.Settings.Maps.Dem.ElevationFactorPercent / 100f;
					OpenTK.Vector3 pos = ((SylaNor.Maps.World.Shape.IWorldShape)world).CoordinateToWorld(new LanraVia.Geo.Coordinate(lat, lon, alt, 0, 0, default(System.DateTime), 0, 0, 0){Unit = ((LanraVia.Geo.LocationArea)area).Unit});
					OpenTK.Vector2 texCoord = new OpenTK.Vector2((float)((lon - ((LanraVia.Geo.LocationArea)area).West) / ((LanraVia.Geo.LocationArea)area).Width), (float)(1 - (lat - ((LanraVia.Geo.LocationArea)area).South) / ((LanraVia.Geo.LocationArea)area).Height));
					vertexe[vertexn] = new SylaNor.Maps.OTK.TextureVertexNormal(pos, OpenTK.Vector3.Zero, texCoord);
					if (row == -extend || col == -extend || row == resolution + extend || col == resolution + extend)
						dontusevertexe.Add(vertexn);
					++vertexn;
					if (cancellation.IsCancellationRequested) return null;
				}
			}
			bool usenormals = true;

			System.Action<int> safecalcnormal;
			System.Func<int, int, int, int> getvertexidx;
			System.Action<int, int, int> calcnormals;

			getvertexidx = (idx, rowoffset, coloffset) => idx + rowoffset * vertexperrow + coloffset;
			calcnormals = (i1, i2, i3) =>
							  {
								  var v1 = vertexe[i1].position;
								  var v2 = vertexe[i2].position;
								  var v3 = vertexe[i3].position;
								  var normal = OpenTK.Vector3.Normalize(OpenTK.Vector3.Cross(v2 - v1, v3 - v1));
								  vertexe[i1].normal += normal;
								  vertexe[i2].normal += normal;
								  vertexe[i3].normal += normal;
							  };
			safecalcnormal = i =>
								  {
									  if (dontusevertexe.Contains(i))
										  return;
									  var v0 = vertexe[i].position;
									  int idxatm1m0 = getvertexidx(i, -1, 0);
									  var v1 = vertexe[idxatm1m0].position;
									  int idxatp1m0 = getvertexidx(i, 1, 0);
									  var v2 = vertexe[idxatp1m0].position;
									  int idxatm0m1 = getvertexidx(i, 0, -1);
									  var v3 = vertexe[idxatm0m1].position;
									  int idxatm0p1 = getvertexidx(i, 0, 1);
									  var v4 = vertexe[idxatm0p1].position;
									  var normal = OpenTK.Vector3.Cross(v1 - v0, v4 - v0)
										  + OpenTK.Vector3.Cross(v2 - v0, v3 - v0)
										  + OpenTK.Vector3.Cross(v3 - v0, v1 - v0)
										  + OpenTK.Vector3.Cross(v4 - v0, v2 - v0);
									  vertexe[i].normal = normal;
								  };
			var indices = new System.Collections.Generic.List<ushort>();

			int vertexOffset = 0;
			// Covers all (resolution+2)^2 cells of the padded grid, so the ring triangles also
			// feed the normals.
			for (int index = 0; index < (resolution + 2 * extend) * (resolution + 2 * extend); ++index)
			{
				int indexi = vertexOffset + 1;
				int indexj = vertexOffset + vertexperrow + 1;
				int indexo = vertexOffset;
				// A triangle is drawn only when none of its three vertices is a ring vertex, which
				// leaves exactly resolution*resolution cells visible.
				if (!dontusevertexe.Contains(indexi) && !dontusevertexe.Contains(indexj) && !dontusevertexe.Contains(indexo))
				{
					indices.Add((ushort)indexi);
					indices.Add((ushort)indexj);
					indices.Add((ushort)indexo);
				}
				if (usenormals)
					calcnormals(indexi, indexj, indexo);

				indexi = vertexOffset + vertexperrow + 1;
				indexj = vertexOffset + vertexperrow;
				indexo = vertexOffset;
				if (!dontusevertexe.Contains(indexi) && !dontusevertexe.Contains(indexj) && !dontusevertexe.Contains(indexo))
				{
					indices.Add((ushort)indexi);
					indices.Add((ushort)indexj);
					indices.Add((ushort)indexo);
				}
				if (usenormals)
					calcnormals(indexi, indexj, indexo);

				vertexOffset += 1;
				if ((vertexOffset + 1) % vertexperrow == 0)
					vertexOffset += 1;

				if (cancellation.IsCancellationRequested) return null;
			}

			for (int n = 0; n < vertexe.Length; ++n)
			{
				if (!usenormals) safecalcnormal(n);
				// This averages the face normals gathered in the cell loop into a unit vector for
				// each vertex.
				vertexe[n].normal.Normalize();
				if (cancellation.IsCancellationRequested) return null;
			}

			var mesh = new SylaNor.Maps.OTK.VertexBuffer<SylaNor.Maps.OTK.TextureVertexNormal>(32, 0, 2);
			mesh.SetVertices(vertexe);
			mesh.SetIndices(indices.ToArray(), OpenTK.Graphics.OpenGL.BeginMode.Triangles);
			return mesh;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TileMesh()
		{
			Wj.RJo.KP9YRz();
		}
	}
}
