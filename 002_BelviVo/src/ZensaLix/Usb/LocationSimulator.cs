/*
 * Simulates a GPS receiver: a window lets the user enter a start coordinate, speed and course, and
 * the class raises location and status events as a device would. Setting GpsOnlineActive to true
 * builds and shows the window on the UI thread, and setting it to false closes it. A single
 * position is sent on demand or whenever speed or course change. With Continuous checked, a
 * one-second timer moves the last position along the course by speed times elapsed time. The field
 * _pos holds the last sent position for both paths and is cleared when the start coordinates
 * change.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Eto.Forms;
using Eto.Drawing;
using Newtonsoft.Json;
using System.Threading.Tasks;

using LanraVia.Geo;
using LanraVia.Gps;
using LanraVia.Db;
using LanraVia.Files;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.Settings;
using LanraVia;



namespace ZensaLix.Usb
{
  /// <summary>
  /// GPS simulator
  /// </summary>
  public class LocationSimulator : IGpsDataProvider, IExternalDataProvider, IDisposable
  {

    private FormEx _form;
    /// <summary>
    /// Thread timer for continuous mode; its callback runs off the UI thread, so
    /// ContinuiousLocation marshals its work through Application.Instance.Invoke.
    /// </summary>
    private Timer _timer;
    private Label _label;
    private LabelTextbox startposbox, newposbox;
    private LabelSlider speedbox;
    private CircleStepper coursebox;
    /// <summary>
    /// Last position sent; null means the next send parses the start coordinates again.
    /// </summary>
    private Coordinate _pos;
    private CheckBox _fix;



    /// <summary>
    /// Shared instance created at type initialization; the constructor stays public, so other
    /// instances can exist.
    /// </summary>
    static LocationSimulator _instance =    new LocationSimulator();
    /// <inheritdoc/>
    public static LocationSimulator Instance { get => _instance; }



    /// <summary>
    /// creates the simulator
    /// </summary>
    public LocationSimulator()
    {
      // Only position capability is reported, and CheckCapabilities returns this value.
      _Capabilities = LanraVia.Db.Capabilities.Pos;
      _Source = "Location Simulator";
      _name = "Location Simulator";
    }

    #region IGpsDataProvider

      /// <inheritdoc/>
      public event GpsStatusChangedDelegate OnGpsStatusChanged;
    /// <inheritdoc/>
    public event GpsLocationChangedDelegate OnGpsLocationChanged;
    /// <inheritdoc/>
    public event GpsRawDataDelegate OnRawData;


    private LanraVia.Db.Capabilities _Capabilities;

    /// <inheritdoc/>
    public LanraVia.Db.Capabilities Capabilities
    {
      get { return _Capabilities; }
      private set { _Capabilities = value; }
    }

    private GpsDeviceLimits _Limits;

    /// <inheritdoc/>
    public GpsDeviceLimits Limits
    {
      get { return _Limits; }
      set { _Limits = value; }
    }

    private string _Source;

    /// <inheritdoc/>
    public string Source
    {
      get { return _Source; }
      set { _Source = value; }
    }


    private string _name;

    /// <inheritdoc/>
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }



    /// <inheritdoc/>
    public string Info
    {  
      // Info and StatusText both return the current status text, and their setters discard what is
      // assigned.
      get => _status; 
      set {}
    }

    /// <inheritdoc/>
    public string StatusText
    {  
      get => _status; 
      set {}
     }


    /// <inheritdoc/>
    public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
    {
      return null;
    }

    private ViewModel _DataAsTempViewmodel;
    

    /// <summary>
    /// Get or sets the data as temporary viewmodel.
    /// </summary>

    public ViewModel DataAsTempViewmodel
    {
      get { return _DataAsTempViewmodel; }
      set { _DataAsTempViewmodel = value; }
    }



    /// <inheritdoc/>
    public async Task<Capabilities> CheckCapabilities()
    {
      Capabilities gc = Capabilities;

      return gc;
    }



    /// <inheritdoc/>
    public async Task<List<IMarkEx>> Receive()
    {
      var list = new List<IMarkEx>();

      return list;
    }

    /// <inheritdoc/>
    public Task Send(List<IMarkEx> marks)
    {
        throw new NotImplementedException();
    }

    /// <inheritdoc/>
    public Task Remove(IMarkEx markex)
    {
        throw new NotImplementedException();
    }

    /// <inheritdoc/>
    public Task<bool> Download(FileProperties file, string localpath)
    {
      throw new NotImplementedException();
    }

    #endregion

    /// <inheritdoc/>
    public void Dispose()
    {
    }

    private bool _gpsOnlineActive;

    /// <summary>
    /// activation of online gps
    /// </summary>
    public bool GpsOnlineActive
    {
      get
      {
        return _gpsOnlineActive;
      }
      set
      {
        // Repeating the current value does nothing, so a second window is not created.
        if (_gpsOnlineActive == value) return;
        _gpsOnlineActive = value;
        if (_gpsOnlineActive)
        {
          // Invoke runs CreateControl on the UI thread, where Eto controls must be built.
          Application.Instance.Invoke(() => CreateControl());
          Status = "Location Simulator on";
        }
        else
        {
          Application.Instance.Invoke(() => UnloadControl());
          Status = "Location Simulator off";
        }
      }
    }



    string _status;

    private string Status
    {
      get => _status;
      set
      {
        // Subscribers hear only real changes of the status text.
        if (_status == value) return;
        _status = value;
        var sc = OnGpsStatusChanged;
        if (sc != null)
          sc(_status);
      }
    }




    void CreateControl()
    {
      string start = QvxApp.Settings.Gps.LocationSimulatorStart;

      startposbox = new LabelTextbox("Start Coordinates", start, 70, 200, false);
      // A new start text is saved to settings and _pos is cleared, so the next send starts from
      // the new coordinates.
      startposbox.OnNewValue += (v) =>
      {
        QvxApp.Settings.Gps.LocationSimulatorStart = startposbox.Text;
        newposbox.Text = "";
        _pos = null;
      };

      newposbox = new LabelTextbox("Simulated Position", "", 70, 200, false, false);
      speedbox = new LabelSlider("Speed km/h", 0, 0, 200, 20, false, false, 70, 200);
      speedbox.OnNewValue += (c) => OneLocation();
      coursebox = new CircleStepper("Course", 0, 70, 70);
      coursebox.OnNewValue += (v) => OneLocation();
      var btnOne = new Button { Text = "Simulate" };
      btnOne.Click += (s, e) => OneLocation();

      var cont = new CheckBox(); cont.Text = "Continuous";
      cont.CheckedChanged += (s, e) =>
      {
        if (cont.Checked == true)
        {
          // First tick comes after one second, then one tick every second.
          _timer = new Timer(ContinuiousLocation, null, 1000, 1000);
        }
        else
        {
          if (_timer != null)
            _timer.Dispose();
        }
      };

      _fix = new CheckBox(); _fix.Text = "GPS fix"; _fix.Checked = true;

      _form = new FormEx("Location Simulator",
        StandardLayouts.VerticalMargin(startposbox, newposbox, speedbox, coursebox, btnOne, cont, this._fix));
      // Closing the window itself clears the flag and the timer directly rather than through
      // GpsOnlineActive, so a later true value opens a fresh window.
      _form.Closing += (s, e) =>
      {
        if (_timer != null) _timer.Dispose();
        _timer = null;
        _gpsOnlineActive = false;
        Status = "Location Simulator off";
      };
      _form.Show();
    }

    void ContinuiousLocation(object state)
    {
      Application.Instance.Invoke(() =>
      {
        // With no position yet, the tick sends the start position instead of moving.
        if (_pos == null)
        {
          OneLocation();
          return;
        }

        int speed = speedbox.Value;
        double course = coursebox.Value;
        // Elapsed time is measured from the last sent timestamp, which OneLocation also refreshes.
        TimeSpan elapsed = DateTime.UtcNow - _pos.Datetime;
        double seconds = elapsed.TotalSeconds;
        // Dividing km/h by 3.6 gives metres per second; for example, 36 km/h over 1 s gives 10 m
        // along the course.
        double dist = speed / 3.6 * seconds;

        var next = Calculations.CalcPointDistCourse(_pos, dist, course);
        newposbox.Text = next.ToStringCoo();
        next.Datetime = DateTime.UtcNow;
        next.Course = course;
        next.Speed = speed;
        // The checkbox decides whether the position is reported with a GPS fix or with none.
        next.More.Fix = _fix.Checked.Value ? Fix.GPS : Fix.None;

        var sc = OnGpsLocationChanged;
        if (sc != null)
          sc(next);
        // The moved point becomes the base for the next tick.
        _pos = next;
      });
    }

    void OneLocation()
    {
      if (_pos == null)
      {
        _pos = new Coordinate();
        Coordinatesystems.TryParse(startposbox.Text, ref _pos);
        newposbox.Text = _pos.ToStringCoo();
      }

      // An existing position is restamped rather than moved, so manual sends and slider changes
      // keep the same coordinates.
      _pos.Datetime = DateTime.UtcNow;
      _pos.Course = coursebox.Value;
      _pos.Speed = speedbox.Value;
      _pos.More.Fix = _fix.Checked.Value ? Fix.GPS : Fix.None;

      var sc = OnGpsLocationChanged;
      // With no subscribers nothing is raised, but the position is still updated.
      if (sc == null) return;
      sc(_pos);
    }

    void UnloadControl()
    {
      // Closing the window runs its Closing handler, which disposes the timer and sets the status
      // to off.
      _form.Close();
      if (_timer != null) _timer.Dispose();
    }



  }

}
