/*
 * Configures the show-ball raffle: four prize levels, three ten-step routines that cycle through
 * them, and the prize patterns each level can award. Level 4 keeps its own list of major prizes,
 * sorted by reward. The override of TryToInsertLevelPrizes uses that list to try those prizes
 * before the one picked for the level, while other levels use the base insertion logic. Limits for
 * levels 2 to 4 are read from StatsParameters when Configure runs, so edits on the settings screen
 * reach them through that property.
 */
using System.Collections.Generic;
using System.Linq;

public class ShowBallRaffleManager : RaffleManager
{
    /// <summary>
    /// Kept so that TryToInsertLevelPrizes can tell, by reference, whether the current level is
    /// level 4.
    /// </summary>
    private Level level4;
    /// <summary>
    /// Level-4 prizes that are tried first. The list is created at the start of Configure and
    /// re-sorted by descending reward at its end.
    /// </summary>
    private List<Prize> level4MajorPrizes;

    protected override void Configure()
    {
        level4MajorPrizes = new List<Prize>();
        StartNumbersAmount = 30;
        BingoReward = 1500;
        LevelLimiterPeriodSize = 10;
        LevelLimiterEnabled = true;
        BuildDefaultBidLevels(80);
        BuildDefaultLuckModes();

        // Begin level 1
        Level level1 = new Level
        {
            Index = 1,
            PrizeLimitSingleGame = 1
        };
        // Level 1 sets no Limit or MaxRate, unlike levels 2 to 4. Each of the four levels caps
        // awards at one prize per game.
        AddLevel(level1);
        // End level 1

        // Begin level 2
        Level level2 = new Level
        {
            Index = 2,
            Limit = StatsParameters.ShowBallLimitLevel2,
            MaxRate = LowMaxRate,
            PrizeLimitSingleGame = 1
        };
        AddLevel(level2);
        // End level 2

        // Begin level 3
        Level level3 = new Level
        {
            Index = 3,
            Limit = StatsParameters.ShowBallLimitLevel3,
            MaxRate = LowMaxRate,
            PrizeLimitSingleGame = 1
        };
        AddLevel(level3);
        // End level 3

        // Begin level 4
        level4 = new Level
        {
            Index = 4,
            Limit = StatsParameters.ShowBallLimitLevel4,
            MaxRate = HighMaxRate,
            PrizeLimitSingleGame = 1,
            UseWeights = true
        };
        // Only level 4 uses HighMaxRate and weighted selection among its prizes.
        AddLevel(level4);
        // End level 4

        AddRoutine(
            new Routine()
                .AddLevel(level1)
                .AddLevel(level2)
                .AddLevel(level4)
                .AddLevel(level3)
                .AddLevel(level1)
                .AddLevel(level4)
                .AddLevel(level2)
                .AddLevel(level3)
                .AddLevel(level2)
                .AddLevel(level4)
        );

        // All three routines hold the same mix of ten steps, two each of levels 1 and 3 and three
        // each of levels 2 and 4; only the order differs.
        AddRoutine(
            new Routine()
                .AddLevel(level3)
                .AddLevel(level1)
                .AddLevel(level4)
                .AddLevel(level2)
                .AddLevel(level4)
                .AddLevel(level2)
                .AddLevel(level3)
                .AddLevel(level4)
                .AddLevel(level1)
                .AddLevel(level2)
        );

        AddRoutine(
            new Routine()
                .AddLevel(level2)
                .AddLevel(level1)
                .AddLevel(level4)
                .AddLevel(level3)
                .AddLevel(level4)
                .AddLevel(level3)
                .AddLevel(level2)
                .AddLevel(level4)
                .AddLevel(level2)
                .AddLevel(level1)
        );

        // Bingo prize
        bingoPrize = new Prize
        {
            Name = "Bingo",
            Pattern = new int[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14}
        };
        // The bingo pattern covers every cell index that the patterns below use, from 0 to 14.
        AddExtraOpenerPrize(bingoPrize);

        // Durante o bingo
        Prize perimetro = new Prize
        {
            Name = "Perímetro",
            Pattern = new int[] {0, 1, 2, 3, 5, 6, 8, 9, 11, 12, 13, 14},
            Reward = 750,
            Weight = 2
        };
        level4.AddPrize(perimetro);
        AddExtraOpenerPrize(perimetro);
        // Listing Perímetro here makes it a major, so TryToInsertLevelPrizes tries it ahead of any
        // non-major level-4 prize.
        level4MajorPrizes.Add(perimetro);

        Prize duploTriangulo = new Prize
        {
            Name = "Duplo Triângulo",
            Pattern = new int[] {0, 2, 3, 4, 5, 6, 8, 9, 10, 11, 12, 14},
            Reward = 500,
            Weight = 2
        };
        level4.AddPrize(duploTriangulo);
        AddExtraOpenerPrize(duploTriangulo);
        level4MajorPrizes.Add(duploTriangulo);

        Prize mw = new Prize
        {
            Name = "MW",
            Pattern = new int[] {0, 1, 2, 4, 6, 8, 10, 12, 13, 14},
            Reward = 200,
            Weight = 1,
            ProbabilityInRaffleExtra = 0.2f
        };
        level4.AddPrize(mw);
        // MW goes on level 4 and the extra openers but not the major list, so when MW is selected
        // both majors are tried before it.
        AddExtraOpenerPrize(mw);

        // Durante a partida
        Prize linhaDupla1 = new Prize
        {
            Name = "Linha Dupla 1",
            Pattern = new int[] {0, 3, 6, 9, 12, 1, 4, 7, 10, 13},
            Reward = 100
        };
        // Level 3 holds the 100-reward patterns, and each of them is also added as an extra
        // opener.
        level3.AddPrize(linhaDupla1);
        AddExtraOpenerPrize(linhaDupla1);

        Prize linhaDupla2 = new Prize
        {
            Name = "Linha Dupla 2",
            Pattern = new int[] {1, 4, 7, 10, 13, 2, 5, 8, 11, 14},
            Reward = 100
        };
        level3.AddPrize(linhaDupla2);
        AddExtraOpenerPrize(linhaDupla2);

        Prize linhaDupla3 = new Prize
        {
            Name = "Linha Dupla 3",
            Pattern = new int[] {0, 3, 6, 9, 12, 2, 5, 8, 11, 14},
            Reward = 100
        };
        level3.AddPrize(linhaDupla3);
        AddExtraOpenerPrize(linhaDupla3);

        Prize m = new Prize
        {
            Name = "M",
            Pattern = new int[] {0, 1, 2, 4, 8, 10, 12, 13, 14},
            Reward = 100
        };
        level3.AddPrize(m);
        AddExtraOpenerPrize(m);

        Prize w = new Prize
        {
            Name = "W",
            Pattern = new int[] {0, 1, 2, 4, 6, 10, 14, 13, 12},
            Reward = 100
        };
        level3.AddPrize(w);
        AddExtraOpenerPrize(w);

        Prize quad = new Prize
        {
            Name = "Quad",
            Pattern = new int[] {3, 6, 9, 4, 10, 5, 8, 11},
            Reward = 40
        };
        // Level 2 holds rewards from 40 down to 8.
        level2.AddPrize(quad);
        AddExtraOpenerPrize(quad);

        Prize duploX = new Prize
        {
            Name = "Duplo X",
            Pattern = new int[] {0, 6, 12, 4, 10, 2, 8, 14},
            Reward = 40
        };
        level2.AddPrize(duploX);
        AddExtraOpenerPrize(duploX);

        Prize triangulo = new Prize
        {
            Name = "Triângulo",
            Pattern = new int[] {6, 4, 10, 2, 5, 8, 11, 14},
            Reward = 10
        };
        level2.AddPrize(triangulo);
        AddExtraOpenerPrize(triangulo);

        Prize trianguloInvertido = new Prize
        {
            Name = "Triângulo Invertido",
            Pattern = new int[] {0, 3, 6, 9, 12, 4, 10, 8},
            Reward = 10
        };
        level2.AddPrize(trianguloInvertido);
        AddExtraOpenerPrize(trianguloInvertido);

        Prize cruz = new Prize
        {
            Name = "Cruz",
            Pattern = new int[] {6, 1, 4, 7, 10, 13, 8},
            Reward = 8
        };
        // Cruz goes on level 2 only and is not added as an extra opener.
        level2.AddPrize(cruz);

        Prize v = new Prize
        {
            Name = "V",
            Pattern = new int[] {0, 12, 4, 10, 8},
            Reward = 3   
        };
        // Each level-1 prize is worth 3, and none of them is added as an extra opener.
        level1.AddPrize(v);

        Prize vInvertido = new Prize
        {
            Name = "V Invertido",
            Pattern = new int[] {6, 4, 10, 2, 14},
            Reward = 3
        };
        level1.AddPrize(vInvertido);

        // The three line patterns each take every third index, starting at 0, 1 and 2.
        Prize linhaTopo = new Prize
        {
            Name = "Linha Topo",
            Pattern = new int[] {0, 3, 6, 9, 12},
            Reward = 3
        };
        level1.AddPrize(linhaTopo);

        Prize linhaMeio = new Prize
        {
            Name = "Linha Meio",
            Pattern = new int[] {1, 4, 7, 10, 13},
            Reward = 3
        };
        level1.AddPrize(linhaMeio);

        Prize linhaBaixo = new Prize
        {
            Name = "Linha Baixo",
            Pattern = new int[] {2, 5, 8, 11, 14},
            Reward = 3
        };
        level1.AddPrize(linhaBaixo);

        // Sorting fixes the try order to Perímetro (750) and then Duplo Triângulo (500), whatever
        // order they were added in.
        level4MajorPrizes = level4MajorPrizes.OrderByDescending(p => p.Reward).ToList();
    }

    protected override void TryToInsertLevelPrizes(List<int> cardNumbers)
    {
        // No nível 4, começa pelo prêmio indicado no RNG
        // Se o mesmo for um major, testa apenas ele
        // Se não for major testa os major do nível 4 e por último testa o prêmio do nível 4 indicado no RNG
        if (currentLevel.Level != level4)
        {
            base.TryToInsertLevelPrizes(cardNumbers);
            return;
        }

        // Picks the level-4 prize for this game. A null result means nothing is inserted at all,
        // not even a major.
        Prize levelPrize = currentLevel.SelectPrizeToGain();
        if (levelPrize == null)
        {
            return;
        }

        // A selected major is tried alone, with no fallback to the other major if it cannot be
        // inserted.
        if (level4MajorPrizes.Contains(levelPrize))
        {
            TryToInsertPrize(levelPrize, cardNumbers);
            return;
        }

        // For example, with MW selected, Perímetro is tried, then Duplo Triângulo, and MW only if
        // both fail; the first success ends the method.
        foreach (Prize prize in level4MajorPrizes)
        {
            if (TryToInsertPrize(prize, cardNumbers))
            {
                return;
            }
        }

        TryToInsertPrize(levelPrize, cardNumbers);
    }
}
