/*
 * Builds a collapsible toolbox where the user picks which kind of drawing entity to create next
 * and edits its style, and keeps that choice in step with the current selection.
 * GarminDrawingExpanderNew must run before Switch, because it creates the toolbar, the style
 * editor and the shared _checkAction delegate that Switch uses. Both methods share _drex, the
 * drawing that receives new entities, and _planner, which is handed to the active map's draw
 * manager whenever a type is switched on or off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Newtonsoft.Json;
using QvLoc.Resources;
using LanraVia.Localization;
using LanraVia.Db;
using LanraVia.Db.Style;
using BelviVo.Planning;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Maps;
using SylaNor.Maps;
using SylaNor.Maps.World.Draw;

namespace BelviVo.UI.Xplorer
{
  public class DrawingsToolbox
  {
    private DrawingStyle _styleControl;
    private GroupedButtonToolbar _toolBar;
    /// <summary>
    /// Toggle handler shared by every type button and by Switch; it takes the entity type and
    /// whether that type is being switched on.
    /// </summary>
    private Action<DrawingEntityType, bool> _checkAction;

    public Control GarminDrawingExpanderNew(IMarkEx w)
    {
      {
        _drex = (DrawingEx)w;
        _planner = new DrawingPlanningControl(w);
        _styleControl = new DrawingStyle();
        // Each style edit becomes the drawing's style for new entities and also the stored default
        // for that type, so choosing the type later starts from this style.
        _styleControl.OnNewValue += (s) =>
        {
          _drex.NewEntityStyle = _styleControl.GetStyle();
          DefaultStyles.SetDefaultStyle(_drex.NewEntityType, _drex.NewEntityStyle);
        };

        var radiobuttons = new Dictionary<DrawingEntityType, CheckButtonEx>();

        // Makes the check buttons act as radio buttons. For example, turning on Line while Marker
        // is checked unchecks Marker, checks Line, saves Line in the map settings, loads Line's
        // default style and enables the style editor.
        _checkAction = (mode, active) =>
        {
          if (active)
          {
            foreach (KeyValuePair<DrawingEntityType, CheckButtonEx> item in radiobuttons)
            {
              if (item.Key != mode)
              {
                item.Value.Checked = false;
              }
              else
              {
                radiobuttons[mode].Checked = active;
              }
            }
            QvxApp.Settings.Maps.NewDrawingType = mode;
            _drex.NewEntityType = mode;
            _drex.NewEntityStyle = DefaultStyles.GetDefaultStyle(mode);

            _styleControl.Control.Enabled = true;
            _styleControl.SetStyle(_drex.NewEntityStyle, mode);
          }
          else
          {
            // Turning a type off leaves no type chosen and greys out the style editor.
            radiobuttons[mode].Checked = false;
            if (_drex != null)
              _drex.NewEntityType = DrawingEntityType.None;
            _styleControl.Control.Enabled = false;
          }

          // The on/off state and the planner are passed to the active map's draw manager; with no
          // active map or no draw manager this step is skipped.
          var map = QvxApp.MapsManager.ActiveInstance;
          DrawManager drawInmap = (map?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as IMapControlQvx1)?.DrawInMap;
          if (drawInmap != null)
            drawInmap.AppendPoints(active, _planner);
        };

        Action<DrawingEntityType, string, Keys, string> makeRadiobutton = (enttype, tooltip, keys, icon) => 
        {
          radiobuttons[enttype] = new CheckButtonEx((active) => { _checkAction(enttype, active); }, tooltip, keys, icon, "DrawingNewTypeRadio");
        };
                 
        makeRadiobutton(DrawingEntityType.Marker, QvLoc.Resources.Resources7.r1049, Keys.None, "Marker.png");
        makeRadiobutton(DrawingEntityType.Route, "Route", Keys.None, "Route.png");
        makeRadiobutton(DrawingEntityType.Line, QvLoc.Resources.Resources7.r1047, Keys.None, "Line.png");
        makeRadiobutton(DrawingEntityType.Tour, "Tour", Keys.None, "Tour.png");
        makeRadiobutton(DrawingEntityType.Text, "Text", Keys.None, "Text.png");
        makeRadiobutton(DrawingEntityType.POI, QvLoc.Resources.Resources7.r1044, Keys.None, "POIMarker.png");
        makeRadiobutton(DrawingEntityType.TourIndicator, QvLoc.Resources.Resources7.r1045, Keys.None, "TourIndicator.png");
        makeRadiobutton(DrawingEntityType.Polyline, QvLoc.Resources.Resources7.r1048, Keys.None, "Polyline.png");
        makeRadiobutton(DrawingEntityType.Circle, "Circle", Keys.None, "Circle.png");
        makeRadiobutton(DrawingEntityType.Polygon, QvLoc.Resources.Resources7.r6135, Keys.None, "Polygon.png");

        // Circle and Polygon get buttons on the toolbar but cannot be chosen.
        radiobuttons[DrawingEntityType.Circle].Enabled = false;
        radiobuttons[DrawingEntityType.Polygon].Enabled = false;

        CheckButtonEx selectedButton;
        // Restores the drawing's current type as checked; a type without a button, such as None,
        // leaves every button unchecked.
        if (radiobuttons.TryGetValue(_drex.NewEntityType, out selectedButton))
          selectedButton.Checked = true;

        _toolBar = new GroupedButtonToolbar(0.85f, radiobuttons.Select(x => x.Value.Button).ToArray());


        var exp = new ExpanderEx("DrawingToolboxNewEntities", true, true);
        exp.Header = AppResources.DrawingToolboxNewEntities;
        exp.Content = StandardLayouts.CenterVertical(_toolBar, _styleControl.Control, new Padding(0));

        return exp;
      }
    }

    public void Switch(Selection x)
    {
      if ((x.IsSame(_selection)))
        return;
      _selection = x;
      // Creating new entities is only offered while the selection is a single drawing.
      bool available = _selection.IsSingleDrawing;
      _toolBar.Enabled = available;
      _styleControl.Control.Enabled = available;

      // Switches off the type saved in settings while _drex still refers to the previous drawing,
      // so that drawing's type is reset to None before it is replaced.
      _checkAction(QvxApp.Settings.Maps.NewDrawingType, false);

      var map = QvxApp.MapsManager.ActiveInstance;
      DrawManager drawInmap = (map?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as IMapControlQvx1)?.DrawInMap;
      if (drawInmap != null)
        drawInmap.AppendPoints(false, null);

      // _drex becomes null when the first selected item is not a DrawingEx, and the planner is
      // rebuilt around that value anyway.
      _drex = _selection.MarkExFirstItem as DrawingEx;
      
      _planner = new DrawingPlanningControl(_drex);
    }
    DrawingEx _drex;
    ITourPlanner _planner;
    Selection _selection;//old selection
  }
}
