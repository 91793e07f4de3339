/*
 * Sets up a 15-cell bingo card whose patterns index cells in columns of three, so cell i lies in
 * row i % 3. For example, cell 7 is in column 2, middle row. It builds two levels: the first holds
 * the three single-line prizes worth 4, and the second holds the three double-line prizes worth
 * 100. The double lines and the full-card bingo are also registered as extra opener prizes.
 */
using System.Collections.Generic;

public class NineBallsRaffleManager : RaffleManager
{
	public const string LINHA_TOPO = "Linha Topo";
	public const string LINHA_MEIO = "Linha Meio";
	public const string LINHA_BAIXO = "Linha Baixo";

	public NineBallsRaffleManager()
	{
	}

	protected override void Configure()
	{
		this.StartNumbersAmount = 33;
		this.BingoReward = 1000;
		this.BuildDefaultBidLevels(40);
		this.BuildDefaultLuckModes();

		// Build levels and add the prizes
		List<Level> parLevels = this.BuildAndAddLevels(2);

		// Index 0 of the two levels returned gets the single lines and index 1 the double lines.
		Level oddLevel = parLevels[0];
		Level parLevel = parLevels[1];

		// The full card carries no Reward of its own; the 1000 set in BingoReward goes with it.
		this.bingoPrize = new RaffleManager.Prize
        {
				Name = "Bingo",
				Pattern = new int[15] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 }
		};
        this.AddExtraOpenerPrize(bingoPrize);
			
		
		
		// Top and middle rows together: the top row cells 0, 3, 6, 9, 12 and the middle row cells
		// 1, 4, 7, 10, 13.
		RaffleManager.Prize prize = new RaffleManager.Prize
        {
			Name = "Linha Dupla 1",
			Pattern = new int[10] { 0, 3, 6, 9, 12, 1, 4, 7, 10, 13 },
			Reward = 100
		};
        parLevel.AddPrize(prize);
        this.AddExtraOpenerPrize(prize);
		
		// Middle and bottom rows.
		prize = new RaffleManager.Prize
        {
			Name = "Linha Dupla 2",
			Pattern = new int[10] { 1, 4, 7, 10, 13, 2, 5, 8, 11, 14 },
			Reward = 100
		};
        parLevel.AddPrize(prize);
        this.AddExtraOpenerPrize(prize);
		
		// Top and bottom rows.
		prize = new RaffleManager.Prize
        {
			Name = "Linha Dupla 3",
			Pattern = new int[10] { 0, 3, 6, 9, 12, 2, 5, 8, 11, 14 },
			Reward = 100
		};
        parLevel.AddPrize(prize);
        this.AddExtraOpenerPrize(prize);
		
		prize = new RaffleManager.Prize
        {
				Name = LINHA_TOPO,
				Pattern = new int[5] { 0, 3, 6, 9, 12 },
				Reward = 4
		};
		// Single lines go only to the first level and are not extra openers.
		oddLevel.AddPrize(prize);
		
		prize = new RaffleManager.Prize
        {
			Name = LINHA_MEIO,
			Pattern = new int[5] { 1, 4, 7, 10, 13 },
			Reward = 4
		};
		oddLevel.AddPrize(prize);
		
		prize = new RaffleManager.Prize
        {
			Name = LINHA_BAIXO,
			Pattern = new int[5] { 2, 5, 8, 11, 14 },
			Reward = 4
		};
		oddLevel.AddPrize(prize);
	}
}
