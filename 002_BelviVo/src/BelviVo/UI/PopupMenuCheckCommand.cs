/*
 * A checkable menu command whose Enabled state and menu text follow an Allowed level, which is
 * checked against a version object. Each change of the check state is reported through Wj.tFO.f5R
 * with the menu text and 1 for checked or 0 for unchecked. This happens before the base class
 * raises its own event.
 */
using Eto.Forms;
using BelviVo.UI;
using System;
using LanraVia;
namespace BelviVo.UI;
public class PopupMenuCheckCommand : CheckCommand, Wj.tjC
{
    private Wj.Qjd _allowed;
    public PopupMenuCheckCommand(EventHandler<EventArgs> handler)
      : base(handler)
    {
        Wj.RJo.KP9YRz();
    }

    public string Text
    {
        set
        {
            MenuText = value;
        }
        get
        {
            return MenuText;
        }
    }

    protected override void OnCheckedChanged(EventArgs e)
    {
        Wj.tFO.f5R((Wj.tFO.ebf)4, Text, Checked ? 1 : 0, "");
        base.OnCheckedChanged(e);
    }

    public Wj.Qjd Allowed
    {
        get
        {
            return _allowed;
        }
        set
        {
            _allowed = value;
        }
    }
    public Wj.Qjd AllowedInitially
    {
        set
        {
            Allowed = value;
            SetAllowed(QvxApp.ActualVersion);
        }
    }
    public void SetAllowed(Wj.SjY svX)
    {
        // Commands marked Always skip the check, so they keep whatever Enabled state and text they
        // already have.
        if (Allowed != Wj.Qjd.Always)
        {
            bool ok = svX.y1hd(Allowed);
            Enabled = ok;
            MenuText = MenuText?.TogglePrefix(Wj.SJ0.Q903(6594), !ok);
        }
    }
}
