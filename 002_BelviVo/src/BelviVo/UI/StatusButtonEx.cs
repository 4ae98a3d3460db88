/*
 * A command tied to a StatusButton in a toolbar group, whose text, tooltip, enabled and visible
 * state are copied onto that button. Setting ToolbarGroup finds the button through GRz, and a
 * tooltip assigned before then is held in _tmpToooltip and applied at that point. Allowed gating
 * sets both _ok and _visible from the version, and the Enabled setter pushes both to the button.
 * Executions are reported with the button's Status as the number.
 */
using Eto.Forms;
using BelviVo.UI;
using System;
using LanraVia;
using BelviVo.UI.Controls;
namespace BelviVo.UI;
public partial class StatusButtonEx : Command, Wj.tjC
{
    private StatusButton _button;
    private StatusButton _statusButton;
    private string _toolbargroup;
    private string _tmpToooltip;
    private bool _ok;
    private bool _visible;
    private Wj.Qjd _allowed;
    public StatusButtonEx(EventHandler<EventArgs> handler)
      : base(handler)
    {
        Wj.RJo.KP9YRz();
        _ok = true;
        _visible = true;
        Wj.Pjf.KlN(this);
    }

    public string Text
    {
        set
        {
            MenuText = value;
            ToolTip = value;
        }
        get
        {
            return MenuText;
        }
    }

    public StatusButton Button
    {
        set
        {
            _statusButton = value;
        }
        get
        {
            return _statusButton;
        }
    }

    public string ToolbarGroup
    {
        set
        {
            _toolbargroup = value;
            // The button found here receives the held tooltip, and the command's text is written
            // onto it only when the command has no Image.
            Button = this.GRz(_toolbargroup);
            Button.ToolTip = _tmpToooltip;
            if (Image == null)
            {
                ((TextControl)Button).Text = Text;
            }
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
            if (_ok)
            {
                base.Enabled = value;
            }
            else
            {
                base.Enabled = false;
            }
            // Button is null until ToolbarGroup is set, and until then the computed state applies
            // only to the command itself.
            if (Button != null)
            {
                ((Control)Button).Enabled = base.Enabled;
                Button.Visible = _visible;
            }
        }
    }

    public string ToolTip
    {
        get
        {
            // Before a button exists this returns null, even when a tooltip is being held, so
            // SetAllowed then leaves the tooltip alone.
            if (Button == null)
            {
                return null;
            }
            return Button.ToolTip;
        }
        set
        {
            if (Button == null)
            {
                _tmpToooltip = value;
            }
            else
            {
                Button.ToolTip = value;
            }
        }
    }

    protected override void OnExecuted(EventArgs e)
    {
        // Prefers Text, then the tooltip, then an empty string, so the report never receives null;
        // with no button the status sent is 0.
        string messageShort = (string.IsNullOrEmpty(Text) ? ToolTip : Text);
        if (string.IsNullOrEmpty(messageShort))
        {
            messageShort = "";
        }
        Wj.tFO.f5R((Wj.tFO.ebf)1, messageShort, (Button != null) ? (int)Button.Status : 0, "");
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
            if (Button != null && !QvxApp.ActualVersion.y1hd(Wj.Qjd.OnlyQvNotEr))
            {
                ((Control)Button).Tag = null;
            }
        }
    }

    public void SetAllowed(Wj.SjY svX)
    {
        if (Allowed != Wj.Qjd.Always)
        {
            // Visibility and enabling come from two separate checks, and both reach the button
            // through the Enabled setter below.
            _visible = svX.u1hC(Allowed);
            _ok = svX.y1hd(Allowed);
            Enabled = _ok;
            MenuText = MenuText?.TogglePrefix(Wj.SJ0.Q903(6594), !_ok);
            ToolTip = ToolTip?.TogglePrefix(Wj.SJ0.Q903(6594), !_ok);
            // A disallowed command's button is reset to Normal so it does not keep another status.
            if (!_ok && Button != null)
            {
                Button.Status = StatusButton.eStatus.Normal;
            }
        }
    }
}
