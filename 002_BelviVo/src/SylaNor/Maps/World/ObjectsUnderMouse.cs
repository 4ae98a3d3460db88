/*
 * Finds the map objects under the mouse and reports them through OnFoundObjects. DelayedCheckMouse
 * stores a position and pixel radius and rearms a one-shot timer, so a layer hit test runs only
 * after the mouse rests for 100 ms. Check instead starts a cancellable background search that
 * tries on-screen render objects first and falls back to the visible layers, and it cancels any
 * earlier search. Both paths replace _found, which IsPanel reads.
 */
using OpenTK;
using QvWpd;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using SylaNor.Maps.Source;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Wj;

namespace SylaNor.Maps.World
{
    public partial class ObjectsUnderMouse
    {
        public delegate void FoundObjectsDelegate(List<IMarkEx> found);

        public event FoundObjectsDelegate OnFoundObjects;

        Timer _timer;
        int _delay;
        IMapControlQvx1 _mapControlQvx1;
        Coordinate _coo;
        int _radiusPixel;
        CancellationTokenSource _checkCancelTokenSource;
        /// <summary>
        /// Each search swaps in a new list rather than clearing this one, so IsPanel copies the
        /// reference before testing it.
        /// </summary>
        internal List<IMarkEx> _found;

        public ObjectsUnderMouse(IMapControlQvx1 mapControlQvx1)
        {
            _mapControlQvx1 = mapControlQvx1;
            // The timer starts disarmed and fires only after DelayedCheckMouse sets a due time.
            _timer = new Timer(DoPermanentUpdate, null, Timeout.Infinite, Timeout.Infinite);
            _delay = 100;
            _found = new List<IMarkEx>();
        }

        public bool IsPanel
        {
            get
            {
                var found = _found;
                if (found == null)
                    return false;
                return found.Find(f => f is DashTextPanel) != null;
            }
        }

        public void DelayedCheckMouse(Coordinate coo, int radius_pixel)
        {
            _coo = coo;
            _radiusPixel = radius_pixel;

            // Each call restarts the countdown with no period, so rapid mouse moves keep
            // postponing the search until the mouse pauses.
            _timer.Change(_delay, Timeout.Infinite);
        }

        /// <summary>
        /// Reads _coo and _radiusPixel when the timer fires, so it uses the values from the latest
        /// DelayedCheckMouse call.
        /// </summary>
        async void DoPermanentUpdate(object obj)
        {
            // Disarms the timer so one arming gives one search.
            _timer.Change(-1, -1);

            // The pixel radius becomes meters; for example, 5 px at 2 m per pixel gives a 10 m
            // area.
            LocationArea locationArea = new LocationArea(_coo, _mapControlQvx1.ResolutionMeterPerPixel * _radiusPixel);
            // The new list is published before the layers fill it, so IsPanel can see partial
            // results.
            _found = new List<IMarkEx>();
            foreach (Wj.FbB map in _mapControlQvx1.Layer)
            {
                if (map.Visible)
                    await map.HitTest(locationArea, _found);
            }

            OnFoundObjects?.Invoke(_found);
        }

        public void CheckMapObjects(Coordinate coo, List<IMarkEx> found)
        {
            // Only layers whose MarkEx is a MapEx are tested, and their HitTest results are not
            // awaited here.
            foreach (Wj.FbB map in _mapControlQvx1.Layer.Where(m => m.MarkEx is MapEx).ToList())
                map.HitTest(coo, found);

            //add basemap
            if (!found.Contains(_mapControlQvx1.Layer.Basemap.MarkEx) && !(_mapControlQvx1.Layer.Basemap is QmvReaderMultiSkia))
                found.Add(_mapControlQvx1.Layer.Basemap.MarkEx);
        }

        public void Check(Coordinate coo, int radius_pixel, List<IRenderObject> renderobjectsscreen, int mx, int my)
        {
            //start a background task
            if (_checkCancelTokenSource != null)
                _checkCancelTokenSource.Cancel();//cancel existing

            _checkCancelTokenSource = new CancellationTokenSource();
            var canceltoken = _checkCancelTokenSource.Token;

            // Pass the cancellation token as the parameter.
            Task.Run(async () =>
                {
                    //objects rendered on screen are checked first
                    List<object> all = new List<object>();
                    foreach (var m in renderobjectsscreen)
                        m.HitTest(new Vector3(mx, my, 0), null, ref all);

                    // Screen hits win, so the layers are not searched and their highlights stay
                    // unchanged; a hit that is not an IMarkEx becomes null.
                    if (all.Count > 0) //all not empty
                    {
                        var found2 = all.Select(h => h as IMarkEx).ToList();
                        return found2;
                    }

                    LocationArea locationArea = new LocationArea(coo, _mapControlQvx1.ResolutionMeterPerPixel * radius_pixel);
                    locationArea.Mx = mx;
                    locationArea.My = my;
                    List<IMarkEx> found = new List<IMarkEx>();
                    try
                    {
                        foreach (var map in _mapControlQvx1.Layer)
                        {
                            // Cancellation is checked between layers, and whatever was found so
                            // far is returned.
                            if (canceltoken.IsCancellationRequested)
                                break;

                            int countBefore = found.Count;
                            if (map.Visible)
                                await map.HitTest(locationArea, found);
                            // A layer is highlighted only if it added at least one hit; a hidden
                            // layer is unhighlighted.
                            MapSourceExtensions.SetHighlighted(map, found.Count > countBefore);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    return found;
                }, canceltoken).ContinueWith(task =>
                           {
                               // A superseded search neither replaces _found nor raises the event.
                               if (canceltoken.IsCancellationRequested)
                                   return;

                               if (task.Status == TaskStatus.RanToCompletion && task.Result != null)
                               {
                                   _found = task.Result;
                                   OnFoundObjects?.Invoke(_found);
                               }

                           } );
        }
    }
}
