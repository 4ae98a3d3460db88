using SylaNor.Maps.Source;
using Wj;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;
using static LanraVia.Db.EnumsConsts;

namespace SylaNor.Maps.World
{
	public partial class Layers : ConcurrentList<FbB>
	{
		FbB _basemap;
		Dictionary<string, FbB> _layerCache;       // required to get the containing layer of a vectorLayer marker quickly
		List<FbB> _wpLayerCache;       // required to get the containing layer of a waypoint quickly

		/// <summary>
		/// Thread safe 
		/// </summary>
		public FbB Basemap
		{
			get { return _basemap; }
			private set
			{
				_basemap = value;
			}
		}

		// Synchronized with DeInitVisibilityLookupCache, so a layer change on another thread can't
		// reset a cache while it is built or read.
		[MethodImpl(MethodImplOptions.Synchronized)]
		public FbB GetContainingMapLayerVLref(IMarkEx markex)
		{
			if (markex is WaypointEx)
			{
				// Waypoint lookups skip track layers and scan the remaining layers with Contains,
				// in list order; the first match wins.
				if (_wpLayerCache == null)
					_wpLayerCache = this.Where((l) => !(l.MarkEx is TrackEx)).ToList();
				return _wpLayerCache.FirstOrDefault((l) => l.Contains(markex));
			}

			// set up cache for (potentially) many subsequent lookups
			if (_layerCache == null)
			{
				// Built lazily on the first non-waypoint lookup and reused until a layer change
				// resets it. Dictionary.Add throws if two layers share the same UID string.
				_layerCache = new Dictionary<string, FbB>();
				foreach (var layer in this)
				{
					string layerKey = UID.Create(layer.MarkEx).ToString();
					_layerCache.Add(layerKey, layer);
				}
			}

			string key = UID.Create(markex).ToString();
			FbB mapLayer;
			// A marker is found only when its own UID equals a layer's UID. Otherwise the result
			// is null; Contains is not consulted on this path.
			if (_layerCache.TryGetValue(key, out mapLayer))
				return mapLayer;
			return null;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void DeInitVisibilityLookupCache()
		{
			_layerCache = null;
			_wpLayerCache = null;
		}

		public FbB GetContainingMapLayer(IMarkEx markex)
		{
			foreach (var v in this)
				if (v.Contains(markex))
					return v;
			return null;
		}

		/// <summary>
		/// Add at bottom. Thread safe.
		/// </summary>
		/// <param name="layer"></param>
		public void AddLayer(FbB layer)
		{
			Add(layer);     // thread safe
			// Every change to the list must reset both caches, or lookups would return layers that
			// were removed or miss new ones.
			DeInitVisibilityLookupCache();
			if (layer.MarkEx.Datatype == eDatatypes.Tile)  // !!!!!!!!!! Big Hack !!!!!!!
				InternalQuickRefresh();
		}

		/// <summary>
		/// Add at top. Thread safe.
		/// </summary>
		/// <param name="layer"></param>
		public void InsertLayerTop(FbB layer)
		{
			Remove(layer);
			DeInitVisibilityLookupCache();
			// Removing first keeps a layer from appearing twice when it is already in the list.
			Insert(layer, 0);
			if (layer.MarkEx.Datatype == eDatatypes.Tile)  // !!!!!!!!!! Big Hack !!!!!!!
				InternalQuickRefresh();
		}

		/// <summary>
		/// Remove all layers and the basemap
		/// </summary>
		public void ClearLayers()
		{
			Clear();
			DeInitVisibilityLookupCache();
			Basemap = null;
			Dems = null;
		}

		/// <summary>
		/// Thread safe
		/// </summary>
		/// <param name="layer"></param>
		/// <returns></returns>
		public bool RemoveLayer(FbB layer)
		{
			bool removed = Remove(layer);
			DeInitVisibilityLookupCache();

			// The basemap and DEM list are recomputed only when the removed layer was the basemap
			// or a shading layer.
			if (removed && (layer == Basemap || MapSourceExtensions.IsShadingLayer(layer)))
				InternalQuickRefresh();
			return removed;
		}

		/// <summary>
		/// Sort layers by descending draw order
		/// </summary>
		public void SortByDrawOrder()
		{
			// b compared to a gives descending order, so the highest DrawOrder comes first.
			Sort((a, b) => b.DrawOrder.CompareTo(a.DrawOrder));
		}

		/// <summary>
		/// Set basemap and demReaders.
		/// </summary>
		private void InternalQuickRefresh()
		{
			FbB basemap = null;
			foreach (var c in this)
				if (MapSourceExtensions.IsBasemap(c))
				{
					basemap = c;
					break;
				}
			Basemap = basemap;
			// Dems stays null until the first refresh.
			Dems = this.Where((l) => MapSourceExtensions.IsShadingLayer(l)).Select((l) => (l as DemShadingLayer).DemReader).ToList();
		}

		public List<IDemReader> Dems { get; private set; }

		public FbB FirstVisibeMap
		{
			get
			{
				return this.FirstOrDefault((l) => (l.Visible && l.MarkEx is MapEx));
			}
		}
	}
}
