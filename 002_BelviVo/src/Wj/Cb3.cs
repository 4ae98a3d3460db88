/*
 * Acts as a navigation engine on top of the platform MapRouteFinder. CalcRoute reduces the
 * waypoints to stations and, for two up to 250 of them, starts an asynchronous route request whose
 * result is kept as a MapRoute. ResultTrack and ResultDirectons build the track and the turn list
 * from that route when first read, and cache them in fields until a new calculation clears them.
 * Location updates go to an on-road directions handler that is created on first use from those two
 * results. A single status object is shared by all members; each CalcRoute replaces it, and DoCalc
 * compares references so that it can drop results from older requests.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;
using Windows.Services.Maps;
using LanraVia.Geo;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia;
namespace Wj {
	/// <summary>
	/// The status field is typed object and is cast to NaviStatus on every use.
	/// </summary>
	public class Cb3:INavi,IDisposable{
		/// <summary>
		/// Holds the MapRoute from the last successful request, or null when there is none; the
		/// lazy result properties read it.
		/// </summary>
		object mapRoute;
		/// <summary>
		/// Filled by CalcRoute; ResultDirectons indexes into it by position, so its order must
		/// match the points sent to the service.
		/// </summary>
		List<RouteWaypoint> stations;
		List<RouteWaypoint> LSaved;
		/// <summary>
		/// Cache for ResultDirectons; null means the list is rebuilt on the next read.
		/// </summary>
		List<RouteWaypoint> directionList;
		object track;
		/// <summary>
		/// Reset to null whenever the route changes, so the next location update builds a handler
		/// from the new track and directions.
		/// </summary>
		object directionsHandler;
		object status;
		Action<LanraVia.Navi.NaviStatus> statusAction;
		public Action<LanraVia.Navi.NaviStatus> StatusAction{ get{return statusAction;} set{statusAction=value;}}
		public LanraVia.Navi.NaviStatus Status{ get{return (LanraVia.Navi.NaviStatus)status;}}
		public OptionFlags Engine{ get{return OptionFlags.MAPSFORGE;}}
		/// <summary>
		/// Sets the map service token before restoring from a saved route; the route argument must
		/// be a Route or the cast throws.
		/// </summary>
		public static Cb3 BC1(object route,List<RouteWaypoint> directions){Windows.Services.Maps.MapService.ServiceToken="YOUR_MAPS_SERVICE_TOKEN";return new Cb3((LanraVia.Db.Route)route,directions);}
		readonly LanraVia.Geo.Segments alternativeSegments;
		public void Dispose(){}
		/// <summary>
		/// Restores a saved route without calling the service. If the route or its Navitrack is
		/// null, status is left as newly constructed and no track is set.
		/// </summary>
		public Cb3(Route savedRoute,List<RouteWaypoint> directions){
			status=new LanraVia.Navi.NaviStatus();
			if((object)savedRoute!=null&&savedRoute.Navitrack!=null){
				((LanraVia.Navi.NaviStatus)status).ResultOk=true;
				((LanraVia.Navi.NaviStatus)status).ResultSummary=savedRoute.Summary;
				// Going through the setter fills the directions cache, so the getter returns this
				// list instead of building one from mapRoute, which is null here.
				ResultDirectons=directions;
				// Setting track here means ResultTrack returns the saved track rather than
				// rebuilding it.
				track=new LanraVia.Geo.Segment(savedRoute.Navitrack);
			}
		}
		/// <summary>
		/// DoCalc turns each of these options into a MapRouteRestrictions flag, but only for
		/// driving routes.
		/// </summary>
		public List<MoreOptionFlags>GetSupportedOptions(Profile profile){return new List<MoreOptionFlags>{MoreOptionFlags.FERRIES, MoreOptionFlags.TOLL, MoreOptionFlags.HIGHWAYS};}
		/// <summary>
		/// DoCalc checks PEDEST to choose a walking route and SHORTEST to choose distance over
		/// time.
		/// </summary>
		public List<Profile>GetSupportedProfiles(){return new List<Profile>{new Profile(Engine|OptionFlags.CAR|OptionFlags.FASTEST),new Profile(Engine|OptionFlags.CAR|OptionFlags.SHORTEST),new Profile(Engine|OptionFlags.PEDEST),};}
		public LanraVia.Navi.NaviStatus ProcessNewLocation(LanraVia.Geo.Coordinate location){
			if((status as NaviStatus).ResultOk){
				// The handler is built once, on the first update after a result is ready. Reading
				// ResultTrack and ResultDirectons here triggers their lazy build, and the handler
				// receives the same status object.
				if(directionsHandler==null){directionsHandler=new DirectionsOnroad(ResultTrack,ResultDirectons,(NaviStatus)status);}
				((IDirections)directionsHandler).NewLocation(location);
			}
			return (LanraVia.Navi.NaviStatus)status;
		}
		//From INavi:
		public void NewLocation(LanraVia.Geo.Coordinate location,Action<LanraVia.Navi.NaviStatus>callback){
			if(((LanraVia.Navi.NaviStatus)status).ResultOk){
				if(directionsHandler==null){directionsHandler=new DirectionsOnroad(ResultTrack,ResultDirectons,(NaviStatus)status);}
				((IDirections)directionsHandler).NewLocation(location);
			}
			// The callback runs even when no route is ready; a null callback throws.
			callback.Invoke((LanraVia.Navi.NaviStatus)status);
		}
		public void CalcRoute(List<RouteWaypoint> rwps,Profile profile){
			status=new NaviStatus{ResultOk=false};
			stations=LanraVia.Db.RouteEx.JustStations(rwps);
			// Stations above this count get only a message and no request; for example 3 stations
			// are routed and 251 are not.
			const int savelimit=250;
			// With no stations the cached route is cleared, so both results come back empty and
			// the status still reports success.
			if(stations.Count==0){
				mapRoute=null;
				directionsHandler=null;
				directionList=null;
				track=null;
				((LanraVia.Navi.NaviStatus)status).ResultSummary=AppResources.TextEmpty;
				((LanraVia.Navi.NaviStatus)status).ResultOk=true;
				// StatusAction is invoked without a null check in these branches, so it must be
				// set before CalcRoute is called.
				StatusAction.Invoke((LanraVia.Navi.NaviStatus)status);
			}else if(stations.Count==1){
				mapRoute=null;
				directionsHandler=null;
				directionList=null;
				track=null;
				((LanraVia.Navi.NaviStatus)status).ResultSummary=DbHelper.CountRecords(LanraVia.Db.EnumsConsts.eDatatypes.waypoints,stations.Count);
				((LanraVia.Navi.NaviStatus)status).ResultOk=true;
				StatusAction.Invoke((LanraVia.Navi.NaviStatus)status);
			}else if(stations.Count<=savelimit){
				((LanraVia.Navi.NaviStatus)status).IsBusy=true;
				((LanraVia.Navi.NaviStatus)status).ResultSummary=string.Format(AppResources.NaviCalculating,stations.Count.ToString(),"2");
				StatusAction.Invoke((LanraVia.Navi.NaviStatus)status);
				// DoCalc returns at its first await, so CalcRoute returns before the route is
				// known; the result arrives later through StatusAction.
				DoCalc(stations,profile);
			}else{
				((LanraVia.Navi.NaviStatus)status).ResultSummary=string.Format("You are trying to calculate a route over {0} stations. That can take a long time and you may run our of memory. Stations are automanticly reduced to save memory.",savelimit);
				StatusAction.Invoke((LanraVia.Navi.NaviStatus)status);
			}
		}
		async Task DoCalc(List<RouteWaypoint> rwps, Profile profile){
			// Captures the status object for this request. If CalcRoute runs again during the
			// await, the field points to a new object and this one is left behind.
			LanraVia.Navi.NaviStatus calcStatus=(LanraVia.Navi.NaviStatus)status;
			try{
				List<Geopoint> points=new List<Geopoint>();
				foreach(RouteWaypoint rwp in rwps){points.Add(kbp.oCO(rwp.Coordinate));}
				MapRouteFinderResult result;
				if(profile.HasFlag(OptionFlags.PEDEST)){
					result=await MapRouteFinder.GetWalkingRouteFromWaypointsAsync(points);
				}else{
					// Time is the default; SHORTEST switches the optimization to Distance.
					MapRouteOptimization optimization=MapRouteOptimization.Time;
					if(profile.HasFlag(OptionFlags.SHORTEST)){optimization=MapRouteOptimization.Distance;}
					MapRouteRestrictions restrictions=MapRouteRestrictions.None;
					// Each selected option adds one restriction; for example TOLL plus FERRIES
					// gives TollRoads|Ferries.
					if(profile.HasOption(MoreOptionFlags.TOLL)){restrictions|=MapRouteRestrictions.TollRoads;}
					if(profile.HasOption(MoreOptionFlags.FERRIES)){restrictions|=MapRouteRestrictions.Ferries;}
					if(profile.HasOption(MoreOptionFlags.HIGHWAYS)){restrictions|=MapRouteRestrictions.Highways;}
					result=await MapRouteFinder.GetDrivingRouteFromWaypointsAsync(points,optimization,restrictions);
				}
				// A newer CalcRoute has replaced status, so this result is discarded without any
				// callback.
				if(!ReferenceEquals(calcStatus,status)){return;}
				if(result.Status==MapRouteFinderStatus.Success){
					mapRoute=result.Route;
					// Clears the caches so that they are rebuilt from the new mapRoute.
					directionsHandler=null;
					directionList=null;
					track=null;
					((LanraVia.Navi.NaviStatus)status).ResultOk=true;
					((LanraVia.Navi.NaviStatus)status).ResultSummary=Summary;
					// The discards force both lazy results to be built now, before StatusAction is
					// told.
					_=ResultTrack;
					_=ResultDirectons;
				}else{
					((LanraVia.Navi.NaviStatus)status).ResultSummary=result.Status.ToString();
				}
				calcStatus.IsBusy=false;
				StatusAction?.Invoke((LanraVia.Navi.NaviStatus)status);
			}catch(Exception ex){
				// The exception is stored on the captured status, and StatusAction is called only
				// if that status is still current.
				calcStatus.Error=ex;
				calcStatus.IsBusy=false;
				if(ReferenceEquals(calcStatus,status)){StatusAction?.Invoke(calcStatus);}
			}finally{
				// Clears IsBusy on every exit, including the early return for a stale result.
				calcStatus.IsBusy=false;
			}
		}
		/// <summary>
		/// Requires mapRoute to be set. CountPoints is legs plus one; for example 3 legs give 4
		/// points.
		/// </summary>
		string Summary{get{
			((LanraVia.Navi.NaviStatus)status).LengthMeters=((MapRoute)mapRoute).LengthInMeters;
			((LanraVia.Navi.NaviStatus)status).DurationSeconds=((MapRoute)mapRoute).EstimatedDuration.TotalSeconds;
			((LanraVia.Navi.NaviStatus)status).CountPoints=((System.Collections.Generic.IReadOnlyCollection<Windows.Services.Maps.MapRouteLeg>)((MapRoute)mapRoute).Legs).Count+1;
			return string.Format(AppResources.TextRouteSummary,LanraVia.Geo.Units.ToStringDist(((LanraVia.Navi.NaviStatus)status).LengthMeters,false,false,false,false),LanraVia.Geo.Units.ToStringDuration(((LanraVia.Navi.NaviStatus)status).DurationSeconds,true),((System.Collections.Generic.IReadOnlyCollection<Windows.Services.Maps.MapRouteLeg>)((MapRoute)mapRoute).Legs).Count+1);
		}}
		public List<RouteWaypoint>ResultDirectons{
			get{
				if(directionList==null){
					directionList=new List<RouteWaypoint>();
					if(mapRoute!=null){
						// TotalMeters holds the length of all maneuvers before the current one.
						// seconds is never changed, so TotalSeconds is 0 on every entry.
						double TotalMeters=0;
						int seconds=0;
						RouteWaypoint rwp=null;
						double distance=0;
						// A track over the stations, used to map a stopover position back to the
						// nearest station index.
						Segment Track=new LanraVia.Geo.Segment(stations);
						foreach(MapRouteLeg Leg in ((MapRoute)mapRoute).Legs){
							foreach(MapRouteManeuver nm in Leg.Maneuvers){
								LanraVia.Navi.eManeuver maneuver=GetManeuver(nm.Kind,nm.InstructionText);
								// The first Start maneuver becomes stations[0]. Later Start
								// maneuvers, which begin the legs after the first, are not added,
								// but their length is still counted.
								if(maneuver==LanraVia.Navi.eManeuver.DepartNoOptions){
									if(directionList.Count==0){rwp=stations[0];}else{
										TotalMeters+=nm.LengthInMeters;
										continue;
									}
								}else if(maneuver==LanraVia.Navi.eManeuver.ArriveNoOptions){
									rwp=stations[stations.Count-1];
								}else if(maneuver==LanraVia.Navi.eManeuver.quiet){
									// The stopover becomes the nearest station object itself, so
									// its fields below are overwritten in place.
									int index=Track.ClosestPoint(new LanraVia.Geo.Coordinate(nm.StartingPoint.Position.Latitude,nm.StartingPoint.Position.Longitude),out distance);
									rwp=stations[index];
								}else{rwp=new RouteWaypoint();rwp.Lat=nm.StartingPoint.Position.Latitude;rwp.Lon=nm.StartingPoint.Position.Longitude;rwp.Flags=(int)LanraVia.Db.EnumsConsts.RouteFlags.Shape;}
								// The distance is taken before this maneuver's length is added.
								// For example, with a 100 m start maneuver followed by a 50 m
								// turn, the start gets 0 and the turn gets 100.
								rwp.TotalMeters=TotalMeters;rwp.TotalSeconds=seconds;
								// A "!" prefix marks the departure entry.
								rwp.Info=(maneuver==LanraVia.Navi.eManeuver.DepartNoOptions?"!":"")+nm.InstructionText;
								rwp.ManeuverType=maneuver;
								directionList.Add(rwp);
								TotalMeters+=nm.LengthInMeters;
							}
						}
					}else if(stations!=null&&stations.Count==1){directionList.Add(stations[0]);}
				}
				return directionList;}
				set{directionList=value;}
		}
		public LanraVia.Geo.Segment ResultTrack{
			get{
				if(track==null){
					track=new Segment();
					if(mapRoute!=null){
						Trackpoint Track=null;
						// Copies every path position of the route, including altitude, as a track
						// point.
						foreach(BasicGeoposition position in ((MapRoute)mapRoute).Path.Positions){
							Track=new Trackpoint();
							Track.Lat=position.Latitude;Track.Lon=position.Longitude;Track.Alt=position.Altitude;((Segment)track).Add(Track);
						}
					}else if(stations?.Count==1){((Segment)track).Add(stations[0]);
					}
				}
				return (Segment)track;}
				set{track=value;}
		}
		/// <summary>
		/// Maps the service maneuver kind to the app's maneuver enum. For roundabouts, the
		/// instruction text is searched to pick the exit number, falling back to a plain
		/// Roundabout; left and right differ in which texts map to exit 2. StopoverResume maps to
		/// NoOption, so it becomes a shape waypoint.
		/// </summary>
		LanraVia.Navi.eManeuver GetManeuver(MapRouteManeuverKind kind,string text){
			switch(kind){
				case MapRouteManeuverKind.Start:return LanraVia.Navi.eManeuver.DepartNoOptions;
				case MapRouteManeuverKind.Stopover:return LanraVia.Navi.eManeuver.quiet;
				case MapRouteManeuverKind.StopoverResume:return LanraVia.Navi.eManeuver.NoOption;
				case MapRouteManeuverKind.End:return LanraVia.Navi.eManeuver.ArriveNoOptions;
				case MapRouteManeuverKind.GoStraight:return LanraVia.Navi.eManeuver.NoOption;
				case MapRouteManeuverKind.UTurnLeft:return LanraVia.Navi.eManeuver.DirReverseL;
				case MapRouteManeuverKind.UTurnRight:return LanraVia.Navi.eManeuver.DirReverseR;
				case MapRouteManeuverKind.TurnKeepLeft:return LanraVia.Navi.eManeuver.DirTurn1L;
				case MapRouteManeuverKind.TurnKeepRight:return LanraVia.Navi.eManeuver.DirTurn1R;
				case MapRouteManeuverKind.TurnLightLeft:return LanraVia.Navi.eManeuver.DirSlightL;
				case MapRouteManeuverKind.TurnLightRight:return LanraVia.Navi.eManeuver.DirSlightR;
				case MapRouteManeuverKind.TurnLeft:return LanraVia.Navi.eManeuver.DirTurn1L;
				case MapRouteManeuverKind.TurnRight:return LanraVia.Navi.eManeuver.DirTurn1R;
				case MapRouteManeuverKind.TurnHardLeft:return LanraVia.Navi.eManeuver.DirTurn2L;
				case MapRouteManeuverKind.TurnHardRight:return LanraVia.Navi.eManeuver.DirTurn2R;
				case MapRouteManeuverKind.FreewayEnterLeft:return LanraVia.Navi.eManeuver.NoOption;
				case MapRouteManeuverKind.FreewayEnterRight:return LanraVia.Navi.eManeuver.NoOption;
				case MapRouteManeuverKind.FreewayLeaveLeft:return LanraVia.Navi.eManeuver.DirExit1L;
				case MapRouteManeuverKind.FreewayLeaveRight:return LanraVia.Navi.eManeuver.DirExit1R;
				case MapRouteManeuverKind.FreewayContinueLeft:return LanraVia.Navi.eManeuver.NoOption;
				case MapRouteManeuverKind.FreewayContinueRight:return LanraVia.Navi.eManeuver.NoOption;
				case MapRouteManeuverKind.TrafficCircleLeft:
					if(text.Contains("RoundaboutText1")||text.Contains("RoundaboutText2")){return LanraVia.Navi.eManeuver.RoundaboutExit1;}
					else if(text.Contains("RoundaboutText3")||text.Contains("RoundaboutText4")){return LanraVia.Navi.eManeuver.RoundaboutExit2;}
					else if(text.Contains("RoundaboutText5")||text.Contains("RoundaboutText6")){return LanraVia.Navi.eManeuver.RoundaboutExit3;}
					return LanraVia.Navi.eManeuver.Roundabout;
				case MapRouteManeuverKind.TrafficCircleRight:
					if(text.Contains("RoundaboutText1")||text.Contains("RoundaboutText2")){return LanraVia.Navi.eManeuver.RoundaboutExit1;}
					else if(text.Contains("RoundaboutText4")){return LanraVia.Navi.eManeuver.RoundaboutExit2;}
					else if(text.Contains("RoundaboutText5")||text.Contains("RoundaboutText6")){return LanraVia.Navi.eManeuver.RoundaboutExit3;}
					return LanraVia.Navi.eManeuver.Roundabout;
				default:return LanraVia.Navi.eManeuver.NoOption;
			}
		}
		public void SetAlternativeRoute(int index){}
		public LanraVia.Geo.Segments AlternativeSegments{get{return alternativeSegments;}}
	}
}
