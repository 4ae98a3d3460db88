/*
 * Holds a user's licensing state (the primary and secondary authentication, the module list and a
 * few flags) and talks to a licensing web service to download, activate, refresh, update and
 * release module licenses. Each HTTP request here carries an "NvnAuth" header built from
 * p_Authentication.SessionToken and runs inside Task.Run, blocking within that task until the
 * response arrives. JSON replies are read from their "responseBody" object, and the tokens they
 * return are written back into p_Authentication, so later requests send the newer ModuleToken and
 * ActivationToken. IsUsageAllowed and AreModulesAllowed decide whether a module may be used by its
 * article number, showing a prompt when it may not and letting a subscriber confirm use, which
 * sets p_bEnteredByMe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Eto.Forms;
using LanraVia;
using LanraVia.Portal;
using LanraVia.User;
using BelviVo;
using QvxUserShared.User;

namespace Wj
{
	public partial class HFA
	{
		private bool p_bEnabled;

		private Authentification p_Authentication;

		private Authentification p_SecondaryAuthentication;

		/// <summary>
		/// May be null: DownloadLicenseAsync then names the module from its argument, while
		/// RefreshModulesAsync, ModuleCount and ModuleNames read it without a null check.
		/// </summary>
		private Jj3 p_ModuleList;

		private string p_strText;

		private bool p_bChecked;

		private object p_objSyncRoot;

		private bool p_bLoaded;

		/// <summary>
		/// Set once the user confirms use in an IsUsageAllowed or AreModulesAllowed prompt; from
		/// then on every IsUsageAllowed call with a non-empty article number returns true without
		/// checking or asking.
		/// </summary>
		private bool p_bEnteredByMe;

		private bool p_bReported;

		private bool p_bReportResult;

		private object p_objReportLock;

		internal event PbC OnVerifying;

		internal event tbd OnModuleListChanged;

		internal bool IsEnabled()
		{
			return p_bEnabled;
		}

		private void SetEnabled(bool enabled)
		{
			p_bEnabled = enabled;
		}

		internal Authentification GetAuthentication()
		{
			return p_Authentication;
		}

		private void SetAuthentication(Authentification authentication)
		{
			p_Authentication = authentication;
		}

		internal Authentification GetSecondaryAuthentication()
		{
			return p_SecondaryAuthentication;
		}

		private void SetSecondaryAuthentication(Authentification authentication)
		{
			p_SecondaryAuthentication = authentication;
		}

		internal Jj3 GetModuleList()
		{
			return p_ModuleList;
		}

		private void SetModuleList(Jj3 moduleList)
		{
			p_ModuleList = moduleList;
		}

		internal string GetText()
		{
			return p_strText;
		}

		private void SetText(string text)
		{
			p_strText = text;
		}

		internal bool IsChecked()
		{
			return p_bChecked;
		}

		internal void SetChecked(bool value)
		{
			p_bChecked = value;
		}

		/// <summary>
		/// Returns the same string as GetText.
		/// </summary>
		internal string GetDisplayText()
		{
			return (string)GetText();
		}

		internal void Load()
		{
		}

		internal void Save()
		{
			bbh();
		}

		/// <summary>
		/// Only the ALL_HARBOURS scope has a key; it is the secondary authentication converted
		/// through that type's own string conversion, and every other scope gets an empty string.
		/// </summary>
		internal string GetSearchKey(eSearchWhere searchWhere)
		{
			if (searchWhere != eSearchWhere.ALL_HARBOURS)
			{
				return string.Empty;
			}
			return (string)GetSecondaryAuthentication();
		}

		/// <summary>
		/// Returns the path of cache\License.nvn under the application directory,
		/// "InternalServerError" for a wrapped HTTP error whose message contains "500", or null for
		/// a non-OK status, an empty body, a zip without the entry, or any other failure, including
		/// an empty serialsArticles when no module list is set.
		/// </summary>
		internal Task<string> DownloadLicenseAsync(List<Tuple<string, string>> serialsArticles)
		{
			return Task.Run(delegate
			{
				try
				{
					string text = jbf(1, "api/download/license/v1");
					string text2 = "";
					string value = "";
					string text3 = jjm.kUo();
					if (text3 != null)
					{
						text2 = text3;
					}
					// Only one osid value is sent; when neither check holds, the parameter is left
					// out.
					if (jjm.uUx())
					{
						value = "1";
					}
					else if (jjm.iU5())
					{
						value = "2";
					}
					IEnumerable<string> source = from x in this.p_Authentication.LicensedArticles
						select x.QvArticleNo;
					using (StreamContent streamContent = new StreamContent(new MemoryStream(Encoding.Default.GetBytes(string.Join(";", source))), 8192))
					{
						using (new MultipartFormDataContent("boundary=" + System.DateTime.Now.ToFileTime().ToString("D")))
						{
							HttpClient httpClient = new HttpClient();
							httpClient.DefaultRequestHeaders.Add("NvnAuth", jjm.uUU(this.p_Authentication.SessionToken));
							string text4 = "nvnzip=true";
							if (this.p_ModuleList != null)
							{
								// Modules after the first get an index suffix, so modules A, B, C
								// produce
								// "nvnzip=true&modulenames=A&modulenames_1=B&modulenames_2=C".
								for (int i = 0; i < this.p_ModuleList.Modules.Count; i++)
								{
									text4 = text4 + "&modulenames" + ((i > 0) ? ("_" + i) : "") + "=" + System.Uri.EscapeDataString(this.p_ModuleList.Modules[i].Name);
								}
							}
							else
							{
								text4 = text4 + "&modulenames=" + System.Uri.EscapeDataString(serialsArticles[0].Item1);
							}
							if (!string.IsNullOrEmpty(value))
							{
								text4 = text4 + "&osid=" + value;
							}
							if (!string.IsNullOrEmpty(text2))
							{
								text4 = text4 + "&hardwareid=" + System.Uri.EscapeDataString(text2);
							}
							// The body lists each pair as "Item2|Item1", joined by ';', so
							// [("S1","A1"),("S2","A2")] is sent as "A1|S1;A2|S2".
							HttpResponseMessage httpResponseMessage = httpClient.PostAsync(jjm.uM8(text + "?" + text4), new StreamContent(new MemoryStream(Encoding.Default.GetBytes(string.Join(";", from s in serialsArticles
								select s.Item2 + "|" + s.Item1))), 8192)).GetAwaiter().GetResult();
							if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
							{
								byte[] result = httpResponseMessage.Content.ReadAsByteArrayAsync().Result;
								if (result != null && result.Length != 0)
								{
									using (MemoryStream stream = new MemoryStream(result))
									{
										using (ZipArchive zipArchive = new ZipArchive(stream, ZipArchiveMode.Read))
										{
											// The match on the entry name is exact and
											// case-sensitive.
											ZipArchiveEntry zipArchiveEntry = zipArchive.Entries.FirstOrDefault((ZipArchiveEntry e) => string.Compare(e.FullName, "License.nvn") == 0);
											if (zipArchiveEntry != null)
											{
												string text5 = AppDomain.CurrentDomain.BaseDirectory + "cache\\";
												string destinationFileName = text5 + zipArchiveEntry.FullName;
												// ExtractToFile without overwrite throws if the
												// target exists, so a license left by an earlier
												// download is deleted first.
												if (File.Exists(destinationFileName))
												{
													File.Delete(destinationFileName);
												}
												zipArchiveEntry.ExtractToFile(destinationFileName);
												if (File.Exists(destinationFileName))
												{
													string result2 = text5 + "License.nvn";
													try
													{
														// The extracted file is read through a
														// FromBase64Transform that skips whitespace and
														// copied in 6148-byte chunks to result2; decryption
														// then writes LicenseDecrypted.nvn beside it.
														CryptoStream cryptoStream = new CryptoStream(new FileStream(destinationFileName, FileMode.Open, FileAccess.Read), new FromBase64Transform(FromBase64TransformMode.IgnoreWhiteSpaces), CryptoStreamMode.Read);
														FileStream fileStream = new FileStream(result2, FileMode.Create);
														byte[] array = new byte[6148];
														int num;
														while ((num = cryptoStream.Read(array, 0, array.Length)) > 0)
														{
															fileStream.Write(array, 0, num);
														}
														fileStream.Flush();
														fileStream.Close();
														cryptoStream.Close();
														string text6 = Path.GetDirectoryName(result2) + "\\LicenseDecrypted.nvn";
														try
														{
															vb1.decryptResource(Path.GetFullPath(result2), Path.GetFullPath(text6), jjm.TdU(20));
														}
														catch (System.Exception)
														{
														}
													}
													catch (System.Exception)
													{
														System.Diagnostics.Debug.WriteLine("Secret error");
													}
													// This path is returned whether or not the decoding
													// and decryption steps threw, because both catches
													// swallow their exceptions.
													return result2;
												}
											}
										}
									}
								}
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					if (ex is AggregateException)
					{
						HttpRequestException httpRequestException = (ex as AggregateException).InnerExceptions[0] as HttpRequestException;
						if (httpRequestException != null && httpRequestException.Message.Contains("500"))
						{
							return "InternalServerError";
						}
					}
				}
				return null;
			});
		}

		/// <summary>
		/// Yields activationCode64, a backslash and the result of
		/// SaveActivationData(activationData, false) joined into one string, or null if saving
		/// throws.
		/// </summary>
		internal Task<string> ActivateAsync(string activationData, string activationCode64)
		{
			return Task.Run(delegate
			{
				try
				{
					return activationCode64 + "\\" + this.SaveActivationData(activationData, false);
				}
				catch (System.Exception)
				{
				}
				return null;
			});
		}

		/// <summary>
		/// The delegate returns a string, so the returned Task is a Task&lt;string&gt; at run time
		/// carrying the module's cache path or null; every exception is swallowed and becomes null.
		/// </summary>
		internal Task LoadModuleAsync(Uc module, bool activate)
		{
			return Task.Run(delegate
			{
				try
				{
					// Ylb is read and cleared at once, so its value goes into only one request.
					string arg = this.Ylb;
					this.Ylb = "";
					string text = jjm.nUP(module, arg);
					if (!string.IsNullOrEmpty(this.p_Authentication.ModuleToken))
					{
						text = text + "&modtoken=" + this.p_Authentication.ModuleToken;
					}
					if (!string.IsNullOrEmpty(this.p_Authentication.ActivationToken))
					{
						// The acttoken and listVersion parameters are added only when an
						// activation token exists.
						text = text + "&acttoken=" + this.p_Authentication.ActivationToken + "&listVersion=301";
					}
					// Without activation, a single GET returns new tokens plus a list of files.
					// Both tokens are stored only when an activation token comes back.
					if (!activate)
					{
						using (HttpClient httpClient = new HttpClient())
						{
							httpClient.DefaultRequestHeaders.Add("NvnAuth", jjm.uUU(this.p_Authentication.SessionToken));
							using (HttpResponseMessage httpResponseMessage = httpClient.GetAsync(text, HttpCompletionOption.ResponseContentRead).GetAwaiter().GetResult())
							{
								if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
								{
									ModuleActivationResponse moduleActivationResponse = ((Newtonsoft.Json.JsonConvert.DeserializeObject(httpResponseMessage.Content.ReadAsStringAsync().GetAwaiter().GetResult()) as Newtonsoft.Json.Linq.JObject)["responseBody"] as Newtonsoft.Json.Linq.JObject).ToObject<ModuleActivationResponse>();
									if (moduleActivationResponse.ActivationToken != null)
									{
										this.p_Authentication.ActivationToken = moduleActivationResponse.ActivationToken;
										this.p_Authentication.ModuleToken = moduleActivationResponse.ModuleToken;
										// The entry is matched on the module resource's file name
										// without extension, so a QvResource of "x\Foo.dat"
										// matches Name "Foo". A missing match throws and ends in
										// the null result.
										string arg2 = (from r in moduleActivationResponse.ResponseData
											where (r.Name ?? "") == Path.GetFileNameWithoutExtension(module.QvResource)
											select r).FirstOrDefault<ActivationInfo>().FileName;
										return (string)AppDomain.CurrentDomain.BaseDirectory + "cache" + jjm.zU8(41) + jjm.zU8(39) + arg2 + jjm.zU8(38);
									}
								}
								return null;
							}
						}
					}
					using (HttpClient httpClient2 = new HttpClient())
					{
						httpClient2.DefaultRequestHeaders.Add("NvnAuth", jjm.uUU(this.p_Authentication.SessionToken));
						using (HttpResponseMessage httpResponseMessage2 = httpClient2.GetAsync(text, HttpCompletionOption.ResponseContentRead).GetAwaiter().GetResult())
						{
							if (httpResponseMessage2.StatusCode == HttpStatusCode.OK)
							{
								string jsonData = httpResponseMessage2.Content.ReadAsStringAsync().GetAwaiter().GetResult();
								string text2 = AppDomain.CurrentDomain.BaseDirectory + "cache\\";
								// The activation reply is saved first because the lookup below
								// reads cache\License.nvn from disk.
								this.SaveActivationData(jsonData, true);
								string text3 = Path.GetFileNameWithoutExtension(module.QvResource);
								XmlDocument xmlDocument = new XmlDocument();
								xmlDocument.Load(text2 + "License.nvn");
								string text4 = null;
								XmlNodeList xmlNodeList = xmlDocument.SelectNodes("//provider");
								int i = 0;
								// Providers are scanned in document order, and the first
								// resultData whose trimmed name equals the module's base name
								// gives the file name. A resultData without a name or fileName
								// node throws, which gives null.
								while (i < xmlNodeList.Count)
								{
									XmlNodeList xmlNodeList2 = xmlNodeList[i].SelectNodes("modules/result/resultData");
									foreach (object obj in xmlNodeList2)
									{
										XmlNode xmlNode = (XmlNode)obj;
										if (!(xmlNode.SelectSingleNode("./name").InnerText.Trim() != text3))
										{
											text4 = xmlNode.SelectSingleNode("./fileName").InnerText.Trim();
											break;
										}
									}
									if (text4 != null)
									{
										return AppDomain.CurrentDomain.BaseDirectory + "cache" + jjm.zU8(41) + jjm.zU8(39) + text4 + jjm.zU8(38);
									}
									i++;
								}
							}
							return null;
						}
					}
				}
				catch (System.Exception)
				{
				}
				return null;
			});
		}

		/// <summary>
		/// Exceptions are not caught, so a failed request or parse faults the returned task. Like
		/// Ylb above, Edb is used once and cleared.
		/// </summary>
		internal Task RefreshModulesAsync()
		{
			return Task.Run(delegate
			{
				string arg = this.Edb;
				this.Edb = "";
				string text = jjm.ibB(this.p_Authentication.ActivationToken, arg);
				if (!string.IsNullOrEmpty(this.p_Authentication.ModuleToken))
				{
					text = text + "&modtoken=" + this.p_Authentication.ModuleToken;
				}
				using (HttpClient httpClient = new HttpClient())
				{
					httpClient.DefaultRequestHeaders.Add("NvnAuth", jjm.uUU(this.p_Authentication.SessionToken));
					HttpResponseMessage httpResponseMessage = httpClient.GetAsync(text, HttpCompletionOption.ResponseContentRead).GetAwaiter().GetResult();
					if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
					{
						ModuleListResponse moduleListResponse = ((Newtonsoft.Json.JsonConvert.DeserializeObject(httpResponseMessage.Content.ReadAsStringAsync().GetAwaiter().GetResult()) as Newtonsoft.Json.Linq.JObject)["responseBody"] as Newtonsoft.Json.Linq.JObject).ToObject<ModuleListResponse>();
						// With a new activation token, the module token is dropped and only the
						// modules whose ID equals the response's ModuleId are kept. One new module
						// is then appended for each returned ModuleInfo, with that same ID, an
						// empty QvResource and a default Version.
						if (moduleListResponse.ActivationToken != null)
						{
							this.p_Authentication.ModuleToken = null;
							this.p_Authentication.ActivationToken = moduleListResponse.ActivationToken;
							this.p_ModuleList.Modules = (from m in this.p_ModuleList.Modules
								where !(m.ID != moduleListResponse.ModuleId)
								select m).ToList<Uc>();
							foreach (ModuleInfo moduleInfo in moduleListResponse.Modules)
							{
								this.p_ModuleList.Modules.Add(new Uc
								{
									Name = moduleInfo.Name,
									QvArticleNo = moduleInfo.QvArticleNo,
									QvProductNo = moduleInfo.QvProductNo,
									Updateable = moduleInfo.Updateable,
									ID = moduleListResponse.ModuleId,
									QvResource = "",
									ErrorOnDownload = false,
									Version = new System.Version(),
									TaggedMapType = moduleInfo.NvyType,
									VirginIdTokenVersion = moduleInfo.VirginIdTokenVersion
								});
							}
							// The event fires only on this path; a non-OK reply or a missing
							// activation token leaves the list and tokens as they were.
							this.OnModuleListChanged?.Invoke();
							return;
						}
					}
				}
			});
		}

		/// <summary>
		/// Sends a PUT with an empty body to the URL built from the modules. The response is not
		/// inspected, and exceptions fault the returned task.
		/// </summary>
		internal Task UpdateModulesAsync(List<Uc> modules)
		{
			return Task.Run(delegate
			{
				string text = jjm.abP(modules);
				if (!string.IsNullOrEmpty(this.p_Authentication.ModuleToken))
				{
					text = text + "&modtoken=" + this.p_Authentication.ModuleToken;
				}
				using (HttpClient httpClient = new HttpClient())
				{
					httpClient.DefaultRequestHeaders.Add("NvnAuth", jjm.uUU(this.p_Authentication.SessionToken));
					HttpResponseMessage httpResponseMessage = httpClient.PutAsync(text, new StreamContent(new MemoryStream(Encoding.Default.GetBytes("")))).GetAwaiter().GetResult();
				}
			});
		}

		/// <summary>
		/// Sends a DELETE for the current activation token. The reply is not examined, and local
		/// tokens stay as they are.
		/// </summary>
		internal Task DeactivateAsync()
		{
			return Task.Run(delegate
			{
				using (HttpClient httpClient = new HttpClient())
				{
					httpClient.DefaultRequestHeaders.Add("NvnAuth", jjm.uUU(this.p_Authentication.SessionToken));
					HttpResponseMessage httpResponseMessage = httpClient.DeleteAsync(jjm.MxF(this.p_Authentication.ActivationToken)).GetAwaiter().GetResult();
				}
			});
		}

		/// <summary>
		/// Only SessionRefreshToken is replaced on an OK reply; SessionToken stays unchanged.
		/// </summary>
		internal Task RefreshSessionAsync()
		{
			return Task.Run(delegate
			{
				string text = jjm.gKZ() + jjm.Oc7(39) + this.p_Authentication.SessionRefreshToken;
				using (HttpClient httpClient = new HttpClient())
				{
					httpClient.DefaultRequestHeaders.Add("NvnAuth", jjm.uUU(this.p_Authentication.SessionToken));
					HttpResponseMessage httpResponseMessage = httpClient.GetAsync(text, HttpCompletionOption.ResponseContentRead).GetAwaiter().GetResult();
					if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
					{
						string sessionRefreshToken = ((Newtonsoft.Json.JsonConvert.DeserializeObject(httpResponseMessage.Content.ReadAsStringAsync().GetAwaiter().GetResult()) as Newtonsoft.Json.Linq.JObject)["responseBody"] as Newtonsoft.Json.Linq.JObject).ToObject<UserSessionResponse>().SessionRefreshToken;
						this.p_Authentication.SessionRefreshToken = sessionRefreshToken;
					}
				}
			});
		}

		/// <summary>
		/// Throws with the message for ERROR status and returns true for every other status.
		/// </summary>
		private bool CheckReport(string message, eReportStatus status, int code = 0)
		{
			if (status == eReportStatus.ERROR)
			{
				throw new System.Exception(message);
			}
			return true;
		}

		/// <summary>
		/// Creates the event unsignaled on first use and otherwise resets it to unsignaled, so
		/// waiters block until it is set again.
		/// </summary>
		internal Task ResetVerificationAsync()
		{
			return Task.Run(delegate
			{
				if (this.VerifyReportRunning4aGiven == null)
				{
					this.VerifyReportRunning4aGiven = new AutoResetEvent(false);
				}
				else
				{
					this.VerifyReportRunning4aGiven.Reset();
				}
			});
		}

		/// <summary>
		/// Order of checks: an empty article number or an earlier confirmation allows at once.
		/// Otherwise a missing license gives NoQvxLicense, xU6 gives Yes, and anything else uses
		/// HYe's verdict. If that is not Yes, each alternative article from i9Y is tried with HYe.
		/// Only then is the user prompted with the first verdict.
		/// </summary>
		internal bool IsUsageAllowed(string articleNo, string name)
		{
			if (string.IsNullOrEmpty(articleNo))
			{
				return true;
			}
			if (this.p_bEnteredByMe)
			{
				return true;
			}
			ModuleUsageAllowed moduleUsageAllowed;
			if (!this.HasQvxLicense())
			{
				moduleUsageAllowed = ModuleUsageAllowed.NoQvxLicense;
			}
			else if (this.xU6(articleNo))
			{
				moduleUsageAllowed = ModuleUsageAllowed.Yes;
			}
			else
			{
				moduleUsageAllowed = jjm.HYe(articleNo, this.GetModuleList(), QvxApp.ActualVersion);
			}
			if (moduleUsageAllowed == ModuleUsageAllowed.Yes)
			{
				return true;
			}
			foreach (string x in jjF.i9Y(articleNo))
			{
				if (jjm.HYe(x, this.GetModuleList(), QvxApp.ActualVersion) == ModuleUsageAllowed.Yes)
				{
					return true;
				}
			}
			YFl.AskToOpenModuleInfo(articleNo, name, moduleUsageAllowed, Qjd.Navi);
			// The yes/no question is shown only to users with a valid subscription; answering yes
			// sets p_bEnteredByMe for all later checks.
			if (this.HasValidSubscription() && Helper.MessageBoxShowYesNo(SJ0.Q903(8154), null, MessageBoxDefaultButton.Yes))
			{
				this.p_bEnteredByMe = true;
				return true;
			}
			return false;
		}

		internal bool HasValidSubscription()
		{
			return jjF.A9w(this.GetModuleList());
		}

		internal bool IsModuleAllowed(Uc module)
		{
			return module == null || this.IsUsageAllowed(module.QvArticleNo, module.Name);
		}

		/// <summary>
		/// Only modules for which HWf() is false are checked; an empty or null list, or one without
		/// such modules, is allowed. Each module goes through IsModuleAllowed, which can prompt on
		/// its own, so a failing list may show several prompts before the final one below.
		/// </summary>
		internal bool AreModulesAllowed(List<Uc> modules)
		{
			if (modules == null || modules.Count == 0 || (from m in modules
				where !m.HWf()
				select m).Count<Uc>() == 0)
			{
				return true;
			}
			IEnumerable<Uc> enumerable = from m in modules
				where !m.HWf()
				select m;
			// Stays NoLicenseFound unless the license check fails. In that case the per-module
			// checks are skipped and the prompt reports NoQvxLicense.
			ModuleUsageAllowed moduleUsageAllowed = ModuleUsageAllowed.NoLicenseFound;
			if (!this.HasQvxLicense())
			{
				moduleUsageAllowed = ModuleUsageAllowed.NoQvxLicense;
			}
			else if (enumerable.Any((Uc m) => this.IsModuleAllowed(m)))
			{
				return true;
			}
			// The prompt names the first checked module, even when several failed.
			string qvArticleNo = enumerable.First<Uc>().QvArticleNo;
			string name = enumerable.First<Uc>().Name;
			YFl.AskToOpenModuleInfo(qvArticleNo, name, moduleUsageAllowed, Qjd.Navi);
			if (this.HasValidSubscription() && Helper.MessageBoxShowYesNo(SJ0.Q903(8154), null, MessageBoxDefaultButton.Yes))
			{
				this.p_bEnteredByMe = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// When the current version lacks the feature, the last subscription entry whose type
		/// matches the user's subscription supplies the details passed to the info prompt, or nulls
		/// if none matches. The result is always false.
		/// </summary>
		internal bool IsFeatureAllowed(Qjd feature)
		{
			if (QvxApp.ActualVersion.y1hd(feature))
			{
				return true;
			}
			SjY sjY = jjm.DQF().LastOrDefault((SjY r) => r.qyf == this.p_Authentication.SubscriptionType);
			YFl.AskToOpenInfo((sjY != null) ? sjY.pyN : null, (sjY != null) ? sjY.pyi : null, feature);
			return false;
		}

		/// <summary>
		/// A DjL version always counts as licensed. A null version or one without a reference
		/// module counts as unlicensed before YK9 is reached.
		/// </summary>
		internal bool HasQvxLicense()
		{
			if (QvxApp.ActualVersion is DjL)
			{
				return true;
			}
			SjY actualVersion = QvxApp.ActualVersion;
			Uc referenceModule = (actualVersion != null) ? actualVersion.a1hc() : null;
			if (referenceModule == null)
			{
				return false;
			}
			return YK9(eK8(QvxApp.ActualVersion));
		}

		/// <summary>
		/// Modules for which FoT() is true are not counted; a null Modules collection counts as
		/// zero.
		/// </summary>
		internal int ModuleCount
		{
			get
			{
				if (this.GetModuleList().Modules == null)
				{
					return 0;
				}
				return this.GetModuleList().Modules.Count((Uc m) => !m.FoT());
			}
		}

		/// <summary>
		/// Uses the same FoT() filter as ModuleCount, so the names listed match the count, joined
		/// by the separator from Wcu(45).
		/// </summary>
		internal string ModuleNames
		{
			get
			{
				return string.Join(jjm.Wcu(45), from m in this.GetModuleList().Modules
					where !m.FoT()
					select m.Name);
			}
		}

		internal void Close()
		{
			this.rbT();
		}
	}
}
