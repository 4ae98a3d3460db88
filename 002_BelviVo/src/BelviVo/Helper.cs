/*
 * Static helpers for an Eto.Forms desktop app. They start external processes and open URLs, create
 * folders, detect the platform and bitness, and read embedded resources and loose text files. They
 * also find a launcher folder listed in an ini file and show dialogs. The question dialogs run on
 * the UI thread through a blocking Invoke, so the caller gets the user's answer, and they return a
 * fixed answer without showing anything while QvxApp.ShutDownNoQuestions is set. Error and plain
 * messages use AsyncInvoke and return at once, which is why RunProcess and OpenUrl can report
 * failures through ShowErrorMessage and carry on.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Threading;

namespace BelviVo
{
	public partial class Helper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WaitForIdle()
		{
			// Queues an empty action at Render priority and waits for it to run, so WPF dispatcher
			// work at higher priority, such as layout and rendering, is processed before this
			// returns.
			System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() => { }));
		}

		/// <summary>
		/// Es la bandera que indica si el Launcher está abierto
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int QlikLauncherOpened()
		{
			// The return value is the count of running processes with this exact name, 0 when
			// none, not a true/false flag.
			Process[] processes = Process.GetProcessesByName("QvLauncherController");
			return processes.Length;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int RunProcess(object Command)
		{
			string Result, Err;
			// With the defaults the process is only started, so the result is 0 on a successful
			// start and -1 on failure, and the output is discarded.
			return RunProcess(Command, out Result, out Err);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int RunProcess(object Command, object adicionalargumentos)
		{
			string Result, Err;
			// This cast runs before the main overload's try block, so a non-string argument throws
			// InvalidCastException to the caller instead of yielding -1.
			return RunProcess(Command, out Result, out Err, (string)adicionalargumentos);
		}

		/// <summary>
		/// Result and Err are filled only when WaitForExit and HideAndCapture are both true;
		/// otherwise they stay empty. The return value is the exit code when waiting, 0 after a
		/// start without waiting, and -1 after any exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int RunProcess(object Command, out string Result, out string Err, string adicionalargumentos = "", bool WaitForExit = false, bool HideAndCapture = false, string InitialWorkingDirectory = null)
		{
			Result = string.Empty;
			Err = string.Empty;
			int ProcessExitCode = 0;
			try
			{
				var processStartInfo = new ProcessStartInfo();
				processStartInfo.Arguments = adicionalargumentos;
				processStartInfo.FileName = (string)Command;
				if (!string.IsNullOrEmpty(InitialWorkingDirectory))
    				 processStartInfo.WorkingDirectory = InitialWorkingDirectory;
				// Redirecting standard streams needs UseShellExecute false, otherwise
				// Process.Start throws; the window flags hide the console of the child.
				if (HideAndCapture)
				{
					processStartInfo.CreateNoWindow = true;
					processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
					processStartInfo.RedirectStandardOutput = true;
					processStartInfo.RedirectStandardError = true;
					processStartInfo.UseShellExecute = false;
				}

				if (!WaitForExit)
				{
					// The Process object is dropped, so a later failure of the child is never seen
					// and 0 is reported.
					Process.Start(processStartInfo);
					ProcessExitCode = 0;
				}
				else
				{
					using (Process process = Process.Start(processStartInfo))
					{
						// Output is drained while the process runs, so a child that writes a lot
						// does not block on a full redirected pipe.
						System.Threading.Tasks.Task<string> ErrTask = HideAndCapture ? process.StandardError.ReadToEndAsync() : null;
						string OutText = HideAndCapture ? process.StandardOutput.ReadToEnd() : null;
						// Stdout has already reached end-of-stream here, so this waits only for
						// the process itself to finish.
						process.WaitForExit();
						ProcessExitCode = process.ExitCode;
						if (HideAndCapture)
						{
							StreamReader OutputStreamReader = process.StandardOutput;
							try // io could throw
							{
								Result = OutText;
							}
							finally
							{
								if (OutputStreamReader != null)
									OutputStreamReader.Dispose();
							}
							StreamReader ErrorStreamReader = process.StandardError;
							try // io could throw
							{
								// ErrTask is non-null because HideAndCapture is set; Result blocks
								// until stderr closes, and a read failure surfaces as an exception
								// caught below, giving -1.
								Err = ErrTask.Result;
							}
							finally
							{
								if (ErrorStreamReader != null)
									ErrorStreamReader.Dispose();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The message box is shown asynchronously without a stack trace or title, so the
				// method returns -1 without waiting for the user.
				Helper.ShowErrorMessage(ex, false, null);
				ProcessExitCode = -1;
			}
			return ProcessExitCode;

		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OpenUrl(object UrlAddress)
		{
			try
			{
				// Web URLs are escaped before opening; any other string is handed to the
				// platform's default handler unchanged.
				if (((string)UrlAddress).IsWebUrl())
				{
					string UrlAddress_UriStringEscapeUnsafe = ((string)UrlAddress).EscapeUriStringEx();
					Eto.Forms.Application.Instance.Open(UrlAddress_UriStringEscapeUnsafe);
					return;
				}
				Eto.Forms.Application.Instance.Open((string)UrlAddress);
			}
			catch (Exception ex)
			{
				// The address is used as the dialog title so the user sees which target failed.
				Helper.ShowErrorMessage(ex, false, (string)UrlAddress);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AjustarWindowsFirewall()
		{
			// The four names are joined into "HTTP,HTTPS,SfA,MasterMapsforge" and become the
			// localport value of a single inbound TCP rule named DesktopServer.
			var VirtualPortsServers = new string[] { "HTTP", "HTTPS", "SfA", "MasterMapsforge" };
			var Ports = String.Join(",", VirtualPortsServers);
			
			OpenFirewallPort("DesktopServer", "TCP", Ports);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenFirewallPort(object Name, object Protocolo, object LPorts)
        {
            // Name and Protocolo are inserted through their ToString; only the port list goes
            // through EscapeUriString, which leaves the commas unchanged.
            string fileIn = string.Format("netsh advfirewall firewall add rule name={0} dir=in  action=allow protocol={1} localport={2}", Name, Protocolo, Uri.EscapeUriString((string)LPorts));
            System.Diagnostics.Process.Start(fileIn);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenWiki(object Path)
		{
			OpenUrl(ServerUrl(Path));
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static string ServerUrl(object Path)
		{
			// WikiBase is a format string taking the resource language as {0} and the path as {1};
			// for example "{0}/{1}" with "es" and "Inicio" gives "es/Inicio".
			return string.Format(QvxApp.OemConfig.WikiBase, AppResources.ResourceLanguage, Path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CreateFolder(object FolderName, string SubFolder = "")
		{
			bool Res = false;
			try
			{
				if (string.IsNullOrEmpty(SubFolder))
				{
					Directory.CreateDirectory((string)FolderName);
				}
				else
				{
					Directory.CreateDirectory(Path.Combine((string)FolderName, SubFolder));
				}
				Res = true;
			}
			catch (Exception)
			{
				Res = false;
			}
			return Res;
		}

		public static bool Is64
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Pointer size is 8 bytes in a 64-bit process, so this reports the process
				// bitness, not that of the operating system.
				switch (IntPtr.Size)
				{
					case 8:
						return true;
				}
				return false;
			}
		}

        public static bool IsWpf
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Eto.Forms.Application.Instance.Platform.IsWpf;
            }
        }

        public static bool IsWinForms
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Eto.Forms.Application.Instance.Platform.IsWinForms;
            }
        }

        public static bool IsWindows
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (IsWpf)
                {
					return true;
                }
                else
                {
                    return IsWinForms;
                }
            }
        }

        public static bool IsMac
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Eto.Forms.Application.Instance.Platform.IsMac;
            }
        }

        public static string AppExePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// This is the folder of the entry assembly; ReleaseNotes and LicenseText below
				// read relative names from the current directory instead.
				return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetResourceTextFile(Type t, object filename)
		{
            var assembly = t.Assembly;

			string Ret = null;
            // Manifest resource names must match exactly; GetResourceFullName can turn a fragment
            // into a full name first. On no match the stream is null and the StreamReader
            // constructor throws.
            using (var manifestResourceStream = assembly.GetManifestResourceStream((string)filename))
            {
                using (var manifestResourceStream2 = new StreamReader(manifestResourceStream))
                {
                    Ret = manifestResourceStream2.ReadToEnd();
                }
            }
			return Ret;


		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetResourceFullName(Type t, object name)
		{
			// When several names contain the fragment, the first in GetManifestResourceNames order
			// wins; null when none matches.
			var Result = t.Assembly.GetManifestResourceNames().FirstOrDefault(n => n.ContainsCaseInvariant((string)name));

			return Result;
		}

		public static string ReleaseNotes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				string RT = "";
				try
				{
					// On any read failure the exception message is returned as the text, so
					// callers always get a string to display.
					RT = File.ReadAllText("ResourceNotes.txt", Encoding.Default);
				}
				catch (Exception ex)
				{
					RT = ex.Message;
				}
				return RT;
			}
		}

		public static string LicenseText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				string RT = "";
				try
				{
					// The file name carries the language, for example "es" gives
					// DependencyLicenseses.txt.
					RT = File.ReadAllText(string.Format("DependencyLicenses{0}.txt", AppResources.ResourceLanguage), Encoding.UTF7);
				}
				catch (Exception ex)
				{
					RT = ex.Message;
				}
				return RT;
			}
		}
		#region Env


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool TryGetQlikLauncherPath(object Folder, out string Result)
		{
			bool Ret = false;
			Result = String.Empty;
			try
			{
				// A missing ini file counts as success with an empty Result, so callers must check
				// Result as well as the return value.
				string IniFile = Path.Combine((string)Folder, "QlikLauncher.ini");
				if (!File.Exists(IniFile))
				{
					Ret = true;
				}
				else
				{
					string[] VarNames = File.ReadAllLines(IniFile);

					foreach (var ItemBusqueda in VarNames)
					{
						// Each line is a candidate folder; the first that exists wins and later
						// lines are ignored.
						if (Directory.Exists(ItemBusqueda))
						{
							Result = ItemBusqueda;
							break;
						}
					}

					if (string.IsNullOrEmpty(Result))
					{
						// The ini contents go into the message so the log shows every candidate
						// that was tried; the catch logs it and returns false.
						throw new Exception(string.Format("QlikLauncher not found: {0}\r\n{1}", IniFile, File.ReadAllText(IniFile)));
					}

					Ret = true;
				}
			}
			catch (Exception ex)
			{
				QvxApp.LogError(ex.Message);
				Ret = false;
			}
			return Ret;
		}
		#endregion;

		#region MessageBox

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool MessageBoxShowYesNo(object question, string title = null, MessageBoxDefaultButton defaultanswer = MessageBoxDefaultButton.Yes)
		{
			bool answer = false;
			// During shutdown no dialog is shown and the answer is No.
			if (QvxApp.ShutDownNoQuestions)
			{
				return answer;
			}
			// Invoke runs the dialog on the UI thread and waits, so answer is set before it is
			// returned.
			Eto.Forms.Application.Instance.Invoke(( () => {
				if (title == null)
				{
					title = QvxApp.ActualVersion.Name;
				}
				answer = MessageBox.Show((string)question, title, MessageBoxButtons.YesNo, MessageBoxType.Question, defaultanswer) == DialogResult.Yes;
				// The question is logged shortened by Ellipse with limit 40, together with 1 for
				// Yes and 0 for No.
				MasterLog.Insert(MasterLog.EntryType.QuestionYesNo, ((string)question).Ellipse(40, false, true), answer ? 1 : 0, "");
			}));

			return answer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool MessageBoxShowOkCancel(object question, string title = null, MessageBoxDefaultButton defaultanswer = MessageBoxDefaultButton.Yes)
		{
			bool answer = false;
			if (QvxApp.ShutDownNoQuestions)
			{
				return answer;
			}
			Eto.Forms.Application.Instance.Invoke(() => {
				if (title == null)
				{
					title = QvxApp.ActualVersion.Name;
				}
				// Only OK counts as true; the entry is logged under the same QuestionYesNo type.
				answer = MessageBox.Show((string)question, title, MessageBoxButtons.OKCancel, MessageBoxType.Question, defaultanswer) == DialogResult.Ok;
			MasterLog.Insert(MasterLog.EntryType.QuestionYesNo, ((string)question).Ellipse(40, false, true), answer ? 1 : 0, "");
			});
			return answer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DialogResult MessageBoxShowYesNoCancel(object question, string title = null, MessageBoxDefaultButton defaultanswer = MessageBoxDefaultButton.Cancel)
		{
			// Cancel is both the shutdown answer and the default button.
			DialogResult answer = DialogResult.Cancel;
			if (QvxApp.ShutDownNoQuestions)
			{
				return answer;
			}

			Eto.Forms.Application.Instance.Invoke(() =>
			{
				if (title == null)
				{
					title = QvxApp.ActualVersion.Name;
				}
				answer = MessageBox.Show((string)question, title, MessageBoxButtons.YesNoCancel, MessageBoxType.Question, defaultanswer);
				// The full DialogResult is logged as its integer value rather than 1 or 0.
				MasterLog.Insert(MasterLog.EntryType.QuestionYesNo, ((string)question).Ellipse(40, false, true), (int)answer, "");
			});

			return answer;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowErrorMessage(object exception, bool stacktrace = false, string title = null)
        {
                // The argument must be an Exception; this cast runs on the caller's thread before
                // anything is queued.
                var ex = (Exception)exception;
                Eto.Forms.Application.Instance.AsyncInvoke(() =>
                {
                    var message = HelperX.CreateExeptionMessage(ex, stacktrace, null);
					if (!string.IsNullOrEmpty(title))
					{
						// A title is put above the message, separated by one blank line.
						MessageBox.Show(title + System.Environment.NewLine + System.Environment.NewLine + message, MessageBoxType.Error);
					}
					else
					{
						MessageBox.Show(message, MessageBoxType.Error);
					}
				});
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void Message(object message, MessageBoxType type = MessageBoxType.Information)
		{
			// Null or empty messages show nothing; a non-string argument throws on the cast.
			if (!string.IsNullOrEmpty((string)message))
			{
				Eto.Forms.Application.Instance.AsyncInvoke(() =>
				{
					MessageBox.Show((string)message, "Message", type);
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool TraceMessage(object message)
		{
			return true;
		}
		#endregion
		#region Todo

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Todo(object message)
		{
			// Shows the text prefixed with "TO.DO: " in an information box, without waiting.
			Helper.Message(( "TO.DO: " + (string)message), MessageBoxType.Information);
		}
		#endregion

	}
}
