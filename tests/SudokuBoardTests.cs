using System.IO;
using System.Threading;
using Xunit;

namespace SudokuChampion.Tests
{
	/// <summary>
	/// The board's rules, on grids made for each case.
	/// </summary>
	public class SudokuBoardTests
	{
		private const string solution = "561847923379521684428963175613789542794652318852134796935478261146295837287316459";

		/// <summary>
		/// Has the one solution above, and needs guesses beyond the forced digits.
		/// </summary>
		private const string puzzle = "000800020009501004000000005000009042090602000802030700030000000146000830007010000";

		/// <summary>
		/// The puzzle above with its 2 in row 0 turned to 1: no repeat, but no solution.
		/// </summary>
		private const string unsolvable = "000800010009501004000000005000009042090602000802030700030000000146000830007010000";

		/// <summary>
		/// A board holding the given text, row by row.
		/// </summary>
		private static SudokuBoard Board(string cells)
		{
			SudokuBoard board = new SudokuBoard();
			board.FromString(cells);
			return board;
		}

		[Theory]
		[InlineData(8, false)]   // same row
		[InlineData(72, false)]  // same column
		[InlineData(10, false)]  // same block, other row and column
		[InlineData(30, true)]   // no unit shared
		public void IsCorrectFindsRepeatedDigit(int second, bool correct)
		{
			char[] cells = new string('0', 81).ToCharArray();
			cells[0] = '5';
			cells[second] = '5';
			Assert.Equal(correct, Board(new string(cells)).IsCorrect());
		}

		[Fact]
		public void CandidateMaskAndMustbeReasons()
		{
			SudokuBoard board = Board("12345678" + new string('0', 73));
			// Last cell of row 0: only 9 is left, and it is the row's only empty cell.
			Assert.Equal(1 << 9, board.GetRemainingPossibleNumbers(8, 0));
			Assert.Equal(9, board.GetMustbe(8, 0));
			Assert.Equal(SudokuConstants.mustbe_only | SudokuConstants.mustbe_row, board.GetMustbeReason(8, 0));
			// First cell of row 1: its block holds 1, 2 and 3.
			Assert.Equal(0x3F0, board.GetRemainingPossibleNumbers(0, 1));
			Assert.Equal(6, board.GetRemainingPossibilitiesNum(0, 1));
		}

		[Fact]
		public void SaveThenOpenGivesGridBackWithGivensFixed()
		{
			SudokuBoard board = Board(puzzle);
			board.SetCell(0, 0, 5);
			string path = Path.GetTempFileName();
			try
			{
				board.Save(path);
				SudokuBoard opened = new SudokuBoard();
				opened.Open(path);
				Assert.Equal(board.ToString(), opened.ToString());
				Assert.Equal(1, opened.isfixed[0, 0]);
				Assert.Equal(0, opened.isfixed[1, 0]);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void SolveFindsKnownSolutionAndLeavesUnsolvableGridAlone()
		{
			SudokuBoard board = Board(puzzle);
			Assert.Equal(1, board.Solve());
			Assert.Equal(solution, board.ToString());
			board = Board(unsolvable);
			Assert.Equal(0, board.Solve());
			Assert.Equal(unsolvable, board.ToString());
		}

		[Fact]
		public void CountSolutionsFindsBothOfTwo()
		{
			// The 6 and 7 at columns 0 and 3 of rows 3 and 4 can swap.
			char[] cells = solution.ToCharArray();
			cells[27] = '0';
			cells[30] = '0';
			cells[36] = '0';
			cells[39] = '0';
			Assert.Equal(2, Board(new string(cells)).CountSolutions(true));
		}

		[Fact]
		public void NewBoardsFinishWhenSecondSolutionNeedsNestedGuesses()
		{
			// Such a puzzle comes about once in fifty; counting must still name a cell to fill.
			Thread maker = new Thread(MakeBoards);
			maker.IsBackground = true;
			maker.Start();
			Assert.True(maker.Join(120000));
		}

		private static void MakeBoards()
		{
			for (int k = 0; k < 300; k++)
			{
				new SudokuBoard();
			}
		}
	}
}
