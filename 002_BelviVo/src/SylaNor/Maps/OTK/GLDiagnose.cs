/*
 * Queries the current OpenGL driver on a background task and reports what it finds to a diagnose
 * sink. AddReport writes vendor, version, GLSL version, renderer, line width range and extension
 * count as an info event, and stores any problems in _initError as an error event. ShowMessage
 * reads that shared static state later, so its answer depends on whether the AddReport task has
 * already finished.
 */
using System;
using System.Text;
using OpenTK.Graphics.OpenGL;
using BelviVo;
using LanraVia.Diagnose;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Diagnoses shaders success
    /// </summary>
    public class GLDiagnose
    {
        /// <summary>
        /// Line width minimum and maximum supported by system and driver
        /// </summary>
        public static Tuple<float, float> LineWidthSupported { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
private set; }
		
        /// <summary>
        /// Holds the problems found by the last AddReport run, one per line; null or empty means
        /// none were found.
        /// </summary>
        private static string _initError;
		
        /// <summary>
        /// Once set, this is never reset, so the error box appears at most once for the whole
        /// process.
        /// </summary>
        private static bool _messageShown = false;
		
        /// <summary>
        /// Shows error message
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static bool ShowMessage()
        {
            // Also returns true before AddReport has run, or while its task has not yet stored an
            // error.
            if (string.IsNullOrEmpty(_initError))
                return true;

            // A second call with an error still returns false but does not show the box again.
            if (!_messageShown)
                Helper.Message(_initError, Eto.Forms.MessageBoxType.Error);

            _messageShown = true;
            return false;
        }
		
        /// <summary>
        /// Create instance and write results to the diagnose
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static void AddReport(object diagnose)
        {
            // The cast runs on the caller's thread, so a wrong argument type throws here, before
            // any task starts.
            IDiagnose _diagnose = (IDiagnose)diagnose;
            Task.Run(() =>
            {
                // Cleared first so that a run which finds no problem does not leave an earlier
                // error in place.
                _initError = string.Empty;
                StringBuilder sbFull = new StringBuilder();
                StringBuilder sb = new StringBuilder();
                try
                {
                    // The GL.GetString and GL.Get* calls below need a current context on this
                    // worker thread, so a window is created to supply one.
                    new OpenTK.GameWindow().MakeCurrent();
                    string _vendor = GL.GetString(StringName.Vendor);
                    string _version = (string)GL.GetString(StringName.Version);
                    string ver = (string)GL.GetString(StringName.ShadingLanguageVersion);
                    string _renderer = (string)GL.GetString(StringName.Renderer);
                    sbFull.Append("Vendor: ");
                    sbFull.AppendLine(_vendor);
                    sbFull.Append("Version: ");
                    sbFull.AppendLine(_version);
                    sbFull.Append("GLSL VERSION ");
                    sbFull.AppendLine(ver);
                    sbFull.Append("Renderer: ");
                    sbFull.AppendLine(_renderer);
                    float[] _lineWidthSupported = new float[2];
                    // LineWidthRange fills two floats, the minimum then the maximum, which print
                    // as "Line width: 1 <-> 10" for a range of 1 to 10.
                    GL.GetFloat(GetPName.LineWidthRange, _lineWidthSupported);
                    sbFull.Append("Line width: ");
                    sbFull.AppendLine(_lineWidthSupported[0] + " <-> " + _lineWidthSupported[1]);
                    // Set only when the queries succeed, so LineWidthSupported keeps its previous
                    // value, or null, if an earlier call throws.
                    LineWidthSupported = new Tuple<float, float>(_lineWidthSupported[0], _lineWidthSupported[1]);
                    sbFull.AppendLine("Extensions: ");
                    int numExtensions;
                    // Only the number of extensions is queried, not their names.
                    GL.GetInteger(GetPName.NumExtensions, out numExtensions);
                    sbFull.AppendLine("Extensions: " + numExtensions);
                    // ToLower makes the renderer check case-insensitive, and a null renderer
                    // throws here, which the catch turns into error text.
                    if (string.IsNullOrEmpty(ver) || _renderer.ToLower().Contains("gdi generic"))
                    {
                        sb.AppendLine("GLSL VERSION NOT FOUND");
                    }
                    // Any version string not starting with 3. or 4. is reported as an error here.
                    if (!(_version.StartsWith("3.") || _version.StartsWith("4.")))
                    {
                        // A version string such as "2.1 Mesa" produces "OpenGL version 2.1 Mesa is
                        // not supported".
                        sb.AppendLine("OpenGL version " + _version + " is not supported");
                    }
                }
                catch (Exception e)
                {
                    // The exception message becomes the error, while whatever sbFull collected
                    // before the throw is still reported below.
                    sb.AppendLine(e.Message);
                }
                // The info event is always added, even when it holds only part of the details.
                _diagnose.AddEvent("GL", EventType.Info, sbFull.ToString(), false);
                if (sb.Length > 0)
                {
                    // The error is stored before its event is added, so ShowMessage can see it as
                    // soon as this line runs.
                    _initError = sb.ToString();
                    _diagnose.AddEvent("GL", EventType.Error, _initError, false);
                }
            });
        }
    }
}
