/*
 * Matches detected devices to GPS data providers and keeps the matches in a cache that later
 * lookups read. UpdateDeviceListAsync clears the cache and asks the device watcher to rescan.
 * Find(list) reuses cached providers by device name and probes new devices through candidate
 * providers in a fixed order. It then disposes providers that have disappeared, replaces the
 * cache, and raises OnDeviceListChanged on the UI thread. The cache, Providers and needevent are
 * shared across these steps.
 */
using Microsoft.Win32;
using LanraVia.Db;
using LanraVia.Gps;
using BelviVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Wj;

namespace ZensaLix.Usb
{
    public partial class DeviceManager
    {
        private DeviceDetecting _deviceWatcher;

        /// <summary>
        /// Indicates that an event must be sent to the client, because something has changed.
        /// But only when OnDeviceListChanged has been assigned
        /// </summary>
        private bool needevent = false;

        public event DeviceListChangedDelegate OnDeviceListChanged;

        public event DeviceListChangingDelegate OnDeviceListChanging;

        /// <summary>
        /// List of (external) device providers.
        /// Several devices from the same provider will result in a list with a single provider in it.
        /// In this way communication to several external devices can work in parallel
        /// </summary>
        private List<IGpsDataProvider> _cache;
        /// <summary>
        /// Rebuilt on every Find pass; _cache then takes a copy of it, and GetProviders and
        /// GetProvidersForUpload read that copy.
        /// </summary>
        private List<IGpsDataProvider> _providers;
        public List<IGpsDataProvider> Providers { get { return _providers; } private set { _providers = value; } }

        public void Close()
        {
            try
            {
                // Any exception from disposal is swallowed, including the one thrown when the
                // watcher is null.
                _deviceWatcher.Dispose();
            }
            catch (Exception) { }
        }

        public async Task Refresh()
        {
            // Task.Run unwraps the returned Task, so the await lasts until the rescan finishes.
            await Task.Run(UpdateDeviceListAsync);
        }

        public List<IExternalDataProvider> GetProvidersForUpload(Selection selection)
        {
            // The cast throws if a matching provider does not implement IExternalDataProvider.
            return _cache.Where((d) => DataProviderHelper.CanUpload(d, selection)).Select(d => (IExternalDataProvider)d).ToList();
        }

        public List<IGpsDataProvider> GetProviders(Capabilities capabilities)
        {
            // HasFlag needs every requested bit, so LivePosition|X matches only providers that
            // have both; Capabilities.None matches every provider.
            return _cache.Where(c => c.Capabilities.HasFlag(capabilities)).ToList();
        }

        /// <summary>
        /// Run thru the list of device and add/removes providers
        /// </summary>
        /// <param name="devices"></param>
        /// <returns></returns>
        internal async Task Find(List<IDevice> devices)
        {
            // Collects the providers dropped in this pass so listeners can be told which ones
            // closed.
            var closed = new List<IGpsDataProvider>();

            // A fresh list leaves the previous Providers instance untouched for anyone still
            // holding it.
            this.Providers = new List<IGpsDataProvider>();

            foreach (IDevice device in devices)
            {
                // Reused providers are not probed again and do not set needevent.
                IGpsDataProvider p = _cache.Find(gps => gps.Source == device.Name);
                if (p != null)
                {
                    QvxApp.Diagnose.AddEvent(Wj.SJ0.Q903(174976), LanraVia.Diagnose.EventType.SourceDetection, device.Name + Wj.SJ0.Q903(13130) + p.Name + Wj.SJ0.Q903(175016), false);
                    Providers.Add(p);
                    continue;
                }

                p = await Find(device);

                QvxApp.Diagnose.AddEvent(Wj.SJ0.Q903(174976), LanraVia.Diagnose.EventType.SourceDetection, device.Devicetype.ToString() + Wj.SJ0.Q903(902) + device.Name + Wj.SJ0.Q903(13130) + (p != null ? p.Name : Wj.SJ0.Q903(175038)), false);

                // A new provider is kept only if CheckNoDoubleCom accepts it against the providers
                // collected so far.
                if (p != null && NMEAReceiver.CheckNoDoubleCom(Providers, p))
                {
                    Providers.Add(p);
                    needevent = true;
                }
            }

            // The simulator is a single shared instance, so it stays in the cache and is never
            // disposed here.
            if (QvxApp.AccountManager.Ob8())
            {
                Providers.Add(LocationSimulator.Instance);
            }

            // A cached provider missing from the new list is disposed and reported as closed.
            foreach (var p in _cache)
            {
                if (!Providers.Contains(p))
                {
                    p.Dispose();
                    closed.Add(p);
                    needevent = true;
                }
            }

            // Copied so that later changes to Providers do not alter the cache.
            _cache = new List<IGpsDataProvider>(Providers);

            // The cache is already updated, but no event is raised during shutdown.
            if (QvxApp.ShutDownInProgress)
                return;

            if (needevent)
            {
                Eto.Forms.Application.Instance.Invoke(() =>
                {
                    if (OnDeviceListChanged != null)
                        OnDeviceListChanged.Invoke(Providers, closed);
                });
            }
        }

        /// <summary>
        /// Tries candidates in order and returns the first that reports capabilities. With both
        /// version flags set, GarminUsb is probed twice. NMEAReceiver and WindowsLocationWatcher
        /// must report exactly LivePosition, so extra flags reject them.
        /// </summary>
        private async Task<IGpsDataProvider> Find(IDevice device)
        {
            IGpsDataProvider p = null;

            bool online = QvxApp.ActualVersion.y1hd(Qjd.GpsOnline);

            if (online)
            {
                p = new GarminUsb(device);
                if ((await p.CheckCapabilities()) != Capabilities.None)
                    return p;

                p = new NMEAReceiver(device);
                if ((await p.CheckCapabilities()) == Capabilities.LivePosition)
                    return p;
            }

            if (QvxApp.ActualVersion.y1hd(Qjd.GpsSendReceive))
            {
                p = new GarminGpx(device, QvxApp.FileOperations);
                if ((await p.CheckCapabilities()) != Capabilities.None)
                    return p;

                p = new GarminUsb(device);
                if ((await p.CheckCapabilities()) != Capabilities.None)
                    return p;

                p = new GarminMtp(device, QvxApp.FileOperations);
                if ((await p.CheckCapabilities()) != Capabilities.None)
                    return p;

                p = new TomTomWpd(device, QvxApp.FileOperations);
                if ((await p.CheckCapabilities()) != Capabilities.None)
                    return p;

                p = new QvmAndroidWpd(device, QvxApp.FileOperations);
                if ((await p.CheckCapabilities()) != Capabilities.None)
                    return p;

                p = new IphonePhotosWpd(device, QvxApp.FileOperations);
                if ((await p.CheckCapabilities()) != Capabilities.None)
                    return p;
            }

            if (online && QvxApp.Settings.Gps.IgnoreWindowsLocationService == false)
            {
                p = new WindowsLocationWatcher(device);
                if ((await p.CheckCapabilities()) == Capabilities.LivePosition)
                    return p;
            }

            // Null means no candidate matched; the caller logs this and adds nothing.
            return null;
        }

        public void NotifyBusy(bool busy, string name = null)
        {
            // Raised synchronously on the caller's thread, not marshalled to the UI.
            if (OnDeviceListChanging != null)
                OnDeviceListChanging(busy, name);
        }

        private void OnPowerModeChanged(object s, PowerModeChangedEventArgs e)
        {
            // With the cache empty, the next Find pass probes every device as new.
            _cache.Clear();
        }

        private async Task UpdateDeviceListAsync()
        {
            _cache.Clear();
            // Forces an event after the rescan even if the provider set ends up unchanged.
            needevent = true;
            await _deviceWatcher.UpdateDeviceList();
        }
    }
}
