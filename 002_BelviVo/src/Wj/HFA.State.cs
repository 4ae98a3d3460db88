using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.User;

namespace Wj
{
    public partial class HFA
    {
        /// <summary>
        /// Set once the first background check of this process has passed.
        /// </summary>
        private static bool w57;

        /// <summary>
        /// The path of the local licence file.
        /// </summary>
        private readonly string tbE;

        private Timer tbz;

        /// <summary>
        /// HbW: the background check has run; Abe: it is running; CbC: the licence info is published.
        /// </summary>
        private bool HbW;

        private bool Abe;

        private bool CbC;

        /// <summary>
        /// Set when the licence record was replaced because it belonged to another computer.
        /// </summary>
        private bool _recordReplaced;

        /// <summary>
        /// Values handed once to the next module load (Ylb) and module list refresh (Edb).
        /// </summary>
        private string Ylb = "";

        private string Edb = "";

        /// <summary>
        /// Told true when a server job starts and false when it ends.
        /// </summary>
        internal PbC ubD;

        /// <summary>
        /// Told when the licence record has changed.
        /// </summary>
        internal tbd vbj;

        private AutoResetEvent VerifyReportRunning4aGiven;

        /// <summary>
        /// The account manager of the data folder homeDir: reads the licence file kept there and
        /// chooses the edition from it. Without a valid licence the edition stays the OEM's None.
        /// </summary>
        public HFA(string homeDir)
        {
            p_objSyncRoot = new object();
            p_objReportLock = new object();
            tbE = Path.Combine(homeDir, "Licence.dat");
            LoadLicense();
            // A file that could not be read leaves no record: this computer starts a fresh one,
            // which holds no licence.
            if (jbM() == null)
            {
                Dbt(Jj3.createNew(kFH.X5P().Xv()));
            }
            if (Ybv() == null)
            {
                Mb3(new Authentification { UserPassword64 = jbM().Auth64 });
                Jb1(new Authentification { UserPassword64 = jbM().AuthEr64 });
            }
            RefreshLicenseInfo();
        }

        /// <summary>
        /// The licence record.
        /// </summary>
        internal Jj3 jbM()
        {
            return GetModuleList();
        }

        private void Dbt(Jj3 record)
        {
            SetModuleList(record);
        }

        internal Authentification Ybv()
        {
            return GetAuthentication();
        }

        private void Mb3(Authentification authentication)
        {
            SetAuthentication(authentication);
        }

        private void Jb1(Authentification authentication)
        {
            SetSecondaryAuthentication(authentication);
        }

        private void mbB(bool replaced)
        {
            _recordReplaced = replaced;
        }

        internal bool mbZ()
        {
            return _recordReplaced;
        }

        private void jbn(string text)
        {
            SetText(text);
        }

        private string ibH()
        {
            return GetText();
        }

        /// <summary>
        /// Tells the listeners that a licence check starts (true) or ends (false).
        /// </summary>
        private void wby(bool verifying)
        {
            OnVerifying?.Invoke(verifying);
        }

        /// <summary>
        /// Chooses the edition anew from the licence record and saves the record.
        /// </summary>
        internal void wbr()
        {
            RefreshLicenseInfo();
            bbh();
        }

        /// <summary>
        /// Saves the licence record to the licence file.
        /// </summary>
        private void bbh()
        {
            SaveLicense(jbM());
        }

        internal void SaveLicense(Jj3 record)
        {
            if (record == null)
            {
                return;
            }
            lock (p_objSyncRoot)
            {
                new r7F(tbE).Save(record);
            }
        }

        private void rbT()
        {
            StopCheckTimer();
        }

        /// <summary>
        /// The tick of the check timer: the background licence check.
        /// </summary>
        private void AbA(object state)
        {
            sbr();
        }

        /// <summary>
        /// Whether the licence record is verified and belongs to this computer.
        /// </summary>
        private bool sbR()
        {
            Jj3 record = jbM();
            return record != null && record.Verified && kFH.L50(record.Fingerprint);
        }

        /// <summary>
        /// Reloads the account's licence data from the licence server.
        /// </summary>
        internal Task sb5()
        {
            return RefreshAccountAsync();
        }

        /// <summary>
        /// Articles that need no licence module.
        /// </summary>
        private bool xU6(string articleNo)
        {
            return ModuleLicensing.IsFreeArticle(articleNo);
        }

        /// <summary>
        /// The licence module of an edition.
        /// </summary>
        private Uc eK8(SjY edition)
        {
            return edition?.a1hc();
        }

        /// <summary>
        /// Whether an edition module is usable: ordered, unlocked, activated here, not expired.
        /// </summary>
        private bool YK9(Uc module)
        {
            return module != null && module.d9K();
        }

        /// <summary>
        /// The path of a request on the licence server; jjm.uM8 makes it absolute.
        /// </summary>
        private string jbf(int version, string path)
        {
            return path;
        }

        /// <summary>
        /// Writes the activation data of the licence server to the cache folder, where the module
        /// files are looked up; returns the file's path.
        /// </summary>
        private string SaveActivationData(string data, bool module)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cache");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "License.nvn");
            File.WriteAllText(file, data);
            return file;
        }

        /// <summary>
        /// Switches one module on or off on the licence server (state machine eg).
        /// </summary>
        private Task SetModuleActivation(Uc module, bool activate)
        {
            eg stateMachine = new eg { bsq = this, module = module, activate = activate, bso = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create(), bsn = -1 };
            stateMachine.bso.Start(ref stateMachine);
            return stateMachine.bso.Task;
        }

        /// <summary>
        /// Registers this computer on the licence server and adds its module (state machine eh).
        /// </summary>
        private Task RegisterDevice()
        {
            eh stateMachine = new eh { bsv = this, bsu = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create(), bst = -1 };
            stateMachine.bsu.Start(ref stateMachine);
            return stateMachine.bsu.Task;
        }
    }
}
