/*
 * Tests the lobby scene "GameMenu" by seeding PlayerPrefs, loading the scene and pressing its
 * buttons through Call. The outcome is read from labels through TextOf and from saved values in
 * PlayerPrefs. Tests that need the server call StartServer first, and the one that omits it
 * expects the communication error. The tests cover the saved-state display, locked and unlocked
 * games, the daily reward and daily credits, purchases, unavailable offers and video, the bonus
 * roulette and swiping the game list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The lobby, scene "GameMenu", driven as the player does (jobs L1–L7, L9).</summary>
public class LobbyTests : SceneTest
{
    [Fact]
    public void OpeningShowsSavedCreditsLevelAndProgressAndTheOfflineNotice()
    {
        PlayerPrefs.SetInt("credito", 1234);
        PlayerPrefs.SetFloat("Score", 150f);
        Load("GameMenu");
        Wait(0.5f);

        Assert.Equal("1234", TextOf("txtGanho"));
        // A saved score of 150 maps to level 2 with 25% progress toward the next level.
        Assert.Equal("2", TextOf("txtLevel"));
        Assert.Equal("25%", TextOf("txtScore"));
        Assert.Equal("Offline", TextOf("txtTempo"));
        Assert.Contains("(Modo Offline)", TextOf("texto"));
    }

    [Fact]
    public void LockedGameShowsItsLevelForAWhileAndAnUnlockedOneLoadsItsScene()
    {
        // NineBalls is registered as a scene holding a single empty object, so only the active
        // scene name shows that it loaded.
        Engine.RegisterScene("NineBalls", () => new GameObject("NineBallsRoot"));
        Load("GameMenu");
        Assert.Null(GameObject.Find("NineBalls/PadlockPosition/Padlock(Clone)"));
        // NineBalls carries no padlock, while SilverBall shows one labelled with its unlock level
        // 2.
        Assert.Equal("L2", TextOf("SilverBall/PadlockPosition/Padlock(Clone)/LevelText"));

        Call("UIGameList.GameClicked", "SilverBall");
        Assert.Equal("Atinja o nível 2 para desbloquear esse jogo", TextOf("LockedMessage/message"));
        // The locked message is removed on its own within 3.5 s.
        Wait(3.5f);
        Assert.Null(GameObject.Find("LockedMessage"));

        Call("UIGameList.GameClicked", "NineBalls");
        Assert.Equal("NineBalls", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DailyRewardOfTheStreakDayIsCollectedOncePerDay()
    {
        StartServer();
        PlayerPrefs.SetInt("credito", 100);
        Load("GameMenu");
        Wait(1.5f);
        Assert.NotNull(GameObject.Find("RecompensaDiaria"));
        Call("MenuScript.showRoleta");
        // ExitRoleta adds the given amount, as the 4900 + 100 = 5000 case below shows, so credits
        // are 350 here. The streak-day reward collected next is therefore 500, bringing the total
        // to 850.
        Call("MenuScript.ExitRoleta", "250");

        Call("painelScript.ColetarRecompensa");
        Wait(3f);
        Assert.Equal(850, PlayerPrefs.GetInt("credito"));
        Assert.Equal("850", TextOf("txtGanho"));
        // The stored streak day after the first collection is 1.
        Assert.Equal(1, PlayerPrefs.GetInt("LAST_REWARD"));
        // A prize below one coin's value is shown in the total at once.
        var painel = Object.FindObjectOfType<painelScript>();
        // The effect runs from a total of 850 and adds 50.
        painel.gainCoinsFX.Run(850, 50, painel.dailyRewardCoinsStartPosition);
        Assert.Equal("900", TextOf("txtGanho"));

        // Reloading on the same day shows no reward panel, so the reward is collected once per
        // day.
        Load("GameMenu");
        Wait(1.5f);
        Assert.Null(GameObject.Find("RecompensaDiaria"));
    }

    [Fact]
    public void DailyCreditsAreRefusedWithEnoughCreditsGrantedOnceThenRefused()
    {
        StartServer();
        PlayerPrefs.SetInt("credito", 5000);
        Load("GameMenu");
        Call("painelScript.SolicitarDiario");
        // Holding 5000 credits is already enough to be refused.
        Assert.Equal("Você possui 5000 créditos", TextOf("texto"));

        PlayerPrefs.SetInt("credito", 4900);
        Load("GameMenu");
        Call("MenuScript.showRoleta");
        Call("MenuScript.ExitRoleta", "100");
        Assert.Equal("5000", TextOf("txtGanho"));
        Call("painelScript.SolicitarDiario");
        // Exactly 5000 reached through the roulette is refused as well.
        Assert.Equal("Você possui 5000 créditos", TextOf("texto"));

        PlayerPrefs.SetInt("credito", 100);
        Load("GameMenu");
        Call("painelScript.SolicitarDiario");
        Assert.Equal("Parabéns ganhou  2000  créditos diários", TextOf("texto"));
        // Daily credits add 2000 to the 100 held.
        Assert.Equal(2100, PlayerPrefs.GetInt("credito"));
        Call("painelScript.SolicitarDiario");
        // A second request on the same day is refused and leaves the credits at 2100.
        Assert.Equal("Você já solicitou hoje", TextOf("texto"));
        Assert.Equal(2100, PlayerPrefs.GetInt("credito"));
    }

    [Fact]
    public void DailyCreditsWithTheServerDownShowTheCommunicationError()
    {
        // No server is started here, so the request cannot be answered.
        Load("GameMenu");
        Call("painelScript.SolicitarDiario");
        Assert.Equal("Erro de comunicação com o servidor", TextOf("texto"));
    }

    [Fact]
    public void PurchaseAnsweredUnpaidShowsTheFailureAndAPaidOneAddsTheProductsCredits()
    {
        PlayerPrefs.SetInt("credito", 100);
        Load("GameMenu");
        Wait(0.5f);
        Call("painelScript.Purchase", "creditos_5000");
        Assert.Equal("Falha ao comprar créditos", TextOf("texto"));
        // An unapproved purchase changes no credits.
        Assert.Equal(100, PlayerPrefs.GetInt("credito"));

        // Approves one purchase only; the later GetCreditsPopup purchase in NineBalls fails again.
        UnityPurchasing.ApproveNextPurchase();
        Call("painelScript.Purchase", "creditos_5000");
        Assert.Equal("Parabéns comprou  5000 créditos", TextOf("texto"));
        Call("painelScript.HideDialog");
        // The dialog and popups are closed before waiting so the credited total can settle.
        foreach (var message in Object.FindObjectsOfType<MessagePopup>()) message.Hide();
        Wait(1f);
        // The product adds 5000 to the 100 held.
        Assert.Equal(5100, PlayerPrefs.GetInt("credito"));

        Load("NineBalls");
        Call("GetCreditsPopup.Purchase", "creditos_5000");
        Assert.Equal("Falha ao comprar créditos", TextOf("MessagePopup/content/topMessageText"));
    }

    [Fact]
    public void OffersAndRewardedVideoAreUnavailableAndTheFallbackIsShown()
    {
        Load("GameMenu");
        Wait(0.5f);
        Call("painelScript.ShowOffers");
        Assert.Equal("Falha ao solicitar ofertas da TapJoy", TextOf("texto"));

        Load("NineBalls");
        Call("GetCreditsPopup.showRewardVideo");
        GameObject content = GameObject.Find("GetCreditsPopup").transform.Find("content").gameObject;
        // With no rewarded video available, the popup shows the purchase canvas instead of the
        // reward canvas.
        Assert.True(content.transform.Find("canvasPurchase").gameObject.activeSelf);
        Assert.False(content.transform.Find("canvasReward").gameObject.activeSelf);
    }

    [Fact]
    public void BonusRouletteTurnsToTheDrawnSlotShowsAndPaysThePrize()
    {
        StartServer();
        PlayerPrefs.SetInt("credito", 100);
        Load("GameMenu");
        Call("MenuScript.showRoleta");
        var wheel = Object.FindObjectOfType<spin>();
        Call("spin.roda");
        // Steps up to 600 frames until the wheel stops and the prize label is filled.
        for (int i = 0; i < 600 && TextOf("Roleta(Clone)/txtPremio") == ""; i++) Engine.Step(SceneBuilder.FrameTime);

        Assert.Equal("Parabéns Ganhou " + wheel.premio + " Créditos", TextOf("Roleta(Clone)/txtPremio"));
        // Subtracting the whole turns leaves the stopping angle. It must be a multiple of 15
        // between 0 and 345, one of 24 slots.
        float slot = wheel.currentRotation - wheel.voltas * 360;
        Assert.InRange(slot, 0f, 345f);
        Assert.Equal(0f, slot % 15f, 3);
        Quaternion turned = wheel.Roleta.transform.rotation;
        // For a turn about z alone, z = sin(θ/2) and w = cos(θ/2), so 2·atan2(z, w) is θ in
        // degrees. Adding 360 and taking the remainder maps it into 0..360, so -30 becomes 330.
        float angle = (float)(2 * System.Math.Atan2(turned.z, turned.w) * 180 / System.Math.PI);
        Assert.Equal(slot, (angle + 360f) % 360f, 1);
        Wait(6f);
        Assert.Null(GameObject.Find("Roleta(Clone)"));
        // After the popup closes, the prize has been added to the 100 credits held.
        Assert.Equal(100 + wheel.premio, PlayerPrefs.GetInt("credito"));
        Call("painelScript.SolicitarDiario");
        // The roulette prize does not block the daily credits, which still add 2000.
        Assert.Equal(2100 + wheel.premio, PlayerPrefs.GetInt("credito"));
    }

    [Fact]
    public void SwipeLeftAndRightMoveTheGameListOneItem()
    {
        Load("GameMenu");
        Transform games = GameObject.Find("Games").transform;
        Swipe(400f, 200f);
        // A leftward drag of 200 moves the list to x = -3, one item's step, and the rightward drag
        // brings it back to 0.
        Assert.Equal(-3f, games.localPosition.x);
        Swipe(100f, 300f);
        Assert.Equal(0f, games.localPosition.x);
    }

    /// <summary>
    /// Press, drag and release each get their own frame, so the list sees three separate mouse
    /// states.
    /// </summary>
    private static void Swipe(float fromX, float toX)
    {
        Input.SetMouse(true, new Vector3(fromX, 300f));
        Engine.Step(SceneBuilder.FrameTime);
        Input.SetMouse(true, new Vector3(toX, 300f));
        Engine.Step(SceneBuilder.FrameTime);
        Input.SetMouse(false, new Vector3(toX, 300f));
        Engine.Step(SceneBuilder.FrameTime);
    }
}
