/*
 * Shared constants: bit flags for why a cell's digit is forced, and target counts of given cells
 * for generated puzzles.
 */
namespace SudokuChampion
{
	/// <summary>
	/// Summary description for SudokuConstants.
	/// </summary>
	class SudokuConstants
	{

		/// <summary>
		/// Each flag is a distinct bit, so Update can OR several reasons into one mustbereason
		/// value; row plus block gives 5.
		/// </summary>
		public const int mustbe_row = 1;
		public const int mustbe_column = 2;
		public const int mustbe_block = 4;
		public const int mustbe_only = 8;

		/// <summary>
		/// Generate clears cells until this many remain; MakeSolutionUnique may then fix more cells
		/// to make the solution unique.
		/// </summary>
		public const int numcells_easy = 32;
		public const int numcells_average = 30;
		public const int numcells_hard = 24;
		public const int numcells_fiendish = 20;
	}
}
