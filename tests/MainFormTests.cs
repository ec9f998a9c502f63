/*
 * Builds the main window as the program would and drives it the way a user does, by pressing keys
 * through Press and clicking menu items with PerformClick. Each test then reads the form's
 * internal board, selection and grid to check the result. FindCell finds suitable cells in
 * whatever puzzle the new board holds, and HasInk checks a rendered image for drawn digits.
 */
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
				// Handles pending messages so that layout and the first paint are done before the
				// form is checked.
				Application.DoEvents();
				Assert.True(form.Visible);
				Assert.Equal(16, form.Icon.Width);
				Point given = FindCell(form.board, true);
				Point empty = FindCell(form.board, false);
				using (Bitmap shot = new Bitmap(form.grid.Width, form.grid.Height))
				{
					// Renders the grid through its Paint handler into the bitmap, margin shift
					// included.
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
				// Selection starts at (0, 0), so X presses of Right and Y presses of Down reach
				// the empty cell.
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
				// Moves the selection away so the test can show that Undo brings it back.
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

		[Fact]
		public void NewMakesCorrectPuzzleWithOneSolution()
		{
			using (MainForm form = new MainForm())
			{
				SudokuBoard first = form.board;
				form.newItem.PerformClick();
				Assert.NotSame(first, form.board);
				Assert.True(form.board.IsCorrect());
				Assert.True(form.board.CountGivens() >= 30);
				Assert.Equal(1, form.board.CountSolutions(true));
			}
		}

		[Fact]
		public void EmptyLeavesNoGivens()
		{
			using (MainForm form = new MainForm())
			{
				form.emptyItem.PerformClick();
				Assert.Equal(0, form.board.CountGivens());
				Assert.Equal(new string('0', 81), form.board.ToString());
			}
		}

		[Fact]
		public void HintFillsForcedCellAndRefusesFilledOne()
		{
			using (MainForm form = new MainForm())
			{
				// Row 0 holds 1 to 8, so cell (8, 0) can only be 9, while (0, 0) already holds 1
				// and must stay unchanged.
				form.board.FromString("12345678" + new string('0', 73));
				form.selected = new Point(8, 0);
				form.hintItem.PerformClick();
				Assert.Equal(9, form.board.GetCell(8, 0));
				form.selected = new Point(0, 0);
				form.hintItem.PerformClick();
				Assert.Equal(1, form.board.GetCell(0, 0));
			}
		}

		/// <summary>
		/// Hands a key press to the window as the message loop does.
		/// </summary>
		private static void Press(MainForm form, Keys key)
		{
			// 0x100 is WM_KEYDOWN; PreProcessMessage hands it to ProcessCmdKey just as the message
			// loop would.
			Message msg = Message.Create(form.Handle, 0x100, new IntPtr((int)key), IntPtr.Zero);
			form.PreProcessMessage(ref msg);
		}

		/// <summary>
		/// First cell, row by row, that is a given or that is empty.
		/// </summary>
		private static Point FindCell(SudokuBoard board, bool given)
		{
			for (int j = 0; j < 9; j++)
			{
				for (int i = 0; i < 9; i++)
				{
					// A given needs isfixed 1; an empty cell needs a value of 0 as well as isfixed
					// other than 1. When nothing matches, the result is (-1, -1).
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
			int size = MainForm.cellsize;
			// With a 52-pixel cell this checks x and y from 13 to 38, well inside the cell and
			// clear of the grid lines. Only dark pixels, with brightness under 0.3, count as ink.
			for (int x = size / 4; x < size * 3 / 4; x++)
			{
				for (int y = size / 4; y < size * 3 / 4; y++)
				{
					if (shot.GetPixel(cell.X * size + x, cell.Y * size + y).GetBrightness() < 0.3f)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
