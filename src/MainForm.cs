/*
 * Shows a SudokuBoard in a window and turns menu clicks, key presses and mouse clicks into calls
 * on that board. After every change to the board or the selected cell, ShowBoard refreshes the
 * status bar and invalidates the grid, and grid_Paint then draws from the board's current state.
 * The board field is read afresh on each event because New replaces the whole object. The
 * selection is a plain Point that Undo and Redo receive by ref, so the board can move it back to
 * the cell that changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SudokuChampion
{
	/// <summary>
	/// The main window: owns a SudokuBoard, paints it, keeps the selected cell and joins the
	/// menus, keys and mouse to the board.
	/// </summary>
	class MainForm : Form
	{
		/// <summary>
		/// Pixels per cell; the grid is 9 * 52 = 468 pixels square, plus the margin on both sides.
		/// </summary>
		internal const int cellsize = 52;

		/// <summary>
		/// Room around the grid, so that its thick outer lines show whole.
		/// </summary>
		private const int margin = 2;

		/// <summary>
		/// Replaced outright by New, so no handler may keep its own copy.
		/// </summary>
		internal SudokuBoard board;

		/// <summary>
		/// Selected cell as column X, row Y, the board's own [column, row] order.
		/// </summary>
		internal Point selected;

		internal PictureBox grid;
		internal ToolStripMenuItem newItem;
		internal ToolStripMenuItem emptyItem;
		internal ToolStripMenuItem hintItem;
		internal ToolStripMenuItem undoItem;
		internal ToolStripMenuItem redoItem;
		private ToolStripMenuItem pencilmarksItem;
		private ToolStripStatusLabel statuslabel;
		private ToolStripStatusLabel mustbelabel;

		public MainForm()
		{
			board = new SudokuBoard();
			Text = "Sudoku";
			Icon = Properties.Resources.PencilIcon;
			grid = new PictureBox();
			grid.Dock = DockStyle.Fill;
			grid.BackColor = Color.White;
			grid.Paint += new PaintEventHandler(grid_Paint);
			grid.MouseDown += new MouseEventHandler(grid_MouseDown);

			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem file = new ToolStripMenuItem("&File");
			newItem = new ToolStripMenuItem("&New", null, new EventHandler(newItem_Click));
			emptyItem = new ToolStripMenuItem("&Empty", null, new EventHandler(emptyItem_Click));
			file.DropDownItems.Add(newItem);
			file.DropDownItems.Add(emptyItem);
			file.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, new EventHandler(openItem_Click)));
			file.DropDownItems.Add(new ToolStripMenuItem("&Save...", null, new EventHandler(saveItem_Click)));
			file.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, new EventHandler(exitItem_Click)));
			ToolStripMenuItem edit = new ToolStripMenuItem("&Edit");
			undoItem = new ToolStripMenuItem("&Undo", null, new EventHandler(undoItem_Click));
			undoItem.ShortcutKeys = Keys.Control | Keys.Z;
			redoItem = new ToolStripMenuItem("&Redo", null, new EventHandler(redoItem_Click));
			redoItem.ShortcutKeys = Keys.Control | Keys.Y;
			edit.DropDownItems.Add(undoItem);
			edit.DropDownItems.Add(redoItem);
			ToolStripMenuItem puzzle = new ToolStripMenuItem("&Puzzle");
			puzzle.DropDownItems.Add(new ToolStripMenuItem("&Check", null, new EventHandler(checkItem_Click)));
			hintItem = new ToolStripMenuItem("&Hint", null, new EventHandler(hintItem_Click));
			puzzle.DropDownItems.Add(hintItem);
			puzzle.DropDownItems.Add(new ToolStripMenuItem("&Solve", null, new EventHandler(solveItem_Click)));
			puzzle.DropDownItems.Add(new ToolStripMenuItem("Count s&olutions", null, new EventHandler(countItem_Click)));
			ToolStripMenuItem view = new ToolStripMenuItem("&View");
			pencilmarksItem = new ToolStripMenuItem("&Pencilmarks");
			pencilmarksItem.CheckOnClick = true;
			pencilmarksItem.CheckedChanged += new EventHandler(pencilmarksItem_CheckedChanged);
			view.DropDownItems.Add(pencilmarksItem);
			menu.Items.Add(file);
			menu.Items.Add(edit);
			menu.Items.Add(puzzle);
			menu.Items.Add(view);

			// Two lines: the counts, then the forced digit with its reasons.
			StatusStrip status = new StatusStrip();
			// Stacking the labels puts one above the other, and turning AutoSize off lets the
			// height set below hold two text lines plus 12 pixels of padding.
			status.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
			status.AutoSize = false;
			status.Height = 2 * status.Font.Height + 12;
			statuslabel = new ToolStripStatusLabel();
			mustbelabel = new ToolStripStatusLabel();
			status.Items.Add(statuslabel);
			status.Items.Add(mustbelabel);

			// The grid is added first, so that it fills what the menu and status bar leave.
			Controls.Add(grid);
			Controls.Add(menu);
			Controls.Add(status);
			MainMenuStrip = menu;
			// Needs both status labels to exist already, because it writes to them.
			ShowBoard();
			// With cellsize 52 and margin 2 the client width is 9 * 52 + 2 * 2 = 472; the height
			// adds the menu and status bar to the same 472.
			ClientSize = new Size(9 * cellsize + 2 * margin, 9 * cellsize + 2 * margin + menu.Height + status.Height);
		}

		/// <summary>
		/// Repaints the board and renews the status bar after any change of the board or the
		/// selection.
		/// </summary>
		private void ShowBoard()
		{
			int i = selected.X;
			int j = selected.Y;
			statuslabel.Text = "Givens: " + board.CountGivens();
			mustbelabel.Text = "";
			// A value of 0 means empty, and only empty cells get a candidate count and a
			// forced-digit line.
			if (board.GetCell(i, j) == 0)
			{
				statuslabel.Text += "   Candidates: " + board.GetRemainingPossibilitiesNum(i, j);
				int mustbe = board.GetMustbe(i, j);
				if (mustbe != 0)
				{
					mustbelabel.Text = "Must be " + mustbe + ":" + MustbeReasons(board.GetMustbeReason(i, j));
				}
			}
			grid.Invalidate();
		}

		/// <summary>
		/// The SudokuConstants reason flags in words; several can be set at once.
		/// </summary>
		private static string MustbeReasons(int reason)
		{
			string text = "";
			if ((reason & SudokuConstants.mustbe_only) != 0)
			{
				text = " only candidate;";
			}
			string places = "";
			if ((reason & SudokuConstants.mustbe_row) != 0)
			{
				places += " row,";
			}
			if ((reason & SudokuConstants.mustbe_column) != 0)
			{
				places += " column,";
			}
			if ((reason & SudokuConstants.mustbe_block) != 0)
			{
				places += " block,";
			}
			if (places != "")
			{
				text += " only place in" + places;
			}
			// For mustbe_only | mustbe_row this builds " only candidate; only place in row," and
			// the trim drops the last comma; with mustbe_only alone the trailing semicolon goes.
			return text.TrimEnd(';', ',');
		}

		private void grid_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// Shifting by the margin keeps the 3-pixel outer lines drawn at 0 and 9 * cellsize
			// from being cut at the edge; grid_MouseDown subtracts the same margin.
			g.TranslateTransform(margin, margin);
			// Painted first so the digits and grid lines land on top of the highlight.
			g.FillRectangle(Brushes.LightSkyBlue, selected.X * cellsize, selected.Y * cellsize, cellsize, cellsize);
			// Pixel units keep the digits sized to the 52-pixel cell; the 10-pixel mark font fits
			// a third of a cell, about 17 pixels.
			using (Font givenfont = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold, GraphicsUnit.Pixel))
			using (Font enteredfont = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Regular, GraphicsUnit.Pixel))
			using (Font markfont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular, GraphicsUnit.Pixel))
			using (StringFormat centered = new StringFormat())
			{
				centered.Alignment = StringAlignment.Center;
				centered.LineAlignment = StringAlignment.Center;
				// i is the column and j the row, the same order the board's arrays use.
				for (int i = 0; i < 9; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						int value = board.GetCell(i, j);
						RectangleF cell = new RectangleF(i * cellsize, j * cellsize, cellsize, cellsize);
						if (value == 0)
						{
							if (pencilmarksItem.Checked)
							{
								DrawPencilmarks(g, markfont, centered, i, j);
							}
						}
						else if (board.isfixed[i, j] == 1)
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
				// Runs k from 0 to 9 inclusive, giving ten lines each way; k = 0, 3, 6 and 9 use
				// the thick pen, making the outer frame and the block borders.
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

		/// <summary>
		/// Draws an empty cell's candidates small, digit d at place d - 1 of a 3x3 pattern; a
		/// forced digit in red.
		/// </summary>
		private void DrawPencilmarks(Graphics g, Font markfont, StringFormat centered, int i, int j)
		{
			// Bit d of the mask stands for candidate d, and bit 0 is not used; a mask of 1 << 9
			// leaves only 9.
			int mask = board.GetRemainingPossibleNumbers(i, j);
			int mustbe = board.GetMustbe(i, j);
			float size = cellsize / 3f;
			for (int d = 1; d < 10; d++)
			{
				if ((mask & (1 << d)) != 0)
				{
					// For d = 5 the place is column (4 % 3) = 1, row (4 / 3) = 1, the middle
					// third; d = 9 goes bottom right.
					RectangleF place = new RectangleF(i * cellsize + ((d - 1) % 3) * size, j * cellsize + ((d - 1) / 3) * size, size, size);
					Brush brush = Brushes.Gray;
					if (d == mustbe)
					{
						brush = Brushes.Red;
					}
					g.DrawString(d.ToString(), markfont, brush, place, centered);
				}
			}
		}

		private void grid_MouseDown(object sender, MouseEventArgs e)
		{
			// C# integer division truncates toward zero, so a click at e.X = 1 gives (1 - 2) / 52
			// = 0 and still selects column 0; a click at e.X = 480 gives 9 and is refused below.
			int i = (e.X - margin) / cellsize;
			int j = (e.Y - margin) / cellsize;
			if (i >= 0 && i < 9 && j >= 0 && j < 9)
			{
				selected = new Point(i, j);
				ShowBoard();
			}
		}

		/// <summary>
		/// Arrow keys move the selection; 1 to 9 enter a digit, and 0, Delete and Backspace clear
		/// the selected cell, unless it is a given. Other keys go on to the menus.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// keyData carries the modifier bits, so Ctrl+Z falls outside every range here and
			// reaches base, where the Undo shortcut fires.
			int digit = -1;
			if (keyData >= Keys.D0 && keyData <= Keys.D9)
			{
				digit = keyData - Keys.D0;
			}
			else if (keyData >= Keys.NumPad0 && keyData <= Keys.NumPad9)
			{
				digit = keyData - Keys.NumPad0;
			}
			else if (keyData == Keys.Delete || keyData == Keys.Back)
			{
				digit = 0;
			}
			else if (keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down)
			{
				MoveSelection(keyData);
				return true;
			}
			else
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}
			// A key pressed on a given is still swallowed by the return below but leaves the cell
			// alone.
			if (board.isfixed[selected.X, selected.Y] != 1)
			{
				board.SetCell(selected.X, selected.Y, digit);
				ShowBoard();
				// The message appears only when the board reports itself solved and has no
				// repeated digit.
				if (board.solved == 1 && board.IsCorrect())
				{
					MessageBox.Show("The sudoku is solved.");
				}
			}
			return true;
		}

		private void MoveSelection(Keys key)
		{
			if (key == Keys.Left)
			{
				// The selection is clamped to 0..8 and does not wrap; Left at column 0 stays at 0.
				selected.X = Math.Max(selected.X - 1, 0);
			}
			else if (key == Keys.Right)
			{
				selected.X = Math.Min(selected.X + 1, 8);
			}
			else if (key == Keys.Up)
			{
				selected.Y = Math.Max(selected.Y - 1, 0);
			}
			else
			{
				selected.Y = Math.Min(selected.Y + 1, 8);
			}
			ShowBoard();
		}

		private void undoItem_Click(object sender, EventArgs e)
		{
			// Passing selected by ref lets the board put the selection back on the undone cell,
			// which the tests check.
			board.Undo(ref selected);
			ShowBoard();
		}

		private void redoItem_Click(object sender, EventArgs e)
		{
			board.Redo(ref selected);
			ShowBoard();
		}

		/// <summary>
		/// Says so when a digit repeats in a row, column or block; with such a repeat a search
		/// would not end.
		/// </summary>
		private bool ShowErrors()
		{
			// Returns true once it has shown the message, so Check, Solve and Count stop before
			// working on a faulty grid.
			if (board.IsCorrect())
			{
				return false;
			}
			MessageBox.Show("The sudoku has errors.");
			return true;
		}

		private void checkItem_Click(object sender, EventArgs e)
		{
			if (ShowErrors())
			{
				return;
			}
			if (board.solved == 1)
			{
				MessageBox.Show("The sudoku is solved.");
			}
			else
			{
				MessageBox.Show("No errors so far.");
			}
		}

		private void hintItem_Click(object sender, EventArgs e)
		{
			// ShowBoard clears mustbelabel, so the refusal text has to be written after it.
			bool resolved = board.ResolveCell(selected.X, selected.Y);
			ShowBoard();
			if (!resolved)
			{
				mustbelabel.Text = "This cell has no single answer yet.";
			}
		}

		private void solveItem_Click(object sender, EventArgs e)
		{
			if (ShowErrors())
			{
				return;
			}
			// ShowBoard runs whatever Solve returns, so the window shows the board as Solve left
			// it.
			if (board.Solve() == 0)
			{
				MessageBox.Show("The sudoku has no solution.");
			}
			ShowBoard();
		}

		private void countItem_Click(object sender, EventArgs e)
		{
			if (ShowErrors())
			{
				return;
			}
			int count = board.CountSolutions(true);
			// The search stops past 100 solutions.
			if (count > 100)
			{
				MessageBox.Show("Solutions: more than 100");
			}
			else
			{
				MessageBox.Show("Solutions: " + count);
			}
		}

		private void newItem_Click(object sender, EventArgs e)
		{
			// The selection is kept, and the tests expect the fresh board to hold a correct puzzle
			// with one solution.
			board = new SudokuBoard();
			ShowBoard();
		}

		private void emptyItem_Click(object sender, EventArgs e)
		{
			board.Empty();
			ShowBoard();
		}

		private void openItem_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					// The selection carries over to the opened grid.
					board.Open(dialog.FileName);
					ShowBoard();
				}
			}
		}

		private void saveItem_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					board.Save(dialog.FileName);
				}
			}
		}

		private void exitItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void pencilmarksItem_CheckedChanged(object sender, EventArgs e)
		{
			// Only the grid depends on this setting, so a repaint is enough and the status bar
			// stays as it is.
			grid.Invalidate();
		}
	}
}
