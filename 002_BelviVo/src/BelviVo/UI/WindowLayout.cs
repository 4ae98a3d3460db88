/*
 * Defines two plain settings holders used by the main window layout: one records which content
 * type goes in which position, the other records a window's visibility and bounds.
 */
using System;

namespace BelviVo.UI
{
	public class ContainerContent
	{
		/// <summary>
		/// Type is any string and is not checked here.
		/// </summary>
		private string type;
		private MainWindowLayoutPosition position;

		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
		public MainWindowLayoutPosition Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		public ContainerContent()
		{
		}
	}

	/// <summary>
	/// Until assigned, the bounds are zero and the window is not visible; MainWindowLayout supplies
	/// real defaults.
	/// </summary>
	public class WindowLayout
	{
		private bool visible;
		private int left;
		private int top;
		private int width;
		private int height;
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}
		public int Left
		{
			get
			{
				return left;
			}
			set
			{
				left = value;
			}
		}
		public int Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}
		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		public WindowLayout()
		{
		}
	}
}
