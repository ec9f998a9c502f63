using Xunit;

namespace SudokuChampion.Tests
{
	/// <summary>
	/// The board's rules, on grids made for each case.
	/// </summary>
	public class SudokuBoardTests
	{
		/// <summary>
		/// A board holding the given text, row by row.
		/// </summary>
		internal static SudokuBoard Board(string cells)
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
	}
}
