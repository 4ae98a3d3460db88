/*
 * Shows and edits metadata for the photos in the details control's selection: folder, file name,
 * tags and EXIF text. The page content is built on demand. Refresh fills each textbox with the
 * distinct values found across the selection. Editing the folder, file or tags fields asks the
 * details control to save, which later runs SaveChanges to copy tag and folder text back onto
 * every selected photo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{




public class PhotoMetaControl : LazyTabPage, IDetails
{
	LabelTextbox                txtDrive
	        ,txtPath
	        ,txtFile
	        ,txtTags
	        ;
	LinkButton                  btnShowOnDisc
	        ;
	
    LabelTextbox txtExif;
	Label lblComment;
	DetailsControl _details;




    //-------

    public PhotoMetaControl(DetailsControl d)
    {
		_details = d;
		
		_isScrollable = false;
		Text = AppResources.Info;
		
		// The textbox fields stay null until CreateContent runs, so Refresh and SaveChanges return
		// early while NeedLazyLoad is set.
		CreateContentFunc = CreateContent;
    }

    //-------

	Control CreateContent()
	{
		int labelWidth = 50;

		txtPath = new LabelTextbox(AppResources.TextDbFolder, "", labelWidth, 0, false, true, "");
		txtPath.OnNewValue += OnTextValueChanged;

		txtFile = new LabelTextbox(AppResources.MenuFile, "", labelWidth, 0, false, false, "");
		txtFile.OnNewValue += OnTextValueChanged;

		btnShowOnDisc = new LinkButton { Text = AppResources.TextShowOnDisc };
		btnShowOnDisc.Click += OnShowOnDiscClick;

		var fileRow = StandardLayouts.CenterVertical(new object[] {
			new StackLayoutItem(txtFile, HorizontalAlignment.Stretch, false),
			btnShowOnDisc
		});

		txtTags = new LabelTextbox("", "", labelWidth, 0, false, true, "");
		txtTags.OnNewValue += OnTextValueChanged;

		// The EXIF box gets no change handler, and SaveChanges never reads it.
		txtExif = new LabelTextbox("", "", 0, 0, true, false, "");

		lblComment = new Label { Text = "" };

		return StandardLayouts.VerticalMargin(new object[] {
			new StackLayoutItem(txtPath,  HorizontalAlignment.Stretch, false),
			new StackLayoutItem(fileRow,  HorizontalAlignment.Stretch, false),
			new StackLayoutItem(txtTags,  HorizontalAlignment.Stretch, false),
			lblComment,
			new StackLayoutItem(txtExif,  HorizontalAlignment.Stretch, true)
		});
	}

	void OnShowOnDiscClick(object _, EventArgs __)
	{
		// Only the first marked item is used, even when several photos are selected.
		var ph = _details._selection.MarkFirstItem as Photo;
		var fn = ph.PathFile;
		QvxApp.CommandManager.ShowOnDisc(fn);
	}
	
	void OnControlChanged(Control _)
	{
		_details.Save(true, true);
	}


	void OnTextChanged(TextControl _)
	{
		_details.Save(true, true);
	}
	
	void OnTextValueChanged(TextControl _)
	{
		// Passes false as the second Save argument, where the other two handlers pass true.
		_details.Save(true, false);
	}
    //-------



	List<Command> IDetails.ToolbarCommands{ get { return new List<Command>{ }; } }



	internal override void LazyLoad ()
	{
		base.LazyLoad ();
		Refresh();
	}
	public void Refresh()
	{
		if(NeedLazyLoad) return;

		// Distinct collapses equal values. For example, three photos in one folder give a
		// one-element list, and photos from two folders give two elements.
		var dbPath = _details._selection.Select(s=>(s.Mark as Photo).Path)                           .Distinct().ToList();
		txtPath.SetValue(dbPath);

		var paths  = _details._selection.Select(s=>(s.Mark as Photo).Filename)                       .Distinct().ToList();
		txtFile.SetValue(paths);

		var tags   = _details._selection.Select(((LanraVia.Db.IMarkEx s) => (string) (s.Mark as LanraVia.Db.Photo).Tags)).Distinct().ToList();
		txtTags.SetValue(tags);
		
		// Runs before the Exif values are read below.
		_details._selection.MakeSureExif();

		var exifs  = _details._selection.Select(s=>(s.Mark as Photo).Exif)                           .Distinct().ToList();
		txtExif.SetValue(exifs);
	}

	public void SaveChanges (ref WhatsChanging whatsChanging)
	{
		if(NeedLazyLoad) return;

		for (int i = 0; i<_details._selection.Count; ++i)
		{
			var ph = (_details._selection[i].Mark as Photo);

			// Every selected photo gets the same text. File name edits are not written back here.
			if (txtTags.HasValue) ph.Tags = txtTags.Text;
			if (txtPath.HasValue) ph.Path = txtPath.Text;
		}
	}

}
}
