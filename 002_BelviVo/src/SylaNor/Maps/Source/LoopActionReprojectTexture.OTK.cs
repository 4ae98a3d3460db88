/*
 * Reprojects an image through a textured mesh on a dedicated OpenGL loop thread. DoJob hands the
 * source bitmap and a coordinate array to the loop, and RenderJob draws them into an offscreen
 * renderbuffer, then reads the pixels back into a new bitmap. InitLoop builds the GL context,
 * shader, flat mesh and framebuffer at the size and segment count stored by SetBounds, and
 * CancelLoop releases them. The pending job is shared between the calling thread and the loop
 * thread through _job.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using LanraVia;
using LanraVia.Geo;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Shape;
using Wj;

namespace SylaNor.Maps.Source
{
	public class LoopActionReprojectTexture: SameThreadLoopJobs<ABj>
	{
		int _bmpWidth;
		int _bmpHeight;
		/// <summary>
		/// Subdivision count given to TileMesh.CreateFlatMesh when the mesh is built in InitLoop.
		/// </summary>
		int _segments;

		ShaderProgram _shader;
		VertexBuffer<TextureVertex> _vertexBuffer;
		VertexArray<TextureVertex> _vertexArray;

		/// <summary>
		/// GL framebuffer and renderbuffer names, created in InitLoop and deleted in CancelLoop.
		/// </summary>
		int fb;
		int rb;
		/// <summary>
		/// Set by DoJob and cleared after it; RenderJob treats null as nothing to draw.
		/// </summary>
		Job _job;
		IDisposable windowcleanup;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetBounds(int _bmpWidth, int _bmpHeight, int _segments)
		{
			// Restart only on a real change, because restarting tears down and rebuilds the GL
			// context, mesh and offscreen target.
			if( _bmpWidth!=this._bmpWidth || _bmpHeight!=this._bmpHeight || _segments != this._segments )
			{
				this._bmpWidth = _bmpWidth;
				this._bmpHeight = _bmpHeight;
				this._segments = _segments;

				//	settings have changed, recreate mesh
				StopLoop();
				RunLoop();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ABj DoJob(params object[] parameter)
		{
			// The 'as' casts yield null on a wrong type; parameter[0] feeds SetCoordinates and
			// parameter[1] is the image to draw.
			var uv = parameter[0] as float[,];
			var img = parameter[1] as ABj;

			_job = new Job
			{
				Bmp1	= img
				, Bmp2	= null
				, Uv	= uv
			};
			ReportNewJob();
			// Bmp2 starts null and only RenderJob fills it, so the result is null unless the job
			// was rendered by the time ReportNewJob returns.
			var r = _job.Bmp2;
			_job = null;
			
			return r;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void InitLoop()
		{
			base.InitLoop();

			var window = new GameWindow();
			window.MakeCurrent();
			windowcleanup = window;
			HelperOGL.Supress();

			//	we create our textures and geometry on this thread !
			//	it must be recreated when resoution changes by a significant amount - see SetBounds above
			//	https://www.digitalocean.com/community/tutorials/modern-opengl-drawing-basic-shapes-with-c-and-opengl

			var w=1f;
			var h=1f;

			// The ortho box spans -0.5..0.5 and the eye sits at (0.5, 0.5, 1), so x and y from 0
			// to 1 fill the view exactly.
			var projection = Matrix4.CreateOrthographic(w, h, 0, 2);
			var modelview = Matrix4.LookAt(w / 2, h / 2, 1, w / 2, h / 2, 0, 0, 1, 0);

			_shader = new ShaderProgram( new ShaderTexture());

			var u=new List<Tuple<string, object>>
			{
				Tuple.Create<string, object>("projection_matrix",	projection),
				Tuple.Create<string, object>("modelview_matrix",	modelview)
			};

			_shader.SetUniforms(u);

			_vertexBuffer = TileMesh.CreateFlatMesh(new LocationArea(1d, 0d, 0d, 1d), _segments, new Simple());

			// Stride 20 bytes is 3 position floats (12 bytes) plus 2 texuv floats (8 bytes), with
			// texuv starting at byte 12.
			_vertexArray = new VertexArray<TextureVertex>(_vertexBuffer
				, new []{
					new VertexAttribute("position" , 3 , VertexAttribPointerType.Float , 20, 0, false) , 
					new VertexAttribute("texuv" , 2 , VertexAttribPointerType.Float, 20, sizeof(float) * 3 , false)
				});
			HelperOGL.Supress();

			//	get offscreen target going
			fb = GL.GenFramebuffer();
			GL.BindFramebuffer(FramebufferTarget.Framebuffer, fb);	//	-> fb
			HelperOGL.Supress();

			rb = GL.GenRenderbuffer();
			GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, rb);		//	-> rb	fb
			HelperOGL.Supress();
			// The storage matches the bitmap size, so ReadPixels can copy the whole image.
			GL.RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferStorage.Rgba8, _bmpWidth, _bmpHeight );
			HelperOGL.Supress();
			GL.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, RenderbufferTarget.Renderbuffer, rb);
			HelperOGL.Supress();

			if (GL.CheckFramebufferStatus(FramebufferTarget.Framebuffer) != FramebufferErrorCode.FramebufferComplete)
				HelperOGL.Supress();

			GL.Viewport(0, 0, _bmpWidth, _bmpHeight);
			GL.Disable(EnableCap.DepthTest);
			GL.DepthMask(false);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CancelLoop()
		{
			base.CancelLoop();

			GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0);			//	->
			GL.DeleteRenderbuffer(rb);
			
			GL.DeleteFramebuffer(fb);											//	-> 
			
			HelperOGL.DeallocateVertexArray(ref _vertexArray);															//	clean up after ourselves - must be done each time...
			
			windowcleanup?.Dispose();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RenderJob()
		{
			// Done is still reported so the job cycle completes, leaving Bmp2 null.
			if(_job==null || _vertexArray==null)
			{
				ReportJobDone();
				return;
			}

			GL.ClearColor(0, 0, 0, 0f);
			GL.Clear(ClearBufferMask.ColorBufferBit);

			HelperOGL.Supress();

			_vertexBuffer.SetCoordinates(_job.Uv);		//	re-specify, since _job changes
			_vertexArray.CreateArray(_shader);
			HelperOGL.GetError();

			// The source is uploaded as a GL texture per job and deleted after read-back, so no
			// texture outlives the job.
			var tex = _job.Bmp1.u6i(true, false);
			GL.BindTexture(TextureTarget.Texture2D, tex);
			HelperOGL.Supress();

			_vertexArray.Render();
			HelperOGL.Supress();

			//	read back
			_job.Bmp2 = new ABj(_bmpWidth, _bmpHeight);
			// The pixel data wrapper is disposed in finally, even if ReadPixels throws.
			var data = Y6L.mTd<H3X<byte>>(_job.Bmp2.l6a());
			try
			{
				GL.ReadPixels(0, 0, _bmpWidth, _bmpHeight, HelperOGL.GetPixelDataFormat(32), PixelType.UnsignedByte, data.ImageData );
			}
			finally
			{
				data?.Dispose();
			}

			HelperOGL.Supress();

			HelperOGL.DeleteTexture(ref tex);

			ReportJobDone();
		}
		
		class Job
		{
			/// <summary>
			/// Bmp1 is the source image, and Bmp2 is the rendered result of _bmpWidth by
			/// _bmpHeight.
			/// </summary>
			public	ABj	Bmp1, Bmp2;
			public	float[,] Uv;
		}
	}
}
