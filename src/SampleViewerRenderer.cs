#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for SampleViewerRenderer.
	/// </summary>
	public class SampleViewerRenderer
	{
		public SampleViewerRenderer()
		{
			_Bounds = Rectangle.Empty;
		}

		private Rectangle _Bounds;
		public Rectangle Bounds
		{
			get { return _Bounds; }
			// Only the size is kept, so the location stays at the origin set in the constructor
			// and all painting starts at (0,0).
			set { _Bounds.Size = value.Size; } // only set the size
		}

		private ColorCollection _Colors;
		public ColorCollection Colors
		{
			get { return _Colors; }
			set { _Colors = value; }
		}

		/// <summary>
		/// Paints three nested rings of four corner squares, using colours 0-3, 4-7 and 8-11 from
		/// the outside in.
		/// </summary>
		private void PaintDiagonalSteps(Graphics aGraphics, int aMinimumSize, int aSquareSize)
		{
			Rectangle bounds = new Rectangle(0, 0, aMinimumSize, aMinimumSize);

			// With minimumSize 90 and squareSize 15, the rings are 90, 60 and 30 wide. The last
			// ring is exactly two squares wide, so its corners touch.
			for (int i = 0; i < 3; i++)
			{
				PaintSquareSample(aGraphics, (i * 4), bounds, aSquareSize);
				// Shrinks the bounds by one square on every side, so the next ring sits just
				// inside the previous one.
				bounds.Inflate(-aSquareSize, -aSquareSize);
			} // for each increasingly 4 sample

		} // PaintDiagonalSteps()

		/// <summary>
		/// Paints colours 12-15 as single squares halfway along the edges of the area.
		/// </summary>
		private void PaintOuterMidPoints(Graphics aGraphics, int aMinimumSize, int aSquareSize)
		{
			// 2.5 squares for the outer mid-points
			int mainOffset = (int)Math.Ceiling(2.5 * aSquareSize);
			// The offset is rounded up, so with squareSize 15 the value 37.5 becomes 38.
			int crossOffset = (int)Math.Ceiling(2.5 * aSquareSize);
			
			// 5 squares again, for the aligned squares
			int mainOffset2 = aSquareSize * 5;
			// With squareSize 15 this is 75, one square in from the far edge of a 90 wide area.
			int crossOffset2 = aSquareSize * 5;

			// first sample is the top mid-point
            using (Brush brush = new SolidBrush(Colors[12]))
			{
				aGraphics.FillRectangle(brush, mainOffset, Bounds.Top, aSquareSize, aSquareSize);
			}

			// second sample is the opposite mid-point, either horizontal or vertical
            using (Brush brush = new SolidBrush(Colors[13]))
			{
				aGraphics.FillRectangle(brush, mainOffset2, crossOffset, aSquareSize, aSquareSize);
			}

			// third sample is the first again, but against the bottom outer-line
            using (Brush brush = new SolidBrush(Colors[14]))
			{
				aGraphics.FillRectangle(brush, mainOffset, crossOffset2, aSquareSize, aSquareSize);
			}

			// fourth and last sample is same as the second, but against that edge
			using (Brush brush = new SolidBrush(Colors[15]))
			{
				aGraphics.FillRectangle(brush, 0, crossOffset, aSquareSize, aSquareSize);
			}

		} // PaintOuterMidPoints()

		/// <summary>
		/// The four colours go clockwise from top-left: top-left, top-right, bottom-right,
		/// bottom-left.
		/// </summary>
		private void PaintSquareSample(Graphics aGraphics, int aStartingIndex, Rectangle aSquareSampleBounds, int aSquareSize)
		{
			for (int i = 0; i < 4; i++)
			{
				// The caller passes 0, 4 or 8, so the index here stays between 0 and 11.
				int index = aStartingIndex + i;
				Color color = Colors[index];

				Brush brush = new SolidBrush(color);

				Point start = Point.Empty;

				// paint 4 sample aSquareSizes, rotating from 0 in each loop
				switch (i)
				{
					case 0:
						start = aSquareSampleBounds.Location;
						break;

					// Right and Bottom lie one past the last pixel, so the square is pulled back
					// by its own size to stay inside the bounds.
					case 1:
						// - squareSize to account for extent
						start = new Point (aSquareSampleBounds.Right - aSquareSize, aSquareSampleBounds.Top);
						break;

					case 2:
						start = new Point (aSquareSampleBounds.Right - aSquareSize, aSquareSampleBounds.Bottom - aSquareSize);
						break;

					case 3:
						start = new Point (aSquareSampleBounds.Left, aSquareSampleBounds.Bottom - aSquareSize);
						break;
				} // switch

				aGraphics.FillRectangle(brush, start.X, start.Y, aSquareSize, aSquareSize);
				brush.Dispose();

			} // for each of 4 samples

		} // PaintSquareSample()

		/// <summary>
		/// If there are not exactly 16 colours, only the white background is drawn.
		/// </summary>
		public void Paint(Graphics aGraphics)
		{
			// hide edge artifacts from JPEGs being imaged
			aGraphics.FillRectangle(Brushes.White, Bounds);

			// The index math reads colours 0-15, so any other count is skipped to avoid indexing
			// out of range.
			if (Colors != null && Colors.Count == 16)
			{
				int minimumSize = Math.Min(Bounds.Width, Bounds.Height);
				// Integer division: 90 gives 15, and anything under 6 gives 0, which paints
				// nothing visible.
				int squareSize = minimumSize / 6;

				// The diagonal steps use indices 0-11 and the mid-points use 12-15, so the two
				// calls together cover all 16 colours.
				PaintDiagonalSteps(aGraphics, minimumSize, squareSize);
				PaintOuterMidPoints(aGraphics, minimumSize, squareSize);

			} // if we have valid colors

		} // Paint()

	} // class SampleViewerRenderer

} // UITestingFramework
