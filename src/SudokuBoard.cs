using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SudokuChampion
{
	/// <summary>
	/// Summary description for SudokuBoard.
	/// </summary>
	class SudokuBoard
	{
		/// <summary>
		/// One recorded cell change; Undo restores oldvalue and Redo reapplies newvalue at column
		/// i, row j.
		/// </summary>
		private struct undoitem
		{
			public int i;
			public int j;
			public int oldvalue;
			public int newvalue;
		}

		//solution
		private int[,] solution = new int[9, 9];

		//internal board representation
		private int[,] sudoku = new int[9, 9];

		//possible numbers for each field as binary array
		public int[,] isfixed = new int[9, 9];   //fixed=1

		/// <summary>
		/// Indexed [column, row, digit]; slot 0 absorbs writes for empty neighbours, so only digits
		/// 1..9 are read.
		/// </summary>
		public int[,,] possiblenumbers = new int[9, 9, 10];

		//possibilities for every cell: number units remaining: only 0 or 1 is interesting)
		public int[,] possibilities = new int[9, 9];

		/// <summary>
		/// Digit a cell is forced to by the last Update, or 0; mustbereason holds the
		/// SudokuConstants flags OR-ed together.
		/// </summary>
		public int[,] mustbe = new int[9, 9];

		public int[,] mustbereason = new int[9, 9];

		/// <summary>
		/// 1 unless some empty cell has no candidate left; set by every Update.
		/// </summary>
		public int solvable;

		public int solved;

		public int[] count = new int[10];

		/// <summary>
		/// Only reset and incremented as a counter; nothing reads it back.
		/// </summary>
		private int assumptions;
		private int solutions;

		/// <summary>
		/// Cell where the last counting pass found more than one branch leading to a solution;
		/// MakeSolutionUnique fills it next.
		/// </summary>
		private Point disambigue;

		//arbitrary array of undo items
		private undoitem[] undoit = new undoitem[1000];

		//Current index into array above
		private int index;

		//Max index. Important because not every access to undoit
		//is as a result of undo, but the index is reset as a reult
		//of every user access
		private int maxindex;

		/// <summary>
		/// Order matters: undo history is cleared before the pencilmarks are rebuilt, and
		/// uniqueness is forced last because it relies on both.
		/// </summary>
		public SudokuBoard()
		{
			Generate(SudokuConstants.numcells_average);
			ResetUndoArray();
			Update();
			solvable = 1;

			MakeSolutionUnique();
		}

		/// <summary>
		/// Each pass fixes one ambiguous cell to its value from the generated solution, so the
		/// number of givens grows until only one solution remains.
		/// </summary>
		private int MakeSolutionUnique()
		{
			int numsolutions = CountSolutions(false);
			while (numsolutions > 1)
			{
				sudoku[disambigue.X, disambigue.Y] = solution[disambigue.X, disambigue.Y];
				isfixed[disambigue.X, disambigue.Y] = 1;
				numsolutions = CountSolutions(false);
			}
			ResetUndoArray();
			Update();
			return 0;
		}

		private void Generate(int given_cell_num)
		{
			try
			{
				// Finished valid grid; the swaps below keep it valid because they only exchange
				// whole bands, stacks or digits.
				string startsudoku = "561847923379521684428963175613789542794652318852134796935478261146295837287316459";
				Random randomgen = new Random();
				FromString(startsudoku);
				//randomize ;  10 generations are enough
				for (int k = 0; k < 10; k++)
				{
					// Arguments are 0..2, picking bands of three columns; equal arguments leave
					// the grid unchanged.
					FlipColumns(randomgen.Next(0, 3), randomgen.Next(0, 3));
					FlipRows(randomgen.Next(0, 3), randomgen.Next(0, 3));
					// Next(1, 10) yields digits 1..9 because the upper bound is exclusive.
					FlipNumbers(randomgen.Next(1, 10), randomgen.Next(1, 10));
				}

				// Keep the full grid before cells are cleared; MakeSolutionUnique copies values
				// back from it.
				for (int i = 0; i < 9; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						solution[i, j] = sudoku[i, j];
					}
				}

				//remove cells
				int cellcount = 9 * 9; //81

				//clear away 36 cells (4 in each of the 9 blocks)
				for (int s = 0; s < 3; s++)
				{
					for (int t = 0; t < 3; t++)
					{
						int maxclear = 9;
						// Clears four distinct cells per block (9 down to 5), retrying when a
						// random pick is already empty.
						while (maxclear > 5)
						{
							int rx = randomgen.Next(0, 3) + 3 * s;
							int ry = randomgen.Next(0, 3) + 3 * t;
							if (sudoku[rx, ry] != 0)
							{
								cellcount--;
								maxclear--;
								sudoku[rx, ry] = 0;
							}
						}
					}
				}
				// 81 - 36 = 45 cells remain; with 30 requested, 15 more are cleared at random
				// anywhere.
				while (cellcount > given_cell_num)
				{
					int v = randomgen.Next(0, 9);
					int w = randomgen.Next(0, 9);
					if (sudoku[v, w] != 0)
					{
						cellcount--;
						sudoku[v, w] = 0;
					}
				}

				//isfixed array setup
				for (int x = 0; x < 9; x++)
				{
					for (int y = 0; y < 9; y++)
					{
						if (sudoku[x, y] != 0)
						{
							isfixed[x, y] = 1;
						}
						else
						{
							isfixed[x, y] = 0;
						}
					}
				}
			}
			catch
			{
				MessageBox.Show("Sudoku initialization failed");
			}
		}

		public int CountGivens()
		{
			int retval = 0;
			for (int x = 0; x < 9; x++)
			{
				for (int y = 0; y < 9; y++)
				{
					if (isfixed[x, y] == 1)
					{
						retval++;
					}
				}
			}
			return retval;
		}

		/// <summary>		
		/// Reset the sudoku board so it is empty
		/// </summary>
		public void Empty()
		{
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					sudoku[i, j] = 0;
					isfixed[i, j] = 0;
				}
			}
			Update();
			ResetUndoArray();
		}

		/// <summary>
		/// Convert the sudoku to a string
		/// </summary>
		/// <returns>		
		/// A string representation of the sudoku
		/// </returns>
		public override string ToString()
		{
			string result = "";
			for (int j = 0; j < 9; j++)
			{
				for (int i = 0; i < 9; i++)
				{
					result += sudoku[i, j];
				}
			}
			return result;
		}

		/// <summary>
		/// Load a new puzzle from a string
		/// </summary>
		public void FromString(string str)
		{
			int k = 0;
			int i, j;
			int cellcounter = 0;
			// Whitespace is skipped, and any other non-digit or a 0 counts as an empty cell;
			// reading stops after 81 cells.
			for (; (cellcounter < 81) && (k < str.Length); )
			{
				char c = str[k];
				if (Char.IsWhiteSpace(c))
				{
					k++;
				}
				else
				{
					// The text is row by row: cell 10 becomes column 1, row 1.
					i = cellcounter % 9;
					j = cellcounter / 9;
					sudoku[i, j] = 0;
					isfixed[i, j] = 0;
					if (Char.IsDigit(c))
					{
						int val = (int)Char.GetNumericValue(c);
						if (val != 0)
						{
							sudoku[i, j] = val;
							isfixed[i, j] = 1;
						}
					}
					cellcounter++;
					k++;
				}
			}

			// A short input still loads; cells past the end keep their earlier contents.
			if (cellcounter != 81)
			{
				MessageBox.Show("not enough numbers in the file (" + cellcounter + ")");
			}

			Update();
			ResetUndoArray();
		}

		/// <summary>
		/// Return the digit at cell (i,j)
		/// </summary>
		public int GetCell(int i, int j)
		{
			return sudoku[i, j];
		}

		/// <summary>
		/// Set the digit at cell (i, j)
		/// </summary>
		public void SetCell(int i, int j, int value)
		{
			// Records the change and clears any redo tail by setting maxindex to the new position;
			// a full history array is doubled first.
			if (index == undoit.Length)
			{
				Array.Resize(ref undoit, undoit.Length * 2);
			}
			undoit[index].i = i;
			undoit[index].j = j;
			undoit[index].oldvalue = sudoku[i, j];
			undoit[index].newvalue = value;
			index++;
			maxindex = index;
			sudoku[i, j] = value;
			// Uses the partial refresh that recomputes single-place deductions only for this
			// cell's column, row and block.
			Update(i, j, value);
		}

		/// <summary>
		/// Records undo like SetCell but leaves the pencilmarks stale until the caller runs Update.
		/// </summary>
		public void SetCellWithoutUpdate(int i, int j, int value)
		{
			if (index == undoit.Length)
			{
				Array.Resize(ref undoit, undoit.Length * 2);
			}
			undoit[index].i = i;
			undoit[index].j = j;
			undoit[index].oldvalue = sudoku[i, j];
			undoit[index].newvalue = value;
			index++;
			maxindex = index;
			sudoku[i, j] = value;
		}

		public int GetMustbe(int i, int j)
		{
			return mustbe[i, j];
		}

		public int GetMustbeReason(int i, int j)
		{
			return mustbereason[i, j];
		}

		public int GetRemainingPossibilitiesNum(int i, int j)
		{
			return possibilities[i, j];
		}

		/// <summary>
		/// The cell's candidates as a bit mask: bit d is set when digit d can go there.
		/// </summary>
		public int GetRemainingPossibleNumbers(int i, int j)
		{
			int mask = 0;
			for (int d = 1; d < 10; d++)
			{
				if (possiblenumbers[i, j, d] == 1)
				{
					mask |= 1 << d;
				}
			}
			return mask;
		}

		/// <summary>
		/// Is the sudoku in a correct state?
		/// </summary>
		public bool IsCorrect()
		{
			//no duplicates in rows, columns or blocks
			for (int i = 0; i < 9; ++i)
			{
				for (int j = 0; j < 9; ++j)
				{
					if (sudoku[i, j] != 0)
					{
						//in the same column
						for (int k = 0; k < 9; ++k)
						{
							if ((sudoku[i, j] == sudoku[i, k]) && (k != j))
							{
								return false;
							}
						}
						//in the same row
						for (int k = 0; k < 9; ++k)
						{
							if ((sudoku[i, j] == sudoku[k, j]) && (k != i))
							{
								return false;
							}
						}
						//in the same block
						int ii = i - (i % 3);
						// Top-left corner of the 3x3 block: 7 - 7 % 3 = 6.
						int jj = j - (j % 3);
						for (int k = 0; k < 3; ++k)
						{
							for (int l = 0; l < 3; ++l)
							{
								// Skips cells sharing a row or column with (i, j), since the loops
								// above already checked those.
								if ((sudoku[i, j] == sudoku[ii + k, jj + l]) && (i != (ii + k)) && (j != (jj + l)))
								{
									return false;
								}
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Performs magic transformations on the sudoku
		/// </summary>
		private void FlipColumns(int col1, int col2)
		{
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					int temp = sudoku[3 * col1 + i, j];
					sudoku[3 * col1 + i, j] = sudoku[3 * col2 + i, j];
					sudoku[3 * col2 + i, j] = temp;
				}
			}
		}

		/// <summary>
		/// Performs magic transformations on the sudoku
		/// </summary>
		private void FlipRows(int row1, int row2)
		{
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					int temp = sudoku[i, 3 * row1 + j];
					sudoku[i, 3 * row1 + j] = sudoku[i, 3 * row2 + j];
					sudoku[i, 3 * row2 + j] = temp;
				}
			}
		}

		private void FlipNumbers(int num1, int num2)
		{
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					// Uses -1 and -2 as placeholders so the two digits swap without one
					// overwriting the other.
					if (sudoku[i, j] == num1)
					{
						sudoku[i, j] = -1;
					}
				}
			}
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					if (sudoku[i, j] == num2)
					{
						sudoku[i, j] = -2;
					}
				}

			}

			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					if (sudoku[i, j] == -1)
					{
						sudoku[i, j] = num2;
					}
					if (sudoku[i, j] == -2)
					{
						sudoku[i, j] = num1;
					}
				}

			}
		}

		public void Open(string filename)
		{
			using (StreamReader r = new StreamReader(filename))
			{
				string line;
				string contents = "";
				while ((line = r.ReadLine()) != null)
				{
					contents += line;
				}
				FromString(contents);
			}
			Update();
			ResetUndoArray();
		}

		public void Save(string filename)
		{
			string contents = ToString();
			TextWriter tw = new StreamWriter(filename);
			//write the string to the file...
			tw.WriteLine(contents);
			//close the file
			tw.Close();
		}

		/// <summary>
		/// Entry point for solving the sudoku. Returns 1 if a solution
		/// exists,
		/// Also returns 1 if already solved
		/// 0 if no solution exists
		/// </summary>
		public int Solve()
		{
			int result = 0;
			//book keeping
			assumptions = 0;
			result = Assume();
			return result;
		}

		private int Assume()
		{
			// The undo position at entry lets the deductions made by Scan be rolled back on
			// failure.
			int i_at_start = index;
			assumptions++;
			//assuming is scanning except it assumes whenever
			//scan can't go any further
			int result = Scan();
			if (result == 1)
			{
				return 1; //OHHHHH YES
			}
			//store what happened in the scan
			int numscanned = index - i_at_start;
			//while it's not solved, keep on going
			int cellx = 0;
			int celly = 0;
			int[] values = new int[9];
			int numvalues = FindCellToAssume(ref cellx, ref celly, values);
			for (int i = 0; i < numvalues; i++)
			{
				// Each guess is one undo entry; Undo afterwards removes it whether or not the
				// branch failed.
				SetCell(cellx, celly, values[i]);
				if (solvable == 1)
				{
					result = Assume();
					if (result == 1)
					{
						return 1;
					}
				}
				//undo the change
				Undo();
			}
			// Deductions from this level's Scan are undone too, restoring the board to how it was
			// on entry.
			for (int j = 0; j < numscanned; j++)
			{
				UndoWithoutUpdate(); //undo without update to improve speed
			}
			Update();
			return 0;
		}

		/// <summary>
		/// Return the number of solutions to the sudoku
		/// </summary>
		public int CountSolutions(bool countall)
		{
			//book keeping
			assumptions = 0;
			solutions = 0;
			//store how many steps to undo
			int undosteps;
			int i_at_start = index;
			// Scan fills forced cells; if that alone completes the grid there is exactly one
			// solution and no guessing is needed.
			solutions = Scan();
			if (solutions == 1)
			{
				// Everything placed during counting is undone so the board is left as it was on
				// entry.
				undosteps = index - i_at_start;
				for (int i = 0; i < undosteps; i++)
				{
					Undo();
				}
				return solutions;
			}
			else if (solvable == 0)
			{
				undosteps = index - i_at_start;
				for (int i = 0; i < undosteps; i++)
				{
					Undo();
				}
				return 0;
			}
			//while it's not solved, keep on going
			AssumeForCounting(countall);
			undosteps = index - i_at_start;
			for (int i = 0; i < undosteps; i++)
			{
				Undo();
			}
			return solutions;
		}

		/// <summary>
		/// Recursive step for counting solutions
		/// </summary>
		private int AssumeForCounting(bool countall)
		{
			// Stops exploring once more than 100 solutions are found, bounding the search.
			if (solutions > 100)
			{
				return 0;
			}

			int i_at_start = index;
			int result = Scan();
			int numscanned = index - i_at_start;
			int cellx = 0;
			int celly = 0;
			int[] values = new int[9];
			int i, j;
			if (result == 1)
			{
				solutions++;
				for (i = 0; i < numscanned; i++)
				{
					Undo();
				}
				return 1;
			}
			int numvalues = FindCellToAssume(ref cellx, ref celly, values);
			int solvedbranches = 0;

			for (i = 0; i < numvalues; i++)
			{
				SetCell(cellx, celly, values[i]);
				if (solvable == 1)
				{
					result = AssumeForCounting(countall);
					if (result == 1)
					{
						solvedbranches++;
					}
				}
				Undo();
			}

			//if more than 1 branch led to a solution remember this cell
			if (solvedbranches > 1)
			{
				disambigue.X = cellx;
				disambigue.Y = celly;
			}
			for (j = 0; j < numscanned; j++)
			{
				Undo();
			}
			// 1 when any branch led to a solution, so the caller counts this one.
			if (solvedbranches > 0)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Find a cell to assume. Mutates x and y to return the value,
		/// Returns the possibilities the cell has
		/// </summary>
		private int FindCellToAssume(ref int x, ref int y, int[] values)
		{
			int a, b;
			// Picks the empty cell with fewest candidates; the outer loop stops after a row once a
			// cell with two or fewer is found.
			int tempbest = 9;
			for (a = 0; (a < 9) && (tempbest > 2); a++)
			{
				for (b = 0; b < 9; b++)
				{
					if (possibilities[a, b] < tempbest && sudoku[a, b] == 0)
					{
						x = a;
						y = b;
						tempbest = possibilities[a, b];
					}
				}
			}
			b = 0;
			for (a = 1; a < 10; a++)
			{
				if (possiblenumbers[x, y, a] == 1)
				{
					values[b] = a;
					b++;
				}
			}
			// Returns the candidate count as the number of values written into the 9-slot array.
			return tempbest;
		}

		/// <summary>
		/// Try to apply pencilmarking until nothing new found
		/// </summary>
		/// <returns></returns>
		private int Scan()
		{
			int result = 1;
			// Repeats until a full pass finds no forced cell; each placement can force more cells.
			while (result != 0)
			{
				Update();
				result = 0;
				for (int i = 0; i < 9; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						if (sudoku[i, j] == 0 && mustbe[i, j] != 0)
						{
							SetCell(i, j, mustbe[i, j]);
							result++;
						}
					}
				}
			}
			// 1 only if the grid is full; on a dead end it is 0 and solvable is 0.
			return solved;

		}

		public bool ResolveCell(int i,int j)
		{
			int value=0;
			if (sudoku[i,j]!=0) 
			{
				return false;
			}
			// A cell with one candidate or a single-place deduction can be filled; mustbe takes
			// priority when both apply.
			if (possibilities[i,j]==1) 
			{
				for(int k=1;k<10;k++) 
				{
					if (possiblenumbers[i,j,k]==1) 
					{
						value=k;
					}
				}
			}
			if (mustbe[i,j]!=0) 
			{
				value=mustbe[i,j];
			}
			if (value==0) 
			{
				return false;
			}
			SetCell(i,j,value);
			Update();
			return true;
		}

		public bool Redo(ref Point p)
		{
			// Redo is only valid for entries after index left by undo; a new SetCell drops them by
			// lowering maxindex.
			if (index >= maxindex)
			{
				return false;
			}
			else
			{
				int i0 = undoit[index].i;
				int j0 = undoit[index].j;
				sudoku[i0, j0] = undoit[index].newvalue;
				Update();
				index++;
				p.X = i0;
				p.Y = j0;
				return true;
			}
		}

		public bool Redo()
		{
			if (index >= maxindex)
			{
				return false;
			}
			else
			{
				int i0 = undoit[index].i;
				int j0 = undoit[index].j;
				sudoku[i0, j0] = undoit[index].newvalue;
				Update();
				index++;
				return true;
			}
		}

		public bool Undo(ref Point p)
		{
			if (index == 0)
			{
				return false;
			}
			else
			{
				index--;
				int i0 = undoit[index].i;
				int j0 = undoit[index].j;
				sudoku[i0, j0] = undoit[index].oldvalue;
				Update();
				p.X = i0;
				p.Y = j0;
				return true;
			}
		}

		public bool Undo()
		{
			if (index == 0)
			{
				return false;
			}
			else
			{
				index--;
				sudoku[undoit[index].i, undoit[index].j] = undoit[index].oldvalue;
				Update();
				return true;
			}
		}

		/// <summary>
		/// Does not check for index 0 and leaves pencilmarks stale; callers must run Update
		/// afterwards.
		/// </summary>
		public void UndoWithoutUpdate()
		{
			index--;
			sudoku[undoit[index].i, undoit[index].j] = undoit[index].oldvalue;
		}

		private void ResetUndoArray()
		{
			index = 0;
			maxindex = 0;
		}

		/// <summary>
		/// Update all the values for the pencilmarks
		/// </summary>
		private void Update()
		{
			int i = 0; int j = 0; int x = 0; int y = 0; int a = 0; int b = 0;

			//reset mustbe
			for (i = 0; i < 9; i++)
			{
				for (j = 0; j < 9; j++)
				{
					mustbe[i, j] = 0;
					mustbereason[i, j] = 0;
				}
			}

			//remove everything from every possiblenumbers table for every empty cell
			//first all numbers, then remove if they cannot go there in the end
			for (i = 0; i < 9; ++i)
			{
				for (j = 0; j < 9; ++j)
				{
					// Given cells are skipped along with filled ones; only empty non-given cells
					// get candidate lists.
					if (isfixed[i, j] != 1 && sudoku[i, j] == 0)
					{
						//fill array
						for (x = 1; x < 10; ++x)
						{
							possiblenumbers[i, j, x] = 1;
						}
						//not in row/column
						for (x = 0; x < 9; ++x)
						{
							// An empty neighbour has value 0, which clears slot 0 and leaves
							// digits 1..9 untouched.
							possiblenumbers[i, j, sudoku[x, j]] = 0;
							possiblenumbers[i, j, sudoku[i, x]] = 0;
						}
						//not in block
						a = i - (i % 3);
						b = j - (j % 3);
						for (x = 0; x < 3; x++)
						{
							for (y = 0; y < 3; y++)
							{
								possiblenumbers[i, j, sudoku[x + a, y + b]] = 0;
							}
						}
					}
				}
			}
			//possibilities for each cell
			for (i = 0; i < 9; i++)
			{
				for (j = 0; j < 9; j++)
				{
					if (sudoku[i, j] == 0) //empty cell
					{
						possibilities[i, j] = 0;
						for (x = 1; x < 10; x++)
						{
							possibilities[i, j] += possiblenumbers[i, j, x];
						}
					}
				}
			}
			//if any of these possibilities is 1 and the cell is empty, we have one definite answer
			for (i = 0; i < 9; i++)
			{
				for (j = 0; j < 9; j++)
				{
					if (sudoku[i, j] == 0 && possibilities[i, j] == 1)
					{
						for (x = 1; x < 10; x++)
						{
							if (possiblenumbers[i, j, x] == 1)
							{
								mustbe[i, j] = x;
								mustbereason[i, j] |= SudokuConstants.mustbe_only; //| 8
								break;
							}
						}
					}
				}
			}

			//if there is only one place for a number in a row,column or block, this is the only
			//possibility for this number to lie there
			//columns
			for (i = 0; i < 9; i++)
			{
				for (x = 1; x < 10; x++)
				{
					count[x] = 0;
				}
				for (j = 0; j < 9; j++)
				{
					if (sudoku[i, j] == 0) //empty cell
					{
						for (x = 1; x < 10; x++)
						{
							if (possiblenumbers[i, j, x] == 1)
							{
								count[x]++;
							}
						}
					}
				}
				for (x = 1; x < 10; x++)
				{
					// A digit with exactly one place in this column must go there.
					if (count[x] == 1)
					{
						for (j = 0; j < 9; j++)
						{
							if (possiblenumbers[i, j, x] == 1)
							{
								mustbe[i, j] = x;
								mustbereason[i, j] |= SudokuConstants.mustbe_column; // | 2
							}
						}
					}
				}
			}
			//rows
			for (j = 0; j < 9; j++)
			{
				for (x = 1; x < 10; x++)
				{
					count[x] = 0;
				}
				for (i = 0; i < 9; i++)
				{
					if (sudoku[i, j] == 0) //empty cell
					{
						for (x = 1; x < 10; x++)
						{
							if (possiblenumbers[i, j, x] == 1)
							{
								count[x]++;
							}
						}
					}
				}
				for (x = 1; x < 10; x++)
				{
					if (count[x] == 1)
					{
						for (i = 0; i < 9; i++)
						{
							if (possiblenumbers[i, j, x] == 1)
							{
								mustbe[i, j] = x;
								mustbereason[i, j] |= SudokuConstants.mustbe_row; //| 1
							}
						}
					}
				}
			}
			//blocks
			for (a = 0; a < 9; a += 3)
			{
				for (b = 0; b < 9; b += 3)
				{
					for (x = 1; x < 10; x++)
					{
						count[x] = 0;
					}
					for (i = 0; i < 3; i++)
					{
						for (j = 0; j < 3; j++)
						{
							if (sudoku[a + i, b + j] == 0)
							{
								for (x = 1; x < 10; x++)
								{
									if (possiblenumbers[a + i, b + j, x] == 1)
									{
										count[x]++;
									}
								}
							}
						}
					}
					for (x = 1; x < 10; x++)
					{
						if (count[x] == 1)
						{
							for (i = 0; i < 3; i++)
							{
								for (j = 0; j < 3; j++)
								{
									if (possiblenumbers[a + i, b + j, x] == 1)
									{
										mustbe[a + i, b + j] = x;
										mustbereason[a + i, b + j] |= SudokuConstants.mustbe_block; //4;
									}
								}
							}
						}
					}
				}
			}
			//check if there are empty cells, and if one of them has no number it can go, the sudoku cannot be solved
			solvable = 1;
			solved = 0;
			i = 0;
			for (x = 0; x < 9; x++)
			{
				for (y = 0; y < 9; y++)
				{
					if (sudoku[x, y] != 0)
					{
						i++;
					}
					else
					{
						if (possibilities[x, y] == 0)
						{
							solvable = 0;
						}
					}
				}
			}
			// Solved means all 81 cells are filled; correctness is not checked here.
			if (i == 81)
			{
				solved = 1;
			}
		}

		/// <summary>
		/// Update prossible numbers prior to adding a specified value
		/// to (column, row)
		/// Either that or an empty cell at (column, row)
		/// This is a somewhat faster function that assumes all previous
		/// iterations had no conflicts
		/// </summary>
		private void Update(int column, int row, int value)
		{
			int i = 0; int j = 0; int x = 0; int y = 0; int a = 0; int b = 0;

			//reset mustbe
			for (i = 0; i < 9; i++)
			{
				for (j = 0; j < 9; j++)
				{
					mustbe[i, j] = 0;
					mustbereason[i, j] = 0;
				}
			}

			//remove everything from every possiblenumbers table for every empty cell
			//first all numbers, then remove if they cannot go there in the end
			for (i = 0; i < 9; ++i)
			{
				for (j = 0; j < 9; ++j)
				{
					if (isfixed[i, j] != 1 && sudoku[i, j] == 0)
					{
						//fill array
						for (x = 1; x < 10; ++x)
						{
							possiblenumbers[i, j, x] = 1;
						}
						//not in row/column
						for (x = 0; x < 9; ++x)
						{
							possiblenumbers[i, j, sudoku[x, j]] = 0;
							possiblenumbers[i, j, sudoku[i, x]] = 0;
						}
						//not in block
						a = i - (i % 3);
						b = j - (j % 3);
						for (x = 0; x < 3; x++)
						{
							for (y = 0; y < 3; y++)
							{
								possiblenumbers[i, j, sudoku[x + a, y + b]] = 0;
							}
						}
					}
				}
			}
			//possibilities for each cell
			for (i = 0; i < 9; i++)
			{
				for (j = 0; j < 9; j++)
				{
					if (sudoku[i, j] == 0) //empty cell
					{
						possibilities[i, j] = 0;
						for (x = 1; x < 10; x++)
						{
							possibilities[i, j] += possiblenumbers[i, j, x];
						}
					}
				}
			}
			//if any of these possibilities is 1 and the cell is empty, we have one definite answer
			for (i = 0; i < 9; i++)
			{
				for (j = 0; j < 9; j++)
				{
					// Unlike the full Update, this does not stop at the first candidate, though
					// with one candidate the result is the same.
					if (sudoku[i, j] == 0 && possibilities[i, j] == 1)
					{
						for (x = 1; x < 10; x++)
						{
							if (possiblenumbers[i, j, x] == 1)
							{
								mustbe[i, j] = x;
								mustbereason[i, j] |= SudokuConstants.mustbe_only; //| 8
							}
						}
					}
				}
			}

			//if there is only one place for a number in a row,column or block, this is the only
			//column
			i = column;
			for (x = 1; x < 10; x++)
			{
				count[x] = 0;
			}
			for (j = 0; j < 9; j++)
			{
				if (sudoku[i, j] == 0) //empty cell
				{
					for (x = 1; x < 10; x++)
					{
						if (possiblenumbers[i, j, x] == 1)
						{
							count[x]++;
						}
					}
				}
			}
			for (x = 1; x < 10; x++)
			{
				if (count[x] == 1)
				{
					for (j = 0; j < 9; j++)
					{
						if (possiblenumbers[i, j, x] == 1)
						{
							mustbe[i, j] = x;
							mustbereason[i, j] |= SudokuConstants.mustbe_column; //|2
						}
					}
				}
			}
			//row
			j = row;
			for (x = 1; x < 10; x++)
			{
				count[x] = 0;
			}
			for (i = 0; i < 9; i++)
			{
				if (sudoku[i, j] == 0) //empty cell
				{
					for (x = 1; x < 10; x++)
					{
						if (possiblenumbers[i, j, x] == 1)
						{
							count[x]++;
						}
					}
				}
			}
			for (x = 1; x < 10; x++)
			{
				if (count[x] == 1)
				{
					for (i = 0; i < 9; i++)
					{
						if (possiblenumbers[i, j, x] == 1)
						{
							mustbe[i, j] = x;
							mustbereason[i, j] |= SudokuConstants.mustbe_row; //| 1
						}
					}
				}
			}
			//blocks
			a = column - (column % 3);
			b = row - (row % 3);
			for (x = 1; x < 10; x++)
			{
				count[x] = 0;
			}
			for (i = 0; i < 3; i++)
			{
				for (j = 0; j < 3; j++)
				{
					if (sudoku[a + i, b + j] == 0)
					{
						for (x = 1; x < 10; x++)
						{
							if (possiblenumbers[a + i, b + j, x] == 1)
							{
								count[x]++;
							}
						}
					}
				}
			}
			for (x = 1; x < 10; x++)
			{
				if (count[x] == 1)
				{
					for (i = 0; i < 3; i++)
					{
						for (j = 0; j < 3; j++)
						{
							if (possiblenumbers[a + i, b + j, x] == 1)
							{
								mustbe[a + i, b + j] = x;
								mustbereason[a + i, b + j] |= SudokuConstants.mustbe_block; //| 4;
							}
						}
					}
				}
			}
			//check if there are empty cells, and if one of them has no number it can go, the sudoku cannot be solved
			solvable = 1;
			solved = 0;
			i = 0;
			for (x = 0; x < 9; x++)
			{
				for (y = 0; y < 9; y++)
				{
					if (sudoku[x, y] != 0) 
					{
						i++;
					}
					else
					{
						if (possibilities[x, y] == 0) 
						{
							solvable = 0;
							// Returns early, leaving solved at 0 and the remaining cells
							// unchecked.
							return;
						}
					}
				}
			}
			if (i == 81)
			{
				solved = 1;
			}
		}

	}
}
