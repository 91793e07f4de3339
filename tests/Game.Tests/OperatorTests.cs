/*
 * Tests the operator screens and tools by loading their scenes and acting as the operator would,
 * then reading labels, input fields, PlayerPrefs and the active scene. The constructor registers a
 * minimal "StatsGame" scene for the statistics overlay and the hold that opens RaffleSettings.
 * Hold presses the primary button for a given time and Press sends a key, each followed by one
 * frame. Field and Enter read and write input fields, and Meters seeds the four meters in
 * PlayerPrefs. Shown normalises the no-break space in currency texts so expected strings can use a
 * plain space.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>The operator screens and tools (jobs O1–O7, O9), driven as the operator does: the
/// 3 s hold, buttons by Call, keys, typed fields and dragged sliders. PrizeManager's draw (O8) is
/// covered by PrizeEnginesTests.</summary>
public class OperatorTests : SceneTest
{
    private const float Frame = SceneBuilder.FrameTime;

    /// <summary>
    /// xUnit creates a new instance for each test, so the scene is registered before every test.
    /// </summary>
    public OperatorTests()
    {
        // A game scene as the ball games hold one: the managers, the statistics overlay and the
        // raffle manager the game script creates when it starts.
        Engine.RegisterScene("StatsGame", () =>
        {
            SceneBuilder.Managers();
            SceneBuilder.Fill(SceneBuilder.Add<StatisticsUI>("StatisticsUI"));
            new ShowBallRaffleManager();
        });
    }

    [Fact]
    public void StatisticsShowTheRunningRaffleAndOnlyAHoldOfMoreThanThreeSecondsOpensRaffleSettings()
    {
        Load("StatsGame");
        // Before any game the four statistics show "?".
        Assert.Equal(new[] { "Ganho: ?", "Gasto: ?", "Taxa: ?", "Modo: ?" }, Statistics());

        RaffleManager raffle = RaffleManager.Instance;
        // The four cards hold 1–15, 16–30, 31–45 and 46–60.
        raffle.SetCards(Enumerable.Range(0, 4).Select(c => Enumerable.Range(1 + 15 * c, 15).ToList()).ToList());
        // The round is started with 8 and 4; the statistics then show "Gasto: 8".
        raffle.StartRaffle(8, 4);
        raffle.FinishGame(raffle.CalculateTotalGain());
        Engine.Step(Frame);
        int gain = raffle.InstantTotalGain;
        // The first game starts the bad mode of 10 games: 9 more to go.
        Assert.Equal(new[] { "Ganho: " + gain, "Gasto: 8", "Taxa: " + gain * 100 / 8 + "%", "Modo: 1 / 9" }, Statistics());

        Hold(2.5f);
        // Two holds of 2.5 s do not add up: each release restarts the count.
        Hold(2.5f);
        Assert.Equal("StatsGame", SceneManager.GetActiveScene().name);
        Hold(3.2f);
        Assert.Equal("RaffleSettings", SceneManager.GetActiveScene().name);
        // RaffleSettings records the scene it was opened from, which is where its buttons return.
        Assert.Equal("StatsGame", RaffleSettings.lastScene);
    }

    [Fact]
    public void SaveAndPlayKeepsWhatWasTypedAcrossARestartAndReturnsToTheGame()
    {
        PlayerPrefs.SetInt("credito", 500);
        Load("StatsGame");
        Hold(3.2f);
        // The credits field shows the saved 500; the other fields show their defaults.
        Assert.Equal(new[] { "70", "500", "1200", "10", "25" },
            new[] { "maxRate", "credits", "accumulatedReward", "badMode/gamesAmount", "badMode/prizesProbability" }.Select(Field));

        Enter("maxRate", "65");
        Enter("credits", "900");
        Enter("badMode/gamesAmount", "12");
        Call("RaffleSettings.SaveAndPlayButton");
        Assert.Equal("StatsGame", SceneManager.GetActiveScene().name);
        // Saving writes the typed credits at once, while the game scene is active again.
        Assert.Equal(900, PlayerPrefs.GetInt("credito"));

        Restart();
        Load("RaffleSettings");
        // The typed values survive a restart of the app.
        Assert.Equal(new[] { "65", "900", "12" }, new[] { "maxRate", "credits", "badMode/gamesAmount" }.Select(Field));
    }

    [Fact]
    public void ReturnLeavesWithoutSavingAndClearDataDeletesEveryKey()
    {
        PlayerPrefs.SetInt("credito", 500);
        Load("StatsGame");
        Hold(3.2f);
        Enter("credits", "900");
        Call("RaffleSettings.ReturnButton");
        Assert.Equal("StatsGame", SceneManager.GetActiveScene().name);
        // Return discards the typed 900.
        Assert.Equal(500, PlayerPrefs.GetInt("credito"));

        Hold(3.2f);
        Call("RaffleSettings.ClearDataButton");
        Assert.Empty(PlayerPrefs.All);
    }

    [Fact]
    public void ReadingShowsTheMetersInReaisAndOpensAndClosesTheCashInAndCashOutLists()
    {
        Meters(4000, 3000, 2000, 1500);
        Load("leitura");
        // Meters are in cents, so 4000 shows R$ 40,00. The balance is entradas minus saidas, 4000
        // - 3000 = 1000, shown as R$ 10,00. Payments are 3000 / 4000 = 75% and prizes 1500 / 2000
        // = 75%.
        Assert.Equal(new[] { "4000 R$ 40,00", "3000 R$ 30,00", "R$ 20,00", "R$ 15,00", "R$ 10,00", "75.00%", "75.00%" },
            new[] { "Entradas", "Saidas", "Apostas", "Premios", "Balanco", "PerPagamentos", "PerPremios" }.Select(t => Shown("Text_" + t)));
        // A positive balance shows in blue.
        Assert.Equal(Color.blue, GameObject.Find("Text_Balanco").GetComponent<Text>().color);

        Press(KeyCode.Y);
        Wait(0.1f);
        Assert.NotNull(GameObject.Find("entradas/TextData_0"));
        // The cash-in list opens over the reading screen, which stays loaded.
        Assert.NotNull(GameObject.Find("leitura/Text_Entradas"));
        Press(KeyCode.B);
        Wait(0.2f);
        Assert.Null(GameObject.Find("entradas"));
        Press(KeyCode.N);
        Wait(0.1f);
        Assert.NotNull(GameObject.Find("saidas/TextValida_0"));
        Press(KeyCode.B);
        Wait(0.2f);
        Assert.Null(GameObject.Find("saidas"));
        Press(KeyCode.B);
        Wait(0.2f);
        // B first closes the open list and, with none open, closes the reading screen.
        Assert.Null(GameObject.Find("leitura"));

        // No balance shows in red; with no prize its percentage stays at zero.
        Meters(3000, 3000, 0, 0);
        Load("leitura");
        Assert.Equal(Color.red, GameObject.Find("Text_Balanco").GetComponent<Text>().color);
        Assert.Equal("0.00%", TextOf("Text_PerPremios"));
    }

    [Fact]
    public void CashInListShowsFifteenRecordsNewestFirstScrollsOneRowWithinTheListAndCloses()
    {
        variaveis.path = Path.Combine(Application.persistentDataPath, "entrada.xml");
        // Seventeen records of 100·i cents, record i worth R$ i,00.
        for (int i = 1; i <= 17; i++) new DataContainer().setEntrada(100 * i, "record " + i, variaveis.path);
        Load("entradas");
        Assert.Equal(("record 17", "R$ 17,00"), Row(0));
        // Fifteen rows, newest first: row 0 is record 17 and row 14 is record 3.
        Assert.Equal(("record 3", "R$ 3,00"), Row(14));

        Press(KeyCode.N);
        Assert.Equal(("record 16", "R$ 16,00"), Row(0));
        Press(KeyCode.N);
        Press(KeyCode.N);
        // The third N does nothing: the list stops with record 1 in the last row, two rows down.
        Assert.Equal(("record 1", "R$ 1,00"), Row(14));
        Press(KeyCode.Y);
        // Y scrolls back up one row.
        Assert.Equal(("record 16", "R$ 16,00"), Row(0));

        Press(KeyCode.B);
        Wait(0.2f);
        Assert.Null(GameObject.Find("TextData_0"));
    }

    [Fact]
    public void CashOutListShowsItsFewRecordsWithValidationAndBlankRowsAndDoesNotScroll()
    {
        variaveis.path2 = Path.Combine(Application.persistentDataPath, "saidas.xml");
        new DataContainer2().setSaida(300, "first", "A1B2", variaveis.path2);
        new DataContainer2().setSaida(2550, "second", "C3D4", variaveis.path2);
        Load("saidas");
        // With two records, N leaves the rows where they are.
        Press(KeyCode.N);

        Assert.Equal(new[] { "second", "R$ 25,50", "C3D4" }, Columns(0));
        Assert.Equal(new[] { "first", "R$ 3,00", "A1B2" }, Columns(1));
        // Rows without a record show a placeholder date, R$ 0,00 and "2".
        Assert.Equal(new[] { "**/**/**** - **:**:**", "R$ 0,00", "2" }, Columns(2));
    }

    [Fact]
    public void ParametersLoadSlidersRelabelAtOnceNSavesYReloadsAndBCloses()
    {
        PlayerPrefs.SetString("Sigla", "AB1234");
        PlayerPrefs.SetInt("dificul", 30);
        Database.SetDouble("acumatual", 1500);
        Load("parametros");
        // The saved difficulty of 30 shows as a 70% return, which is 100 minus the difficulty.
        Assert.Equal(new[] { "AB1234", "70%", "5.00" }, new[] { "TextSigla", "TextRet", "TextPerAcu" }.Select(TextOf));
        Assert.Equal(new[] { "30000.00", "1500.00", "100000.00", "700.00", "1200.00" },
            new[] { "TextAcum1Min", "TextAcum1Atu", "TextAcum1Max", "TextAcum2Atu", "TextAcum3Atu" }.Select(Field));

        GameObject.Find("slDificul").GetComponent<Slider>().value = 25;
        GameObject.Find("sldPer").GetComponent<Slider>().value = 8;
        // Moving the slider relabels the return at once: 100 - 25 = 75%.
        Assert.Equal("75%", TextOf("TextRet"));
        Enter("TextAcum1Atu", "2000");
        Enter("TextAcum1Min", "25000");
        Enter("TextAcum2Max", "5000");
        Press(KeyCode.N);
        Assert.Equal(25, PlayerPrefs.GetInt("dificul"));
        Assert.Equal(2000, Database.GetDouble("acumatual", 0));
        // A cleared field saves nothing.
        Enter("TextAcum1Atu", "3000");
        Enter("TextAcum2Max", "");
        Press(KeyCode.N);
        // One cleared field stops the whole save, so the 3000 typed here is not saved.
        Assert.Equal(2000, Database.GetDouble("acumatual", 0));

        Enter("TextAcum1Atu", "5");
        Press(KeyCode.Y);
        // Y reloads the saved values and drops the unsaved 5.
        Assert.Equal(new[] { "2000.00", "25000.00", "5000.00" }, new[] { "TextAcum1Atu", "TextAcum1Min", "TextAcum2Max" }.Select(Field));
        // The percentage slider's 8 shows as "8.00" only after the reload.
        Assert.Equal("8.00", TextOf("TextPerAcu"));
        Press(KeyCode.B);
        Wait(0.2f);
        Assert.Null(GameObject.Find("parametros"));
    }

    [Fact]
    public void SimulationWipesTheSavedDataThenPlaysTenGamesAFrame()
    {
        PlayerPrefs.SetInt("credito", 500);
        Load("Test1");
        // Loading the simulation deletes every saved key, credits included.
        Assert.False(PlayerPrefs.HasKey("credito"));
        int games = PlayerPrefs.GetInt("GameCount");
        Engine.Step(Frame);

        // One frame plays ten games.
        Assert.Equal(games + 10, PlayerPrefs.GetInt("GameCount"));
        Assert.Matches(@"^Gasto: \d+$", TextOf("StatisticsUI/spentText"));
    }

    [Fact]
    public void ResolutionManagerForcesFourByThreeAndStretchesItsObjectsAndScreenHelperKeepsTheWidth()
    {
        // A fresh run on a 1280x720 screen.
        Screen.SetResolution(1280, 720, false);
        // Resets the non-public static NEW_HEIGHT to -1, so ResolutionManager acts as on a fresh
        // run.
        typeof(ResolutionManager).GetField("NEW_HEIGHT", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        Load("tools");
        // The width is kept and the height becomes 1280 × 3 / 4 = 960.
        Assert.Equal("1280x960", TextOf("Screen"));
        // The background is scaled to 720 / 960 = 0.75 of its width.
        Assert.Equal(0.75f, GameObject.Find("Background").transform.localScale.x);

        Call("ScreenCaller.SetResolution", "16", "9");
        Assert.Equal("1280x720", TextOf("Screen"));
        Assert.Equal(1.6f, GameObject.Find("Screen").transform.localScale.x, 3);
    }

    [Fact]
    public void ReSkinSwapsEachSpriteForThePackedOneOfTheSameName()
    {
        Load("tools");
        // Single requires exactly one sprite under that resources path.
        Sprite packed = Resources.LoadAll<Sprite>("Games/ShowBall").Single();
        Engine.Step(Frame);
        Assert.Same(packed, GameObject.Find("Ball").GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void EventSystemCheckerAddsAnEventSystemOnlyToASceneWithoutOne()
    {
        Load("tools");
        EventSystem added = UnityEngine.Object.FindObjectsOfType<EventSystem>().Single();
        // The tools scene has no EventSystem, so the checker adds one and forces its input module
        // active.
        Assert.True(added.GetComponent<StandaloneInputModule>().forceModuleActive);

        Engine.RegisterScene("WithEventSystem", () =>
        {
            SceneBuilder.Add<EventSystem>("OwnEventSystem");
            SceneBuilder.Add<EventSystemChecker>("EventSystemChecker");
        });
        Load("WithEventSystem");
        // A scene that already has an EventSystem keeps only its own.
        Assert.Equal("OwnEventSystem", UnityEngine.Object.FindObjectsOfType<EventSystem>().Single().name);
    }

    [Fact]
    public void ImageSlidesToTheCentreAndTheResetButtonReloadsTheFirstScene()
    {
        Load("tools");
        GameObject slide = GameObject.Find("Slide");
        Assert.Equal("-100, 430", TextOf("SlideRect"));
        Wait(1.1f);
        // The image moves from x = -100 to 590 within 1.1 s.
        Assert.Equal("590, 430", TextOf("SlideRect"));

        CrossPlatformInputManager.PressButton("ResetObject");
        Engine.Step(Frame);
        // A destroyed Unity object compares as false, so the reset has removed the old slide.
        Assert.False(slide);
        Assert.Equal("tools", SceneManager.GetActiveScene().name);
        Engine.Step(Frame);
        // One frame after the reload the new slide starts again off to the left.
        Assert.StartsWith("-", TextOf("SlideRect"));
    }

    [Fact]
    public void BobMovesOutAndBackToZeroAndTheFollowerKeepsToItPlusTheOffset()
    {
        Load("tools");
        Transform bob = GameObject.Find("Bob").transform, follower = GameObject.Find("Follower").transform;
        Call("BobCaller.Bob");
        float lowest = 0f;
        // Over 35 frames the follower stays exactly 7.5 above Bob.
        for (int i = 0; i < 35; i++)
        {
            Engine.Step(Frame);
            lowest = Mathf.Min(lowest, bob.position.y);
            Assert.Equal(bob.position + new Vector3(0f, 7.5f, 0f), follower.position);
        }
        // Bob dips to between -0.2 and -0.15 before returning exactly to zero.
        Assert.InRange(lowest, -0.2f, -0.15f);
        Assert.Equal(Vector3.zero, bob.position);
    }

    private static string[] Statistics()
    {
        return new[] { "gainText", "spentText", "rateText", "luckModeText" }.Select(t => TextOf("StatisticsUI/" + t)).ToArray();
    }

    /// <summary>Holds the primary button that long, then lets it go.</summary>
    private static void Hold(float seconds)
    {
        Input.SetMouse(true, Vector3.zero);
        Wait(seconds);
        Input.SetMouse(false, Vector3.zero);
        // The extra frame lets the scripts see the release.
        Engine.Step(Frame);
    }

    private static void Press(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Step(Frame);
    }

    private static string Field(string path)
    {
        return GameObject.Find(path).GetComponent<InputField>().text;
    }

    private static void Enter(string path, string text)
    {
        GameObject.Find(path).GetComponent<InputField>().text = text;
    }

    private static void Meters(int entradas, int saidas, int apostas, int premios)
    {
        PlayerPrefs.SetInt("entrada", entradas);
        PlayerPrefs.SetInt("saida", saidas);
        PlayerPrefs.SetInt("aposta", apostas);
        PlayerPrefs.SetInt("premio", premios);
    }

    /// <summary>A label's text; the currency's space may be a no-break space, as the system's
    /// culture data has it.</summary>
    private static string Shown(string name)
    {
        // Replaces each U+00A0 no-break space with a plain space.
        return TextOf(name).Replace('\u00a0', ' ');
    }

    private static (string, string) Row(int i)
    {
        return (Shown("TextData_" + i), Shown("TextValor_" + i));
    }

    private static string[] Columns(int i)
    {
        return new[] { Shown("TextData_" + i), Shown("TextValor_" + i), Shown("TextValida_" + i) };
    }
}
