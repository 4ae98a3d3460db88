using System.Collections.Generic;

namespace SylaNor.Maps
{
    /// <summary>
    /// The shader stages of a GL program and the names of its uniforms.
    /// </summary>
    public interface IShaders
    {
        List<OTK.Shader> Shaders { get; }

        List<string> Uniforms { get; }
    }
}
