/*
 * Shows a status message on the dashboard and animates a dash bar every 500 ms while a report
 * executes. After a Ready status it keeps the message up for five seconds, then hides it. SetData
 * takes the map control, text and status, and both timer callbacks ask the map control for a
 * redraw. _busy1 stays set from ExecutionStart until ExecutionResume or the close timer.
 */
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Dashboard
{
  public class BusyPanel : DashTextPanel
  {
    private readonly DashElement _element;
    private Timer _busyTimer;
    private Timer _closeTimer;
    private int _aniCount;
    private string _text;
    private IMapControlQvx1 _mapcontrol;
    private bool _busy1;
    private string _lasttext;

    public override DashElement Element
    {
      get
      {
        return _element;
      }
    }

    public BusyPanel()
    {
      _element = DashElement.Busy;
      _backColor = (Wj.H3X<byte>.FPF(16777215));
      Allign = PanelAllign.DynamicWidth | PanelAllign.DynamicHeight | PanelAllign.CenterHorizontally;
      X = 0;
      Y = 0;
      Height = 16;
      Width = 100;
      _padding = 10;
      FontSize = 11;
    }

    public override async Task SetData(params object[] parameter)
    {
      _mapcontrol = (IMapControlQvx1)parameter[0];
      _text = (string)parameter[1];
      LanraVia.eReportStatus reportStatus = (LanraVia.eReportStatus)parameter[2];
      // While a close countdown is pending, an empty message is ignored so the last text stays
      // visible for the full five seconds.
      if (_closeTimer != null && string.IsNullOrEmpty(_text))
        return;
      // After ExecutionStart, only ExecutionResume gets through, and the next line then clears
      // _busy1.
      if (_busy1 && reportStatus != eReportStatus.ExecutionResume)
        return;
      _busy1 = reportStatus == eReportStatus.ExecutionStart;
      if (reportStatus == eReportStatus.Ready)
      {
        if (_busyTimer != null)
          _busyTimer.Dispose();
        if (_closeTimer != null)
          _closeTimer.Dispose();
        // A period of zero makes this a one-shot timer that fires once after 5000 ms.
        _closeTimer = new Timer(CloseElapsed, null, 5000, 0);
        Hidden = false;
        SetText(_text);
        return;
      }
      Hidden = string.IsNullOrEmpty(_text);
      if (Hidden)
      {
        if (_busyTimer != null)
          _busyTimer.Dispose();
        if (_closeTimer != null)
          _closeTimer.Dispose();
        _closeTimer = null;
        return;
      }
      if (reportStatus == eReportStatus.Executing || reportStatus == eReportStatus.ExecutionStart)
      {
        _aniCount = 0;
        if (_busyTimer != null)
          _busyTimer.Dispose();
        // A due time of 0 draws the first frame at once, then one every 500 ms.
        _busyTimer = new Timer(AnimateBusy, null, 0, 500);
        return;
      }
      SetText(_text);
    }

    private void AnimateBusy(object a)
    {
      int length = 6;
      if (_aniCount > 5)
        _aniCount = 1;
      // Dashes plus padding always total 12 characters. The count runs 0 to 5, then cycles 1 to 5;
      // for example, 3 gives three dashes and nine spaces.
      string str = _text + " " + new string('-', _aniCount) + new string(' ', length - _aniCount + length);
      str = "<" + str + "<";
      _aniCount++;
      SetText(str);
      Hidden = false;
      _mapcontrol.RequestRenderLoop(SylaNor.Maps.World.eRenderLoopFlags.Render);
    }

    private void CloseElapsed(object a)
    {
      _closeTimer.Dispose();
      _closeTimer = null;
      SetText("");
      Hidden = true;
      _busy1 = false;
      _mapcontrol.RequestRenderLoop(SylaNor.Maps.World.eRenderLoopFlags.Render);
    }
  }
}
