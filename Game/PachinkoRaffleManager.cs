/*
 * Sets up a 75-number raffle with four prize levels of card-position patterns, plus a rotating
 * bonus letter prize that game code picks through the Letter property. Configure builds the
 * levels, three fixed level routines, a bingo prize and a detached "Letra O" prize, and loads
 * saved spent/gained totals from PlayerPrefs. While the current letter is O (index 7), AddSpent,
 * the raffled-prizes event and FinalizeGame keep a running balance. Once that balance reaches
 * StatsParameters.MinBalanceForPachinkoLetterO, the two insertion overrides force a Letra O win
 * once and set its reward. While such a win is pending, bingo and accumulated prizes are turned
 * off.
 */
using System.Collections.Generic;

public class PachinkoRaffleManager : RaffleManager {

  public static class Patterns {
    /// <summary>
    /// Each array lists card positions a prize needs. The five LINHA arrays are the building blocks
    /// that the combined line prizes join.
    /// </summary>
    public static readonly int[] LINHA1 = new int[] { 0, 5, 10, 15, 20 },
        LINHA2 = new int[] { 1, 6, 11, 16, 21 }, LINHA3 = new int[] { 2, 7, 17, 22 },
        LINHA4 = new int[] { 3, 8, 13, 18, 23 }, LINHA5 = new int[] { 4, 9, 14, 19, 24 },
        CANTOS4 = new int[] { 0, 4, 20, 24 },
        CRUZ = new int[] { 2, 7, 10, 11, 13, 14, 17, 22 },
        QUADRADO = new int[] { 6, 7, 8, 11, 13, 16, 17, 18 },
        XADREZ = new int[] { 0, 2, 4, 6, 8, 10, 14, 16, 18, 20, 22, 24 },
        PERIMETRO = new int[] { 0, 1, 2, 3, 4, 5, 9, 10, 14, 15, 19, 20, 21, 22, 23, 24 },
        VELHA = new int[] { 1, 6, 11, 16, 21, 3, 8, 13, 18, 23, 5, 7, 9, 15, 17, 19 },
        ALMOST = new int[] { 0, 5, 10, 15, 20, 1, 6, 16, 21, 2, 22, 3, 8, 18, 23, 4, 9, 14, 19, 24 },
        BINGO = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 };

    public static class Letters {
      /// <summary>
      /// Positions for the bonus letters; the index of the selected letter, 0 to 7, follows the
      /// order P, A, C, H, I, N, K, O used in ConfigureCurrentLetterPrize.
      /// </summary>
      public static readonly int[] P = new int[] { 0, 5, 10, 15, 16, 17, 7, 1, 2, 3, 4 },
          A = new int[] { 0, 5, 10, 15, 16, 17, 18, 19, 1, 2, 3, 4, 7 },
          C = new int[] { 0, 5, 10, 15, 1, 2, 3, 4, 9, 14, 19 },
          H = new int[] { 0, 1, 2, 3, 4, 7, 15, 16, 17, 18, 19 },
          I = new int[] { 0, 5, 10, 6, 7, 8, 9, 4, 14 },
          N = new int[] { 0, 1, 2, 3, 4, 6, 7, 13, 15, 16, 17, 18, 19 },
          K = new int[] { 0, 1, 2, 3, 4, 7, 13, 19, 11, 15 },
          O = new int[] { 0, 5, 10, 15, 1, 2, 3, 4, 9, 14, 19, 18, 17, 16 };
    }
  }

  public static class Rewards {
    public const int CANTOS_4 = 2;
    public const int LINHA_DUPLA = 8;
    public const int CRUZ = 10;
    public const int QUADRADO = 10;
    public const int XADREZ = 25;
    public const int LINHA_TRIPLA = 50;
    public const int LETTER = 100;
    public const int VELHA = 150;
    public const int PERIMETRO = 250;
    public const int LINHA_QUADRUPLA = 500;
    public const int ALMOST = 1500;
    public const int BINGO = 3000;
    /// <summary>
    /// Not a flat reward: TryToInsertAnyPrize and InsertNumberInRaffleExtra multiply it by
    /// RewardMultiplier when Letra O is forced, so a multiplier of 3 gives 30000.
    /// </summary>
    public const int LAST_LETTER_MULTIPLIER = 10000;
  }

  const string PRIZE_LETTER_TAG = "Letter";
  const string PRIZE_LETTER_O_NAME = "Letra O";
  const string PRIZE_BINGO_NAME = "Bingo";

  const string PF_TOTAL_SPENT = "PachinkoTotalSpent";
  const string PF_TOTAL_GAINED = "PachinkoTotalGained";

  Level level1, level2, level3, level4;
  /// <summary>
  /// Created in Configure but never added to a level, so it can only be won through the two
  /// forced-insertion overrides.
  /// </summary>
  Prize letterO;

  /// <summary>
  /// Set when Letra O has been forced, which makes CanRaffleLetterO false so the forced win fires
  /// only once.
  /// </summary>
  bool letterORaffled;

  int letter = -1;
  public int Letter {
    get {
      return letter;
    }
    // Setting the same value returns early, so the letter prizes are not rebuilt. A new value
    // removes the old letter prize before the new one is configured, and UpdatePrizes runs last.
    set {
      if (letter == value)
        return;
      letter = value;
      RemoveCurrentLetterPrizes();
      ConfigureCurrentLetterPrize();
      UpdatePrizes();
    }
  }

  int totalSpent;
  int totalGained;
  int totalGainedInCurrentGame;

  protected bool IsLetterO {
    get {
      return letter == 7;
    }
  }

  protected bool CanRaffleLetterO {
    get {
      return IsLetterO &&
          Balance >= StatsParameters.MinBalanceForPachinkoLetterO && !letterORaffled;
    }
  }

  protected override int TotalNumbers {
    get {
      return 75;
    }
    set {
      base.TotalNumbers = value;
    }
  }

  /// <summary>
  /// Amount spent minus amount paid out while letter O was active, counting the game in progress.
  /// For example, 5000 spent, 3000 gained and 400 in the current game gives 1600.
  /// </summary>
  protected int Balance {
    get {
      int gained = totalGained + totalGainedInCurrentGame;
      return totalSpent - gained;
    }
  }

  /// <summary>
  /// Blocked while a Letra O win is pending, so the forced letter is not outranked by a bingo.
  /// </summary>
  protected override bool BingoAvailable {
    get {
      return base.BingoAvailable && !CanRaffleLetterO;
    }
  }

  protected override bool AccumulatedAvailable {
    get {
      return base.AccumulatedAvailable && !CanRaffleLetterO;
    }
  }

  protected override void Configure() {
    // The fields must be filled before ReconfigureRoutines and CreateLevel1–4 run, since those
    // read level1–level4.
    StartNumbersAmount = 44;
    ExtraNumbersAmount = 10;
    BingoReward = Rewards.BINGO;
    BuildDefaultBidLevels(40);
    BuildDefaultLuckModes();
    List<Level> levels = BuildAndAddLevels(4);
    level1 = levels[0];
    level2 = levels[1];
    level3 = levels[2];
    level4 = levels[3];
    ReconfigureRoutines();
    CreateLevel1();
    CreateLevel2();
    CreateLevel3();
    CreateLevel4();
    // Bingo is only an extra opener and gets no level. Its payout comes from BingoReward instead
    // of a Reward field.
    bingoPrize = new Prize { Name = PRIZE_BINGO_NAME, Pattern = Patterns.BINGO };
    AddExtraOpenerPrize(bingoPrize);
    letterO = CreateLetter(PRIZE_LETTER_O_NAME, Patterns.Letters.O, 0);
    // Totals saved by SaveBalance are restored, so the balance carries across sessions and starts
    // at 0 the first time.
    totalSpent = UnityEngine.PlayerPrefs.GetInt(PF_TOTAL_SPENT, 0);
    totalGained = UnityEngine.PlayerPrefs.GetInt(PF_TOTAL_GAINED, 0);
    OnRaffledPrizesUpdate += RaffleManager_OnRaffledPrizesUpdate;
  }

  private void ReconfigureRoutines() {
    ClearRoutines();

    // Each of the three routines is a ten-step order of levels with level1 and level2 three times
    // each and level3 and level4 twice each.
    AddRoutine(
        new Routine().AddLevel(level1).AddLevel(level2).AddLevel(level1).AddLevel(level3).AddLevel(level1).AddLevel(level4)
            .AddLevel(level2).AddLevel(level3).AddLevel(level2).AddLevel(level4));

    AddRoutine(
        new Routine().AddLevel(level3).AddLevel(level1).AddLevel(level4).AddLevel(level2).AddLevel(level1).AddLevel(level2)
            .AddLevel(level3).AddLevel(level4).AddLevel(level1).AddLevel(level2));

    AddRoutine(
        new Routine().AddLevel(level2).AddLevel(level1).AddLevel(level4).AddLevel(level3).AddLevel(level1).AddLevel(level3)
            .AddLevel(level2).AddLevel(level4).AddLevel(level2).AddLevel(level1));
  }

  private void CreateLevel1() {
    Prize c4 = new Prize { Name = "4 Cantos", Pattern = Patterns.CANTOS4, Reward = Rewards.CANTOS_4 };
    level1.AddPrize(c4);
    // The ten calls cover every pair of the five lines. Level 1 prizes are not added as extra
    // openers.
    CreateLinhaDupla("Linha Dupla 12", Patterns.LINHA1, Patterns.LINHA2);
    CreateLinhaDupla("Linha Dupla 13", Patterns.LINHA1, Patterns.LINHA3);
    CreateLinhaDupla("Linha Dupla 14", Patterns.LINHA1, Patterns.LINHA4);
    CreateLinhaDupla("Linha Dupla 15", Patterns.LINHA1, Patterns.LINHA5);
    CreateLinhaDupla("Linha Dupla 23", Patterns.LINHA2, Patterns.LINHA3);
    CreateLinhaDupla("Linha Dupla 24", Patterns.LINHA2, Patterns.LINHA4);
    CreateLinhaDupla("Linha Dupla 25", Patterns.LINHA2, Patterns.LINHA5);
    CreateLinhaDupla("Linha Dupla 34", Patterns.LINHA3, Patterns.LINHA4);
    CreateLinhaDupla("Linha Dupla 35", Patterns.LINHA3, Patterns.LINHA5);
    CreateLinhaDupla("Linha Dupla 45", Patterns.LINHA4, Patterns.LINHA5);
  }

  private void CreateLevel2() {
    Prize cruz = new Prize { Name = "Cruz", Pattern = Patterns.CRUZ, Reward = Rewards.CRUZ };
    level2.AddPrize(cruz);
    AddExtraOpenerPrize(cruz);
    Prize quadrado = new Prize { Name = "Quadrado", Pattern = Patterns.QUADRADO, Reward = Rewards.QUADRADO };
    level2.AddPrize(quadrado);
    AddExtraOpenerPrize(quadrado);
    Prize xadrez = new Prize { Name = "Xadrez", Pattern = Patterns.XADREZ, Reward = Rewards.XADREZ };
    level2.AddPrize(xadrez);
    AddExtraOpenerPrize(xadrez);
  }

  private void CreateLevel3() {
    Prize velha = new Prize { Name = "Velha", Pattern = Patterns.VELHA, Reward = Rewards.VELHA };
    level3.AddPrize(velha);
    AddExtraOpenerPrize(velha);
    // Every choice of three lines out of five, ten prizes in all, each also added as an extra
    // opener.
    CreateLinhaTripla("Linha Tripla 123", Patterns.LINHA1, Patterns.LINHA2, Patterns.LINHA3);
    CreateLinhaTripla("Linha Tripla 124", Patterns.LINHA1, Patterns.LINHA2, Patterns.LINHA4);
    CreateLinhaTripla("Linha Tripla 125", Patterns.LINHA1, Patterns.LINHA2, Patterns.LINHA5);
    CreateLinhaTripla("Linha Tripla 134", Patterns.LINHA1, Patterns.LINHA3, Patterns.LINHA4);
    CreateLinhaTripla("Linha Tripla 135", Patterns.LINHA1, Patterns.LINHA3, Patterns.LINHA5);
    CreateLinhaTripla("Linha Tripla 145", Patterns.LINHA1, Patterns.LINHA4, Patterns.LINHA5);
    CreateLinhaTripla("Linha Tripla 234", Patterns.LINHA2, Patterns.LINHA3, Patterns.LINHA4);
    CreateLinhaTripla("Linha Tripla 235", Patterns.LINHA2, Patterns.LINHA3, Patterns.LINHA5);
    CreateLinhaTripla("Linha Tripla 245", Patterns.LINHA2, Patterns.LINHA4, Patterns.LINHA5);
    CreateLinhaTripla("Linha Tripla 345", Patterns.LINHA3, Patterns.LINHA4, Patterns.LINHA5);
  }

  private void CreateLevel4() {
    Prize perimetro = new Prize { Name = "Perímetro", Pattern = Patterns.PERIMETRO, Reward = Rewards.PERIMETRO };
    level4.AddPrize(perimetro);
    AddExtraOpenerPrize(perimetro);
    Prize almost = new Prize { Name = "Almost", Pattern = Patterns.ALMOST, Reward = Rewards.ALMOST };
    level4.AddPrize(almost);
    AddExtraOpenerPrize(almost);
    // Every choice of four lines out of five, five prizes in all.
    CreateLinhaQuadrupla("Linha Quádrupla 1234", Patterns.LINHA1, Patterns.LINHA2, Patterns.LINHA3, Patterns.LINHA4);
    CreateLinhaQuadrupla("Linha Quádrupla 1235", Patterns.LINHA1, Patterns.LINHA2, Patterns.LINHA3, Patterns.LINHA5);
    CreateLinhaQuadrupla("Linha Quádrupla 1245", Patterns.LINHA1, Patterns.LINHA2, Patterns.LINHA4, Patterns.LINHA5);
    CreateLinhaQuadrupla("Linha Quádrupla 1345", Patterns.LINHA1, Patterns.LINHA3, Patterns.LINHA4, Patterns.LINHA5);
    CreateLinhaQuadrupla("Linha Quádrupla 2345", Patterns.LINHA2, Patterns.LINHA3, Patterns.LINHA4, Patterns.LINHA5);
  }

  private void CreateLinhaDupla(string name, params int[][] patterns) {
    Prize prize = new Prize { Name = name, Pattern = JoinPatterns(patterns), Reward = Rewards.LINHA_DUPLA };
    level1.AddPrize(prize);
  }

  private void CreateLinhaTripla(string name, params int[][] patterns) {
    Prize prize = new Prize { Name = name, Pattern = JoinPatterns(patterns), Reward = Rewards.LINHA_TRIPLA };
    level3.AddPrize(prize);
    AddExtraOpenerPrize(prize);
  }

  private void CreateLinhaQuadrupla(string name, params int[][] patterns) {
    Prize prize = new Prize { Name = name, Pattern = JoinPatterns(patterns), Reward = Rewards.LINHA_QUADRUPLA };
    level4.AddPrize(prize);
    AddExtraOpenerPrize(prize);
  }

  private void RemoveCurrentLetterPrizes() {
    // Only prizes tagged "Letter" in level3 are removed. letterO carries the same tag but is never
    // in level3, so it stays.
    List<Prize> letterPrizes = level3.GetPrizesByTag(PRIZE_LETTER_TAG);
    foreach(Prize prize in letterPrizes) {
      level3.RemovePrize(prize);
      RemoveExtraOpenerPrize(prize);
    }
  }

  private void ConfigureCurrentLetterPrize() {
    // letterO is first taken off the prohibited list, so it stays prohibited only while the letter
    // is O. Values outside 0–7 leave no letter prize at all.
    prohibitedPrizes.Remove(letterO);
    switch(Letter) {
      case 0:
        CreateAndInsertLetter("P", Patterns.Letters.P);
        break;
      case 1:
        CreateAndInsertLetter("A", Patterns.Letters.A);
        break;
      case 2:
        CreateAndInsertLetter("C", Patterns.Letters.C);
        break;
      case 3:
        CreateAndInsertLetter("H", Patterns.Letters.H);
        break;
      case 4:
        CreateAndInsertLetter("I", Patterns.Letters.I);
        break;
      case 5:
        CreateAndInsertLetter("N", Patterns.Letters.N);
        break;
      case 6:
        CreateAndInsertLetter("K", Patterns.Letters.K);
        break;
      case 7:
        // Letter O adds no level3 prize; its prize is handled by the forced insertion instead.
        prohibitedPrizes.Add(letterO);
        break;
    }
  }

  private void CreateAndInsertLetter(string letterName, int[] pattern) {
    // Regular letters pay Rewards.LETTER and are both level3 prizes and extra openers.
    CreateAndInsertLetter("Letra " + letterName, pattern, Rewards.LETTER, level3);
  }

  private void CreateAndInsertLetter(string fullName, int[] pattern, int reward, Level level) {
    Prize letter = CreateLetter(fullName, pattern, reward);
    level.AddPrize(letter);
    AddExtraOpenerPrize(letter);
  }

  private Prize CreateLetter(string fullName, int[] pattern, int reward) {
    Prize letter = new Prize {
      Name = fullName,
      Tag = PRIZE_LETTER_TAG,
      Pattern = pattern,
      Reward = reward
    };
    return letter;
  }

  /// <summary>
  /// Spending is always passed to the base, but it counts toward the saved total only while the
  /// letter is O.
  /// </summary>
  protected override void AddSpent(int spent) {
    base.AddSpent(spent);
    if (!IsLetterO)
      return;
    totalSpent += spent;
    SaveBalance();
  }

  private void RaffleManager_OnRaffledPrizesUpdate(List<PrizeInCard> raffledPrizes) {
    if (!IsLetterO)
      return;
    // The sum is rebuilt from zero on each update, so repeated events do not count a prize twice.
    // The bingo prize is left out of the sum.
    List<PrizeInCard> ordinaryPrizes = raffledPrizes.FindAll(prizeInCard => prizeInCard.Prize != bingoPrize);
    totalGainedInCurrentGame = 0;
    foreach (PrizeInCard prizeInCard in ordinaryPrizes)
      totalGainedInCurrentGame += prizeInCard.Prize.GetCurrentReward(RewardMultiplier);
  }

  protected override void FinalizeGame(int gain) {
    // A game that awarded "Letra K" clears both saved totals, whatever the current letter is. This
    // runs before base.FinalizeGame.
    if (RaffledPrizes.Find(prizeInCard => prizeInCard.Prize.Name.Equals("Letra K")) != null) {
      totalSpent = totalGained = 0;
      SaveBalance();
    }
    base.FinalizeGame(gain);
    if (!IsLetterO)
      return;
    // The final gain replaces the running estimate: it moves into totalGained and the current-game
    // sum is cleared, so Balance does not count it twice.
    totalGained += gain;
    totalGainedInCurrentGame = 0;
    SaveBalance();
  }

  private void SaveBalance() {
    UnityEngine.PlayerPrefs.SetInt(PF_TOTAL_SPENT, totalSpent);
    UnityEngine.PlayerPrefs.SetInt(PF_TOTAL_GAINED, totalGained);
    // Writes the PlayerPrefs values to disk right away instead of waiting for the application to
    // quit.
    UnityEngine.PlayerPrefs.Save();
  }

  protected override void TryToInsertAnyPrize(List<int> cardNumbers) {
    if (CanRaffleLetterO) {
      // The reward is set just before insertion, so it uses the current RewardMultiplier. The
      // normal insertion still runs afterwards.
      letterO.Reward = RewardMultiplier * Rewards.LAST_LETTER_MULTIPLIER;
      InsertRemainderPrizeNumbers(cardNumbers, letterO, true);
      UpdateRaffledPrizes();
      letterORaffled = true;
    }
    base.TryToInsertAnyPrize(cardNumbers);
  }

  protected override int InsertNumberInRaffleExtra() {
    // Looks for the first card whose letterO pattern is missing exactly one number and inserts
    // that number to finish it. If no card qualifies, the base behaviour decides which number
    // comes out.
    if (CanRaffleLetterO)
      foreach(List<int> card in cards) {
        List<int> remainder = letterO.GetRemainderNumbers(card, raffledNumbers);
        if (remainder.Count == 1) {
          letterO.Reward = RewardMultiplier * Rewards.LAST_LETTER_MULTIPLIER;
          int N = remainder[0];
          InsertNumber(N, FlagChangeTo.True);
          UpdateRaffledPrizes();
          letterORaffled = true;
          return N;
        }
      }
    return base.InsertNumberInRaffleExtra();
  }

}
