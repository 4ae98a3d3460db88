/*
 * Holds the coordinate-system, general-unit, area-unit and two grid settings, and builds the Eto
 * panel that edits them. Each picker, stepper and color control gets this object or a GridSettings
 * plus a property name string. Changes run a shared async action: it reinitializes
 * Coordinatesystems or Units when needed and then awaits the command manager's update after a
 * units change. Each grid panel pairs a width stepper with a factor picker that is enabled only
 * while the width is 0.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Localization;
using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace BelviVo.Settings {
  public class UnitsSettings {
    eCoordinatesystem cu;

    /// <summary>
    /// GetControl passes this property's name as the string "CoordinateUnits", so renaming it means
    /// changing that string too; the same holds for GeneralUnits and AreaUnits.
    /// </summary>
    public eCoordinatesystem CoordinateUnits {
      get => cu;
      set {
        cu = value;
      }
    }

    eUnits gu;

    public eUnits GeneralUnits {
      get => gu;
      set {
        gu = value;
      }
    }

    eUnits au;

    public eUnits AreaUnits {
      get => au;
      set {
        au = value;
      }
    }

    GridSettings dg;

    public GridSettings DegreeGrid {
      get => dg;
      set {
        dg = value;
      }
    }

    GridSettings mg;

    public GridSettings MeterGrid {
      get => mg;
      set {
        mg = value;
      }
    }

    /// <summary>
    /// The coordinate system keeps the enum default, the degree grid starts black and the meter
    /// grid starts blue.
    /// </summary>
    public UnitsSettings() {
      gu = (eUnits) 272418;
      au = eUnits.Hectare;
      GridSettings c = new GridSettings {Unit = eGridUnit.Degree};
      c.Color = HelperX.ColorBlack;
      DegreeGrid = c;
      GridSettings m = new GridSettings();
      m.Unit = eGridUnit.Meter;
      m.Color = HelperX.ColorBlue;
      MeterGrid = m;
    }

    public Control GetControl() {
      int num1 = 120;
      int num2 = 80 * 2;
      // All three pickers share this action and branch on the new value's runtime type. A
      // coordinate system calls Coordinatesystems.Init, and any eUnits calls Units.Init, whether
      // it comes from the general picker or the area picker. The callers don't wait on the async
      // lambda.
      Action<object, object> action = async (s, v) => {
        if (v is eCoordinatesystem)
          Coordinatesystems.Init((eCoordinatesystem) v);
        else if (v is eUnits)
          Units.Init((eUnits) v);
        await QvxApp.CommandManager.UpdateAfterUnitsChange();
      };
      var control3 =
        new PickerSettingControl<eCoordinatesystem>(AppResources.SelectCoordinateSystems, this, "CoordinateUnits",
          new List<eCoordinatesystem> {
            eCoordinatesystem.Bundesmeldenetz,
            eCoordinatesystem.Rest,
            eCoordinatesystem.WGS84,
            eCoordinatesystem.WGS84_Pseudomercator,
            eCoordinatesystem.GK_Potsdam,
            eCoordinatesystem.GK_Hermannskogel,
            eCoordinatesystem.GK_M31,
            eCoordinatesystem.GK_M34,
            eCoordinatesystem.GK_M28,
            eCoordinatesystem.GK_M37
          }, null, 0, num1, num2, action);
      // The general-unit choices are enum values cast from numbers; the first also matches the
      // default set in the constructor.
      var units1 = new PickerSettingControl<eUnits>(AppResources.SettingUnits, this, "GeneralUnits",
        new List<eUnits> {
          (eUnits) 272418,
          (eUnits) 272656,
          (eUnits) 272520
        }, null, 0, num1, num2, action);
      var control2 = new PickerSettingControl<eUnits>(AppResources.TextArea, this, "AreaUnits",
        new List<eUnits> {
          eUnits.SquareMeter,
          eUnits.SquareKm,
          eUnits.Hectare,
          eUnits.SquareMile
        }, null, 0, num1, num2, action);
      // The panel stacks the coordinate, general and area pickers, then the degree grid group and
      // the meter grid group, on a light yellow background.
      return StandardLayouts.VerticalMargin(
        control3,
        units1,
        control2,
        GetGridSettingPanel(DegreeGrid),
        GetGridSettingPanel(MeterGrid), Padding.Empty,
        Colors.LightYellow);
    }

    public Control GetGridSettingPanel(GridSettings g) {
      UnitsSettings.GridSettingsChanger settingchanger = new UnitsSettings.GridSettingsChanger();
      settingchanger.settings = g;
      // This runs after a change to width, color or factor, so the factor picker's enabled state
      // always follows the current Width.
      Action<object, object> action = async (s, v) => {
        await QvxApp.CommandManager.UpdateAfterUnitsChange();
        // The stepper writes Width and the picker writes Factor; the picker stays enabled only
        // while Width is 0, which selects the automatic width.
        settingchanger.factor.Enabled = settingchanger.settings.Width == 0;
      };
      // A degree grid passes 45, 4 and 1 for the numeric arguments, and a meter grid passes
      // 10000000, 0 and 500.
      NumericStepperSettingControl stepperSettingControl =
        new NumericStepperSettingControl(AppResources.TextWidthAuto, g, "Width", 0,
          g.Unit == eGridUnit.Degree ? 45 : 10000000, g.Unit == eGridUnit.Degree ? 4 : 0,
          g.Unit == eGridUnit.Degree ? 1 : 500, 0, 90, 80) {ValueChangedAction = action};
      var colorSettingControl =
        new ColorSettingControl(AppResources.ParameterColor, g, "Color", 0, 90) {ValueChangedAction = action};
      settingchanger.factor =
        new PickerSettingControl<float>(AppResources.TextWide, g, "Factor", new List<float> {
            2f,
            1f,
            0.5f
          }, new List<string>()
          {
            AppResources.TextFine,
            AppResources.TextNormal,
            AppResources.TextWide
          },
          valueChangedAction: action, doNotInvokeChangedAction: false);
      // The action only runs on a change, so the enabled state has to be set here for the first
      // display.
      settingchanger.factor.Enabled = g.Width == 0;
      Control control1 = StandardLayouts.CenterVertical(
        stepperSettingControl,
        settingchanger.factor, Padding.Empty);
      Control control2 = StandardLayouts.VerticalMargin(control1, colorSettingControl,
        Padding.Empty);
      // The group title joins the grid text with "Degree" or "Meter", based on the grid's unit.
      string str = g.Unit == eGridUnit.Degree ? AppResources.TextDegree : AppResources.TextMeter;
      return new GroupBox() {
        Text = AppResources.TextGrid + "    " + str,
        Content = control2
      };
    }

    /// <summary>
    /// The action closure is created before the factor picker exists. It reaches the picker through
    /// this holder, so the closure sees the picker once it is assigned.
    /// </summary>
    class GridSettingsChanger {
      public GridSettings settings;
      public PickerSettingControl<float> factor;

      public GridSettingsChanger() {}
    }
  }
}
