/*
 * A plain menu command with the same Allowed gating as the checkable variant. The difference is
 * that the result of the last check is kept in _ok, so a later Enabled = true cannot turn on a
 * command the version disallows. Each execution is reported through Wj.tFO.f5R with the text and
 * zero.
 */
using Eto.Forms;
using BelviVo.UI;
using System;
using LanraVia;

namespace BelviVo.UI;
public partial class PopupMenuCommandEx : Command, Wj.tjC
{
    private bool _ok;
    private Wj.Qjd _allowed;
    public PopupMenuCommandEx(EventHandler<EventArgs> handler)
      : base(handler)
    {
        Wj.RJo.KP9YRz();
        // _ok starts true so that commands never put through SetAllowed behave like an ordinary
        // Command.
        _ok = true;
    }

    public string Text
    {
        set
        {
            MenuText = value;
        }
        get
        {
            return (string)MenuText;
        }
    }

    public new bool Enabled
    {
        get
        {
            return base.Enabled;
        }
        set
        {
            // Once SetAllowed has stored false in _ok, every assignment is forced to false.
            if (!_ok)
            {
                base.Enabled = false;
            }
            else
            {
                base.Enabled = value;
            }
        }
    }

    protected override void OnExecuted(EventArgs e)
    {
        Wj.tFO.f5R((Wj.tFO.ebf)5, Text, 0, "");
        base.OnExecuted(e);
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
        if (Allowed != Wj.Qjd.Always)
        {
            _ok = svX.y1hd(Allowed);
            Enabled = _ok;
            MenuText = MenuText?.TogglePrefix(Wj.SJ0.Q903(6594), !_ok);
        }
    }
}
