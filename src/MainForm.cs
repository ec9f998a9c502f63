using System;
using System.Drawing;
using System.Windows.Forms;

namespace SudokuChampion
{
	/// <summary>
	/// The main window: owns a SudokuBoard, paints it and keeps the selected cell.
	/// </summary>
	class MainForm : Form
	{
		private const int cellsize = 40;

		/// <summary>
		/// Room around the grid, so that its thick outer lines show whole.
		/// </summary>
		private const int margin = 2;

		internal SudokuBoard board;

		/// <summary>
		/// Selected cell as column X, row Y, the board's own [column, row] order.
		/// </summary>
		internal Point selected;

		internal PictureBox grid;

		public MainForm()
		{
			board = new SudokuBoard();
			Text = "Sudoku";
			Icon = Properties.Resources.PencilIcon;
			grid = new PictureBox();
			grid.Dock = DockStyle.Fill;
			grid.BackColor = Color.White;
			grid.Paint += new PaintEventHandler(grid_Paint);
			Controls.Add(grid);
			ClientSize = new Size(9 * cellsize + 2 * margin, 9 * cellsize + 2 * margin);
		}

		/// <summary>
		/// Repaints the board after any change of the board or the selection.
		/// </summary>
		private void ShowBoard()
		{
			grid.Invalidate();
		}

		private void grid_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.TranslateTransform(margin, margin);
			g.FillRectangle(Brushes.LightSkyBlue, selected.X * cellsize, selected.Y * cellsize, cellsize, cellsize);
			using (Font givenfont = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold, GraphicsUnit.Pixel))
			using (Font enteredfont = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Regular, GraphicsUnit.Pixel))
			using (StringFormat centered = new StringFormat())
			{
				centered.Alignment = StringAlignment.Center;
				centered.LineAlignment = StringAlignment.Center;
				for (int i = 0; i < 9; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						int value = board.GetCell(i, j);
						RectangleF cell = new RectangleF(i * cellsize, j * cellsize, cellsize, cellsize);
						if (value == 0)
						{
							continue;
						}
						if (board.isfixed[i, j] == 1)
						{
							g.DrawString(value.ToString(), givenfont, Brushes.Black, cell, centered);
						}
						else
						{
							g.DrawString(value.ToString(), enteredfont, Brushes.Blue, cell, centered);
						}
					}
				}
			}
			// Thin lines between cells, thick ones between the 3x3 blocks.
			using (Pen thick = new Pen(Color.Black, 3))
			{
				for (int k = 0; k <= 9; k++)
				{
					Pen pen = Pens.Gray;
					if (k % 3 == 0)
					{
						pen = thick;
					}
					g.DrawLine(pen, k * cellsize, 0, k * cellsize, 9 * cellsize);
					g.DrawLine(pen, 0, k * cellsize, 9 * cellsize, k * cellsize);
				}
			}
		}
	}
}
