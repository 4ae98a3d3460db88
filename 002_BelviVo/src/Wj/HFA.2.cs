/*
 * Manages license state: it loads a license record from the file whose path is held in tbE, checks
 * it, builds a readable account summary, and schedules repeated checks on a timer. LoadLicense
 * stores the record through Dbt and hands its two encoded authentication values to Mb3 and Jb1.
 * RefreshLicenseInfo then reads the record back through jbM to write the summary, pick the actual
 * version and log a diagnostic event. LoadLicenseAndRefresh runs the two steps in that order. The
 * nested ModuleLambdas provides one shared instance whose methods are stored in static delegate
 * fields the first time they are used.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Wj
{
    public partial class HFA
    {
        /// <summary>
        /// Replaces any running timer with one that first fires after 10000 ms and then repeats at
        /// a random period of 2 to 12 minutes. For example, NextDouble of 0.5 gives (2 + 5) * 60 *
        /// 1000 = 420000 ms, which is 7 minutes.
        /// </summary>
        private void StartCheckTimer()
        {
            // The previous timer is disposed first, so only one timer keeps invoking AbA.
            StopCheckTimer();
            Int32 period = (Int32)((2.0 + new Random().NextDouble() * 10.0) * 60.0 * 1000.0);
            Int32 dueTime = 10000;
            // Both flags are cleared before the timer is created, so the first callback cannot see
            // the previous values.
            this.HbW = false;
            this.Abe = false;
            this.tbz = new System.Threading.Timer(this.AbA, null, dueTime, period);
        }

        internal void StopCheckTimer()
        {
            // Copying the field into a local means the null check and Dispose act on the same
            // reference.
            var timer = this.tbz;
            if (timer != null)
            {
                ((System.Threading.Timer)timer).Dispose();
            }
        }

        internal void RefreshLicenseInfo()
        {
            StringBuilder info = new StringBuilder();
            // The flag is cleared at the start, and only the failed-fingerprint branch sets it
            // back to true.
            this.mbB(false);
            try
            {
                // If the fingerprint check fails, the summary gets the invalid-license text. The
                // record is then replaced by a new one from Jj3.createNew, both authentication
                // values are reloaded from it, and the actual version becomes a new sjG.
                if (!kFH.L50(this.jbM().Fingerprint))
                {
                    info.Append(string.Concat(new string[] { LanraVia.Localization.AppResources.AccountInvalidLic, SJ0.Q903(1692), this.jbM().ElA(), SJ0.Q903(1692), this.jbM().Fingerprint }));
                    this.mbB(true);
                    this.Dbt(Jj3.createNew(kFH.X5P().Xv()));
                    this.Mb3(new LanraVia.User.Authentification() { UserPassword64 = this.jbM().Auth64 });
                    this.Jb1(new LanraVia.User.Authentification() { UserPassword64 = this.jbM().AuthEr64 });
                    BelviVo.QvxApp.ActualVersion = new sjG();
                }
                else
                {
                    if (this.jbM().Verified)
                    {
                        info.AppendLine(string.Format(LanraVia.Localization.AppResources.AccountVerifiedOk, this.jbM().Clientname, this.jbM().DateLastVerified.ToString()));
                        if (this.jbM().Modules != null)
                        {
                            // Each count uses a filter delegate that is cached in a static field
                            // on first use, so later refreshes reuse the same delegate.
                            Int32 purchased = this.jbM().Modules.Count(ModuleLambdas.PurchasedFilter ?? (ModuleLambdas.PurchasedFilter = ModuleLambdas.Instance.bsk));
                            if (purchased != 0)
                            {
                                info.AppendLine(string.Format(LanraVia.Localization.AppResources.AccountPurchasedItems, purchased));
                            }
                            Int32 ordered = this.jbM().Modules.Count(ModuleLambdas.OrderedFilter ?? (ModuleLambdas.OrderedFilter = ModuleLambdas.Instance.bsl));
                            if (ordered != 0)
                            {
                                info.AppendLine(string.Format(LanraVia.Localization.AppResources.AccountOrderedItems, ordered));
                            }
                            Int32 additional = this.jbM().Modules.Count(ModuleLambdas.AdditionalFilter ?? (ModuleLambdas.AdditionalFilter = ModuleLambdas.Instance.bsm));
                            if (additional != 0)
                            {
                                info.AppendLine(string.Format(SJ0.Q903(8208), additional));
                            }
                        }
                        else
                        {
                            // A null module list counts as nothing purchased, which is different
                            // from a non-null list where all three counts are zero.
                            info.AppendLine(LanraVia.Localization.AppResources.AccountNothingPurchasedYet);
                        }
                        if (HjB.Dl7())
                        {
                            info.AppendLine(SJ0.Q903(8238));
                        }
                    }
                    else
                    {
                        // An unverified record adds only an empty line.
                        info.AppendLine("");
                    }
                    // The version is derived from the record. A result that is not sjG is shown by
                    // its ToString. An sjG result adds the no-license line only when lbX returns
                    // 0.
                    BelviVo.QvxApp.ActualVersion = jjm.kQl(jjF.X9R(this.jbM()));
                    if (!(BelviVo.QvxApp.ActualVersion is sjG))
                    {
                        info.AppendLine(string.Format(LanraVia.Localization.AppResources.AccountQvxLicense, BelviVo.QvxApp.ActualVersion.ToString()));
                    }
                    else if (BelviVo.QvxApp.AccountManager.lbX() == 0)
                    {
                        info.AppendLine(LanraVia.Localization.AppResources.AccountNoQvxLicense);
                    }
                }
                // This line sits inside the try, so IsAdminTesting is left unchanged when an
                // earlier step throws.
                LanraVia.PlatformDependant.IsAdminTesting = this.Ob8();
            }
            catch (Exception ex)
            {
                // An exception adds its message to the summary and logs an error event. Execution
                // then falls through, so a summary is still published.
                info.AppendLine(ex.Message);
                string message = LanraVia.HelperX.CreateExeptionMessage(ex, true, null);
                BelviVo.QvxApp.Diagnose.AddEvent(SJ0.Q903(8278), LanraVia.Diagnose.EventType.Error, message, false);
            }
            // This runs outside the try, so jbM must return a record here even after a failure.
            info.AppendLine(this.jbM().ElA());
            this.jbn(info.ToString());
            BelviVo.QvxApp.Diagnose.AddEvent(SJ0.Q903(8278), LanraVia.Diagnose.EventType.Info, this.ibH(), false);
            // CbC is set whether or not the refresh threw.
            this.CbC = true;
        }

        private void LoadLicense()
        {
            try
            {
                // The file object is built from the path in tbE, and KFY returns the stored
                // record.
                r7F licenseFile = new r7F((string)this.tbE);
                this.Dbt(licenseFile.KFY());
                // When no record is read, a new one is created so that the Auth64 and AuthEr64
                // reads below have something to work on.
                if (this.jbM() == null)
                {
                    this.Dbt(Jj3.createNew(kFH.X5P().Xv()));
                }
                LanraVia.User.Authentification auth = new LanraVia.User.Authentification();
                auth.UserPassword64 = this.jbM().Auth64;
                this.Mb3(auth);
                LanraVia.User.Authentification authEr = new LanraVia.User.Authentification();
                authEr.UserPassword64 = this.jbM().AuthEr64;
                this.Jb1(authEr);
            }
            catch (CryptographicException)
            {
                // A CryptographicException resets the license file at the same path and quits with
                // an error. Any other exception only shows a message and leaves the state as it
                // was.
                new r7F((string)this.tbE).Reset();
                BelviVo.QvxApp.QuitWithError(LanraVia.Localization.AppResources.AccountErrorReadingLic);
            }
            catch (Exception ex)
            {
                BelviVo.Helper.Message(LanraVia.HelperX.CreateExeptionMessage(ex, false, null), Eto.Forms.MessageBoxType.Information);
            }
        }

        private void LoadLicenseAndRefresh()
        {
            // The order matters, because RefreshLicenseInfo reads the record that LoadLicense
            // stores.
            this.LoadLicense();
            this.RefreshLicenseInfo();
        }

        private bool IsModuleUsageAllowed(Uc m)
        {
            // A null module is never allowed. Otherwise the answer comes from jjF.L9S using the
            // article number, the record and the actual version, and only Yes counts as allowed.
            if (m == null)
            {
                return false;
            }
            return jjF.L9S(m.QvArticleNo, this.jbM(), BelviVo.QvxApp.ActualVersion) == QvxUserShared.User.ModuleUsageAllowed.Yes;
        }

        [Serializable]
        private sealed partial class ModuleLambdas
        {
            /// <summary>
            /// The single instance is created in the static constructor after RJo.KP9YRz runs. Its
            /// methods are what the delegate fields below get bound to.
            /// </summary>
            public static readonly ModuleLambdas Instance;
            public static Func<Uc, bool> IsActivatedFilter;
            public static Action ShortWaitAction;
            public static Func<LanraVia.Packages.QvFiles.File, bool> FileStatusFilter;
            public static Func<LanraVia.Packages.QvFiles.File, Uc> FileToModule;
            public static Func<Uc, bool> MatchesModuleFilter;
            public static Action LongWaitAction;
            public static Func<Uc, bool> NotNullFilter;
            public static Func<Uc, bool> NotNullFilterAlso;
            public static Func<Uc, bool> CheckFilter;
            public static Func<Uc, bool> CheckFilterAlso;
            public static Func<Uc, string> ModuleTextSelector;
            public static Func<Uc, bool> PurchasedFilter;
            public static Func<Uc, bool> OrderedFilter;
            public static Func<Uc, bool> AdditionalFilter;

            static ModuleLambdas()
            {
                RJo.KP9YRz();
                Instance = new ModuleLambdas();
            }

            public ModuleLambdas()
            {
                ckzW();
            }

            internal bool IsActivated(Uc m)
            {
                return Xkzg(m) == QvxUserShared.User.ModuleActivationStatus.Activated;
            }

            internal void WaitShort()
            {
                // Passes 500 to ukzC, while WaitLong passes 1000.
                ukzC(500);
            }

            internal bool HasStatus(LanraVia.Packages.QvFiles.File f)
            {
                return EkzN(f.Status, skzG(5718));
            }

            internal Uc CreateModule(LanraVia.Packages.QvFiles.File f)
            {
                // The article number taken from the file becomes the key that IsModuleUsageAllowed
                // later passes to jjF.L9S.
                Uc module = new Uc() { QvArticleNo = (string)ykzl(f) };
                Okzv(module, jkzP(f));
                module.Created = f.Date;
                Ikzf(module, ykzn(f));
                // The float is doubled and then truncated toward zero, so 1.7f becomes 3.
                Fkz4(module, (int)(ykzx(f) * 2f));
                lkz3(module, BkzM(f));
                module.DownloadInfo = f.DownloadInfo;
                // The text stored on the module is the value from jkzj, then a separator, then the
                // article number.
                vkzY(module, string.Concat((string)jkzj(f), (string)skzG(472), (string)ykzl(f)));
                return module;
            }

            internal bool MatchesModule(Uc m)
            {
                return Lkzy(m);
            }

            internal void WaitLong()
            {
                ukzC(1000);
            }

            internal bool IsNotNull(Uc m)
            {
                // This and IsNotNullAlso run the same test but back two separate cached delegates.
                return m != null;
            }

            internal bool IsNotNullAlso(Uc m)
            {
                return m != null;
            }

            internal bool Check(Uc m)
            {
                // This and CheckAlso both delegate to Dkzc, each backing its own cached filter.
                return Dkzc(m);
            }

            internal bool CheckAlso(Uc m)
            {
                return Dkzc(m);
            }

            internal string GetModuleText(Uc m)
            {
                return (string)lkzH(m);
            }
        }
    }
}
