/*
 * Tests that Database's counters, totals, credits and jackpots, and the XML cash ledgers, outlast
 * a restart. Each test writes through one object, calls Restart from GameTest to unload objects
 * and keep only saved PlayerPrefs, then reads back through new instances. A pass therefore shows
 * that the value reached storage and was not just held by the writer. Admin supplies a Database
 * with its admin settings loaded, and Meter reads one counter fresh.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The machine's counters, credits and jackpots (Database) and the cash-in and cash-out
/// ledgers (DataContainer, DataContainer2).</summary>
public class DatabaseTests : GameTest
{
    public class CreditsListener : MonoBehaviour
    {
        /// <summary>
        /// Starts at -1 so the assertion can tell a listener that was never told from one told
        /// zero.
        /// </summary>
        public int Credits = -1;

        private void OnSetCredits(DatabaseHandler.OnSetCreditsEvent e)
        {
            Credits = e.Value;
        }
    }

    private static Database Admin()
    {
        new GameObject("DatabaseHandler").AddComponent<DatabaseHandler>();
        var database = new Database();
        database.GetAdmin();
        return database;
    }

    /// <summary>
    /// A new Database per read, so the counter comes from storage rather than from the instance
    /// that wrote it.
    /// </summary>
    private static int Meter(int index)
    {
        var database = new Database();
        database.GetLeitura(index);
        return database.leitura;
    }

    [Fact]
    public void Meters_add_each_amount_and_keep_it_across_a_restart()
    {
        var database = new Database();
        for (int meter = 0; meter < 4; meter++)
        {
            database.SetLeitura(meter, 100);
            // Negative amounts subtract: meter 0 gets 100 + (0 - 2) = 98 and meter 3 gets 100 + 1
            // = 101.
            database.SetLeitura(meter, meter - 2);
        }

        Restart();

        Assert.Equal(new[] { 98, 99, 100, 101 }, Enumerable.Range(0, 4).Select(Meter));
    }

    [Fact]
    public void Bets_and_wins_add_to_the_saved_totals_and_the_bets_meter_follows_them()
    {
        PlayerPrefs.SetInt("aposta", 100);
        PlayerPrefs.SetInt("ganho", 40);
        // Seeded before Admin so GetAdmin reads them into apostadoTotal and ganhoTotal.
        PlayerPrefs.SetInt("caixa", 500);
        Database database = Admin();
        Assert.Equal((100, 40), (database.apostadoTotal, database.ganhoTotal));

        database.SetAposta(12);
        database.SetGanho(8);
        Restart();

        Assert.Equal(112, Meter(2));
        Assert.Equal(48, new Database().GetGanho());
        // The box total rises by the bet only (500 + 12), while the wins total is kept apart (40 +
        // 8 = 48) and meter 2 follows the bets total (100 + 12).
        Assert.Equal(512, PlayerPrefs.GetInt("caixa"));
    }

    [Fact]
    public void Difficulty_holds_the_payout_while_it_is_over_the_setting_but_one_draw_in_ten()
    {
        Database database = Admin();
        database.apostadoTotal = 1000;
        database.ganhoTotal = 1400;
        // (1400 - 1000) / 1000 = 40 %, the default setting.
        Assert.All(Enumerable.Range(0, 50), _ => Assert.True(database.downDificult()));

        // With the payout at 40 % and the setting now 39, only about one call in ten is expected
        // true, about 50 of 500; the range 20 to 90 leaves room for chance.
        database.SetDificul(39);
        int downs = Enumerable.Range(0, 500).Count(_ => database.downDificult());
        Assert.InRange(downs, 20, 90);
    }

    [Fact]
    public void Jackpots_start_from_their_settings_keep_exact_values_and_the_first_resets_to_its_start()
    {
        Database database = Admin();
        database.SetAcum2Ini(900);
        // Jackpot 0 starts at 30000, jackpot 1 at the 900 just set, and jackpot 2 at 1200.
        Assert.Equal(new[] { 30000, 900, 1200.0 }, Enumerable.Range(0, 3).Select(database.GetAcumulado));

        // Compared exactly as doubles after the restart, so any rounding on the way to storage,
        // such as through a float, fails the test.
        database.SetAcumulado(0, 31234.56789);
        database.SetAcumulado(2, 1300.25);
        Restart();
        database = Admin();
        Assert.Equal(new[] { 31234.56789, 900, 1300.25 }, Enumerable.Range(0, 3).Select(database.GetAcumulado));

        // The first jackpot goes back to its start of 30000, not to zero.
        database.ResetAcumulado();
        Assert.Equal(30000, database.GetAcumulado(0));
    }

    [Fact]
    public void Credits_are_saved_and_every_object_is_told_the_new_amount()
    {
        // Created before the credits change so it is in the scene when the amount is sent; its
        // field is read after Restart has unloaded it.
        CreditsListener listener = new GameObject("Panel").AddComponent<CreditsListener>();
        Database database = Admin();

        database.SetCredito(250);
        Restart();

        Assert.Equal(250, listener.Credits);
        Assert.Equal(250, new Database().GetCredito());
    }

    [Fact]
    public void Cash_in_records_are_kept_in_the_XML_file_newest_first()
    {
        // Points the ledger at the test's own folder. setEntrada is given the path, while
        // leEntradas reads variaveis.path, so both must match.
        variaveis.path = Path.Combine(DataPath, "entradas.xml");
        new DataContainer().setEntrada(100, "01/02/2024 10:00", variaveis.path);
        new DataContainer().setEntrada(50, "02/02/2024 11:30", variaveis.path);

        var records = DataContainer.Load(variaveis.path).Entradas.Select(e => (e.Valor, e.Data));

        // Added as 100 and then 50, read back with the later record, 50, first.
        Assert.Equal(new[] { (50.0, "02/02/2024 11:30"), (100.0, "01/02/2024 10:00") }, records);
        var read = new DataContainer();
        read.leEntradas();
        // The reader that takes no path must give the same records in the same order as Load.
        Assert.Equal(records, read.Entradas.Select(e => (e.Valor, e.Data)));
    }

    [Fact]
    public void Cash_out_records_are_kept_in_the_XML_file_newest_first_with_their_validation()
    {
        variaveis.path2 = Path.Combine(DataPath, "saidas.xml");
        // Each cash-out also keeps its validation code, checked with its value and date below.
        new DataContainer2().setSaida(300, "01/02/2024 10:00", "A1B2", variaveis.path2);
        new DataContainer2().setSaida(20, "03/02/2024 09:15", "C3D4", variaveis.path2);

        var records = DataContainer2.Load(variaveis.path2).saidas.Select(s => (s.Valor, s.Data, s.Validacao));

        Assert.Equal(new[] { (20.0, "03/02/2024 09:15", "C3D4"), (300.0, "01/02/2024 10:00", "A1B2") }, records);
    }
}
