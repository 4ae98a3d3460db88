/*
 * Wraps an OpenGL program object. The constructor links the provider's shaders into one program
 * and records the location of each listed uniform that survived linking. It then detaches and
 * deletes the shaders. Callers bind the program with Use and push values through SetUniforms or
 * SetUniform, which write only uniforms present in that recorded table. Dispose deletes the
 * program.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.OTK
{
   public sealed class ShaderProgram
   {
      /// <summary>
      /// OpenGL program name; Dispose deletes it only when nonzero.
      /// </summary>
      int _handle;
      /// <summary>
      /// Uniform name to location, filled once in the constructor; names absent here are silently
      /// skipped when setting values.
      /// </summary>
      Dictionary<string, int> _uniformLocations;

      [MethodImpl(MethodImplOptions.NoInlining)] public ShaderProgram(IShaders shader_provider)
      {
         _handle = GL.CreateProgram();
         foreach(var i in shader_provider.Shaders)
            GL.AttachShader(_handle, i.Handle);
         GL.LinkProgram(_handle);
         // A non-empty link log only pauses an attached debugger, so construction goes on even
         // after a failed link.
         string infoLog; GL.GetProgramInfoLog(_handle, out infoLog);
         if(!string.IsNullOrEmpty(infoLog))
         {
            if(Debugger.IsAttached)
               Debugger.Break();
         }
         _uniformLocations = new Dictionary<string, int>();
         foreach(var i in shader_provider.Uniforms)
         {
            var uniformLocation = GetUniformLocation(i);
            // A negative location means the name is not an active uniform, for example one
            // declared but unused; it is left out of the table and the GL error state is queried.
            if(uniformLocation < 0)
               HelperOGL.GetError();
            else
               _uniformLocations.Add(i, uniformLocation);
         }
         // Once linked, the program no longer needs the shader objects, so they are detached and
         // deleted; those handles cannot be attached to another program afterwards.
         foreach(var i in shader_provider.Shaders)
         {
            GL.DetachShader(_handle, i.Handle);
            GL.DeleteShader(i.Handle);
         }
      }

      [MethodImpl(MethodImplOptions.NoInlining)] public int GetAttribLocation(string attribName)
      {
         return GL.GetAttribLocation(_handle, attribName);
      }

      [MethodImpl(MethodImplOptions.NoInlining)] public int GetUniformLocation(string uniformName)
      {
         return GL.GetUniformLocation(_handle, uniformName);
      }

      [MethodImpl(MethodImplOptions.NoInlining)] public void BindFragDataLocation(int colorNumber, string name)
      {
         GL.BindFragDataLocation(_handle, colorNumber, name);
      }

      [MethodImpl(MethodImplOptions.NoInlining)] public void Use()
      {
         GL.UseProgram(_handle);
      }

      [MethodImpl(MethodImplOptions.NoInlining)] public void SetUniforms(List<Tuple<string, object>> main_shader_params, params Tuple<string, object>[] optional_shader_params)
      {
         // Uniform calls apply to the bound program, so it is bound first. Optional values are
         // applied after the main list, so a name in both lists ends with the optional value.
         Use();
         foreach(var i in main_shader_params)
            if(_uniformLocations.ContainsKey(i.Item1))
               SetUniform(i.Item1, i.Item2);
         foreach(var i in optional_shader_params)
            if(_uniformLocations.ContainsKey(i.Item1))
               SetUniform(i.Item1, i.Item2);
      }

      [MethodImpl(MethodImplOptions.NoInlining)] public void SetUniform(string key, object obj)
      {
         if(!_uniformLocations.ContainsKey(key))
            return;

         int location = _uniformLocations[key];
         // The checks are independent ifs; a type that matches none of them, such as double, sends
         // nothing, yet the error query below still runs.
         if(obj is int)
         {
            GL.Uniform1(location, (int)obj);
         }
         if(obj is float)
         {
            GL.Uniform1(location, (float)obj);
         }
         if(obj is Vector2)
         {
            GL.Uniform2(location, (Vector2)obj);
         }
         if(obj is Vector3)
         {
            GL.Uniform3(location, (Vector3)obj);
         }
         if(obj is Vector4)
         {
            GL.Uniform4(location, (Vector4)obj);
         }
         if(obj is Matrix4)
         {
            Matrix4 m = (Matrix4)obj;
            GL.UniformMatrix4(location, false, ref m);
         }
         if(obj is Matrix2)
         {
            Matrix2 m = (Matrix2)obj;
            GL.UniformMatrix2(location, false, ref m);
         }
         HelperOGL.GetError();
      }

      [MethodImpl(MethodImplOptions.NoInlining)] public void Dispose()
      {
         if(_handle != 0)
            GL.DeleteProgram(_handle);
      }
   }
}
