/*
 * Makes a window resizable by dragging named Border elements of its applied template, one for each
 * edge and corner. The caller passes the template-applied arguments, and their name scope is
 * searched for the borders. Each border found gets a PointerPressed handler that starts a resize
 * drag on the matching edge. A missing border stops the setup with an exception.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using System;

namespace GUI.Services.WindowManipulation;

public static class ResizingManager
{
	/// <summary>
	/// The window's current size becomes its minimum, so it can be enlarged but not shrunk below
	/// the size it has when this runs; for example, an 800 by 600 window can't later be dragged to
	/// 700 wide.
	/// </summary>
	public static void AttachResizeToWindow(Window window, TemplateAppliedEventArgs e)
	{
		//Side Resizing
		window.MinHeight = window.Height;
		window.MinWidth = window.Width;

		//Borders:
		Border? topBorder = e.NameScope.Find<Border>("TopBorder");

		// A missing part throws before the later borders are looked up, and handlers already
		// attached to earlier borders stay in place.
		if (topBorder == null)
		{
			throw new NullReferenceException("TopBorder not found");
		}

		topBorder.PointerPressed += (s, args) =>
		{
			// The press event's arguments are passed along so that the resize drag starts from
			// this pointer press.
			window.BeginResizeDrag(WindowEdge.North, args);
		};

		Border? bottomBorder = e.NameScope.Find<Border>("BottomBorder");

		if (bottomBorder == null)
		{
			throw new NullReferenceException("BottomBorder not found");
		}

		bottomBorder.PointerPressed += (s, args) =>
		{
			window.BeginResizeDrag(WindowEdge.South, args);
		};

		Border? leftBorder = e.NameScope.Find<Border>("LeftBorder");

		if (leftBorder == null)
		{
			throw new NullReferenceException("LeftBorder not found");
		}

		leftBorder.PointerPressed += (s, args) =>
		{
			window.BeginResizeDrag(WindowEdge.West, args);
		};

		Border? rightBorder = e.NameScope.Find<Border>("RightBorder");

		if (rightBorder == null)
		{
			throw new NullReferenceException("RightBorder not found");
		}

		rightBorder.PointerPressed += (s, args) =>
		{
			window.BeginResizeDrag(WindowEdge.East, args);
		};

		//Corners:
		Border? topLeftBorder = e.NameScope.Find<Border>("TopLeftBorder");

		if (topLeftBorder == null)
		{
			throw new NullReferenceException("TopLeftBorder not found");
		}

		topLeftBorder.PointerPressed += (s, args) =>
		{
			window.BeginResizeDrag(WindowEdge.NorthWest, args);
		};

		Border? topRightBorder = e.NameScope.Find<Border>("TopRightBorder");

		if (topRightBorder == null)
		{
			throw new NullReferenceException("TopRightBorder not found");
		}

		topRightBorder.PointerPressed += (s, args) =>
		{
			window.BeginResizeDrag(WindowEdge.NorthEast, args);
		};

		Border? bottomLeftBorder = e.NameScope.Find<Border>("BottomLeftBorder");

		if (bottomLeftBorder == null)
		{
			throw new NullReferenceException("BottomLeftBorder not found");
		}

		bottomLeftBorder.PointerPressed += (s, args) =>
		{
			window.BeginResizeDrag(WindowEdge.SouthWest, args);
		};

		Border? bottomRightBorder = e.NameScope.Find<Border>("BottomRightBorder");

		if (bottomRightBorder == null)
		{
			throw new NullReferenceException("BottomRightBorder not found");
		}

		bottomRightBorder.PointerPressed += (s, args) =>
		{
			window.BeginResizeDrag(WindowEdge.SouthEast, args);
		};
	}
}
