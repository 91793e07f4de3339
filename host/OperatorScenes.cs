using UnityEngine;
using UnityEngine.UI;

/// <summary>The operator screens: "RaffleSettings" (opened by the statistics overlay's 3 s hold),
/// the meter reading "leitura" with its cash-in and cash-out lists "entradas" and "saidas" (loaded
/// over it), the parameters "parametros" and the raffle simulation "Test1"; the PrizeManager draw
/// "prizes" and the utility parts "tools" are in OperatorTools.cs.</summary>
public static class OperatorScenes
{
    public static void Register()
    {
        Engine.RegisterScene("RaffleSettings", RaffleSettingsScene);
        Engine.RegisterScene("leitura", Leitura);
        Engine.RegisterScene("entradas", Entradas);
        Engine.RegisterScene("saidas", Saidas);
        Engine.RegisterScene("parametros", Parametros);
        Engine.RegisterScene("Test1", Test1Scene);
        OperatorTools.Register();
    }

    /// <summary>RaffleSettings with its input fields, the five luck modes' three fields each.</summary>
    public static void RaffleSettingsScene()
    {
        SceneBuilder.Managers();
        var settings = SceneBuilder.Add<RaffleSettings>("RaffleSettings");
        foreach (string mode in new[] { "badMode", "mediumMode", "neutralMode", "luckMode", "moderateMode" })
        {
            Transform row = SceneBuilder.Obj(mode, settings.transform).transform;
            SceneBuilder.Set(settings, mode, new RaffleSettings.Mode
            {
                gamesAmount = SceneBuilder.Add<InputField>("gamesAmount", row),
                prizesProbability = SceneBuilder.Add<InputField>("prizesProbability", row),
                maxRateChange = SceneBuilder.Add<InputField>("maxRateChange", row)
            });
        }
        SceneBuilder.Fill(settings);
    }

    /// <summary>The meter reading: the seven labels ScriptLeitura finds by name, under one object
    /// tagged "leitura" as its B key destroys it.</summary>
    public static void Leitura()
    {
        SceneBuilder.Managers();
        Transform root = Panel<ScriptLeitura>("leitura");
        foreach (string name in new[] { "Text_Entradas", "Text_Saidas", "Text_Apostas", "Text_Premios", "Text_PerPremios", "Text_Balanco", "Text_PerPagamentos" })
            SceneBuilder.Label(name, root);
    }

    /// <summary>The cash-in list: 15 rows of date and value. The file is the one the games write
    /// (they set its path when they start).</summary>
    public static void Entradas()
    {
        variaveis.path = Application.persistentDataPath + "/entrada.xml";
        Rows(Panel<ScriptEntradas>("entradas"), "TextData_", "TextValor_");
    }

    /// <summary>The cash-out list: 15 rows of date, value and validation.</summary>
    public static void Saidas()
    {
        variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
        Rows(Panel<SaidaScript>("saidas"), "TextData_", "TextValor_", "TextValida_");
    }

    /// <summary>The parameters: the two sliders, three labels and nine jackpot fields that
    /// ScriptParametros finds by name.</summary>
    public static void Parametros()
    {
        SceneBuilder.Managers();
        Transform root = Panel<ScriptParametros>("parametros");
        SceneBuilder.Add<Slider>("slDificul", root);
        SceneBuilder.Add<Slider>("sldPer", root);
        foreach (string name in new[] { "TextRet", "TextPerAcu", "TextSigla" }) SceneBuilder.Label(name, root);
        foreach (string jackpot in new[] { "1", "2", "3" })
            foreach (string kind in new[] { "Min", "Atu", "Max" })
                SceneBuilder.Add<InputField>("TextAcum" + jackpot + kind, root);
    }

    /// <summary>The simulation Test1 with the statistics overlay reading its raffle manager.</summary>
    public static void Test1Scene()
    {
        SceneBuilder.Add<Test1>("Test1");
        SceneBuilder.Fill(SceneBuilder.Add<StatisticsUI>("StatisticsUI"));
    }

    /// <summary>A screen's object, tagged with its name (the tag its exit destroys), holding its script.</summary>
    private static Transform Panel<T>(string name) where T : Component
    {
        GameObject root = SceneBuilder.Obj(name);
        root.tag = name;
        root.AddComponent<T>();
        return root.transform;
    }

    private static void Rows(Transform root, params string[] columns)
    {
        for (int i = 0; i < 15; i++)
            foreach (string column in columns) SceneBuilder.Label(column + i, root);
    }
}
