using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A fresh start of the player (see GameTest) with the host's scene builders, and no
/// game server unless the test starts one.</summary>
public abstract class SceneTest : GameTest
{
    private GameServer server;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("UNITY_HOST_MAP", null);
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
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

    public override void Dispose()
    {
        base.Dispose();
        server?.Dispose();
        Environment.SetEnvironmentVariable("UNITY_HOST_MAP", null);
    }
}
