using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SudokuChampion.Tests
{
	/// <summary>
	/// The main window as the program starts it; needs a display (xvfb-run).
	/// </summary>
	public class MainFormTests
	{
		[Fact]
		public void WindowOpensWithIconAndPaintsItsBoard()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Application.DoEvents();
				Assert.True(form.Visible);
				Assert.Equal(16, form.Icon.Width);
				Point given = FindCell(form.board, true);
				Point empty = FindCell(form.board, false);
				using (Bitmap shot = new Bitmap(form.grid.Width, form.grid.Height))
				{
					form.grid.DrawToBitmap(shot, new Rectangle(0, 0, shot.Width, shot.Height));
					Assert.True(HasInk(shot, given));
					Assert.False(HasInk(shot, empty));
				}
			}
		}

		[Fact]
		public void ArrowsAndDigitKeyEnterIntoSelectedCellAndUndoTakesItOut()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Point empty = FindCell(form.board, false);
				for (int k = 0; k < empty.X; k++)
				{
					Press(form, Keys.Right);
				}
				for (int k = 0; k < empty.Y; k++)
				{
					Press(form, Keys.Down);
				}
				Assert.Equal(empty, form.selected);
				Press(form, Keys.D5);
				Assert.Equal(5, form.board.GetCell(empty.X, empty.Y));
				form.selected = new Point((empty.X + 1) % 9, empty.Y);
				form.undoItem.PerformClick();
				Assert.Equal(0, form.board.GetCell(empty.X, empty.Y));
				Assert.Equal(empty, form.selected);
				form.redoItem.PerformClick();
				Assert.Equal(5, form.board.GetCell(empty.X, empty.Y));
			}
		}

		[Fact]
		public void GivenRefusesKey()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Point given = FindCell(form.board, true);
				int value = form.board.GetCell(given.X, given.Y);
				form.selected = given;
				Press(form, Keys.Delete);
				Assert.Equal(value, form.board.GetCell(given.X, given.Y));
			}
		}

		/// <summary>
		/// Hands a key press to the window as the message loop does.
		/// </summary>
		private static void Press(MainForm form, Keys key)
		{
			Message msg = Message.Create(form.Handle, 0x100, new IntPtr((int)key), IntPtr.Zero);
			form.PreProcessMessage(ref msg);
		}

		/// <summary>
		/// First cell, row by row, that is a given or that is empty.
		/// </summary>
		internal static Point FindCell(SudokuBoard board, bool given)
		{
			for (int j = 0; j < 9; j++)
			{
				for (int i = 0; i < 9; i++)
				{
					if ((board.isfixed[i, j] == 1) == given && (given || board.GetCell(i, j) == 0))
					{
						return new Point(i, j);
					}
				}
			}
			return new Point(-1, -1);
		}

		/// <summary>
		/// Whether the inside of a cell holds dark pixels, as a drawn digit makes.
		/// </summary>
		private static bool HasInk(Bitmap shot, Point cell)
		{
			for (int x = 10; x < 32; x++)
			{
				for (int y = 10; y < 32; y++)
				{
					if (shot.GetPixel(cell.X * 40 + x, cell.Y * 40 + y).GetBrightness() < 0.3f)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
