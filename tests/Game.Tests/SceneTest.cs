using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Each test starts the player afresh: an empty persistentDataPath of its own, no
/// objects, the host's scene builders, and no game server unless it starts one.</summary>
public abstract class SceneTest : IDisposable
{
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    private GameServer server;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("UNITY_HOST_MAP", null);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        SceneBuilder.RegisterAll();
    }

    /// <summary>Starts the game server stand-in on a free local port and points WWW at it.</summary>
    protected void StartServer(int syncBonus = 0)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new GameServer(port, syncBonus);
        Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "game-server.example=127.0.0.1:" + port);
    }

    protected static void Load(string scene)
    {
        Engine.Load(scene, false);
        Engine.Step(SceneBuilder.FrameTime);
    }

    protected static void Wait(float seconds)
    {
        Engine.Run(seconds, SceneBuilder.FrameTime);
    }

    protected static object Call(string target, params string[] args)
    {
        object result = Program.Call(target, args);
        Engine.Step(SceneBuilder.FrameTime);
        return result;
    }

    protected static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    public void Dispose()
    {
        Engine.Reset();
        server?.Dispose();
        Environment.SetEnvironmentVariable("UNITY_HOST_MAP", null);
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
