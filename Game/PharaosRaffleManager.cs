/*
 * Sets up a three-level raffle with 33 starting numbers. Level 1 holds three single-side patterns
 * of five positions, named "Lado" A, B and C, each paying 4. Level 2 pays 70 for each joined pair
 * of sides, and level 3 pays 200 for all three sides. Every level 2 and level 3 prize, plus a
 * bingo over positions 0–14 paying BingoReward, is also registered as an extra opener.
 */
using System.Collections.Generic;

public class PharaosRaffleManager : RaffleManager {

  protected override void Configure() {
    StartNumbersAmount = 33;
    BingoReward = 1000;
    BuildDefaultBidLevels(40);
    BuildDefaultLuckModes();
    List<Level> levels = BuildAndAddLevels(3);
    Level level1 = levels[0];
    Level level2 = levels[1];
    Level level3 = levels[2];
    Prize ladoA = new Prize { Name = "Lado A", Pattern = new int[] { 0, 1, 2, 3, 4 }, Reward = 4 };
    level1.AddPrize(ladoA);
    Prize ladoB = new Prize { Name = "Lado B", Pattern = new int[] { 0, 8, 9, 13, 14 }, Reward = 4 };
    level1.AddPrize(ladoB);
    Prize ladoC = new Prize { Name = "Lado C", Pattern = new int[] { 4, 5, 11, 12, 14 }, Reward = 4 };
    level1.AddPrize(ladoC);
    // Pair and triple patterns are built from the side prizes, so a change to a side's positions
    // also changes its combinations.
    Prize dosLadosAB = new Prize { Name = "2 Lados - AB", Pattern = JoinPatterns(ladoA, ladoB), Reward = 70 };
    level2.AddPrize(dosLadosAB);
    AddExtraOpenerPrize(dosLadosAB);
    Prize dosLadosAC = new Prize { Name = "2 Lados - AC", Pattern = JoinPatterns(ladoA, ladoC), Reward = 70 };
    level2.AddPrize(dosLadosAC);
    AddExtraOpenerPrize(dosLadosAC);
    Prize dosLadosBC = new Prize { Name = "2 Lados - BC", Pattern = JoinPatterns(ladoB, ladoC), Reward = 70 };
    level2.AddPrize(dosLadosBC);
    AddExtraOpenerPrize(dosLadosBC);
    Prize tresLados = new Prize { Name = "3 Lados", Pattern = JoinPatterns(ladoA, ladoB, ladoC), Reward = 200 };
    level3.AddPrize(tresLados);
    AddExtraOpenerPrize(tresLados);
    bingoPrize = new Prize { Name = "Bingo", Pattern = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 } };
    AddExtraOpenerPrize(bingoPrize);
  }

}
