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
