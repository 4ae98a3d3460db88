using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using LanraVia.Db;
using LanraVia.Maps;
using OpenTK;

namespace SylaNor.Maps.World
{
    public partial class WorldGlobeOGL
    {
        /// <summary>
        /// Delayed requests are collected this long and then handed to the loop together.
        /// </summary>
        const int DelayedRenderMs = 100;

        public int Level => _level;

        public Vector2 ViewportSize => new Vector2(_vpRect.Width, _vpRect.GetHeight());

        public void RequestRenderLoop(eRenderLoopFlags flags, CurrentMouseKeysStatus mouseKeysStatus = null)
        {
            if (_ignoreRenderEvents)
                return;

            if (mouseKeysStatus != null)
            {
                if (flags.HasFlag(eRenderLoopFlags.MouseEvent))
                    _mouse = mouseKeysStatus;
                if (flags.HasFlag(eRenderLoopFlags.KeyEvent))
                    _keys = mouseKeysStatus;
            }

            if (flags.HasFlag(eRenderLoopFlags.Delayed))
            {
                lock (_m1lock)
                {
                    bool waiting = _loopeventTimerFlags != eRenderLoopFlags.None;
                    _loopeventTimerFlags |= flags & ~eRenderLoopFlags.Delayed;
                    if (waiting)
                        return;
                    if (_loopeventTimer == null)
                        _loopeventTimer = new Timer(OnLoopeventTimer, null, Timeout.Infinite, Timeout.Infinite);
                    _loopeventTimer.Change(DelayedRenderMs, Timeout.Infinite);
                }
                return;
            }

            SetRenderLoopFlag(flags);
        }

        void OnLoopeventTimer(object state)
        {
            eRenderLoopFlags flags;
            lock (_m1lock)
            {
                flags = _loopeventTimerFlags;
                _loopeventTimerFlags = eRenderLoopFlags.None;
            }
            SetRenderLoopFlag(flags);
        }

        /// <summary>
        /// Adds flags for the loop and wakes it up.
        /// </summary>
        void SetRenderLoopFlag(eRenderLoopFlags flags)
        {
            lock (_m1lock)
                _renderLoopFlag |= flags;
            _signalLoop?.Set();
        }

        /// <summary>
        /// True if the flag was set; it is cleared.
        /// </summary>
        bool ConsumeRenderLoopFlag(eRenderLoopFlags flag)
        {
            lock (_m1lock)
            {
                if ((_renderLoopFlag & flag) == 0)
                    return false;
                _renderLoopFlag &= ~flag;
                return true;
            }
        }

        public void ReleaseGlResource(IDisposable glResource)
        {
            if (glResource == null)
                return;
            LazyInitializer.EnsureInitialized(ref _oglTrash, () => new ConcurrentBag<IDisposable>()).Add(glResource);
            SetRenderLoopFlag(eRenderLoopFlags.Render);
        }

        /// <summary>
        /// Disposes the GL resources given back since the last pass; runs on the render thread.
        /// </summary>
        void EmptyOglTrash()
        {
            var trash = _oglTrash;
            if (trash == null)
                return;
            while (trash.TryTake(out var item))
                item.Dispose();
        }

        public void m1Pt(params IMarkEx[] maps)
        {
            var layers = Layer.Where(l => maps.Any(m => l.Contains(m))).ToArray();
            if (layers.Length > 0)
                RemoveLayersFromView(layers);
        }
    }
}
