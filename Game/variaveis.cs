/*
 * Holds static state shared by the screen scripts: numeric screen ids that those scripts compare
 * with curScene to decide which screen handles input, plus shared counters and strings. The Sai
 * coroutines set curScene back to mainScene, which starts at 0 like curScene.
 */
using UnityEngine;

[System.Serializable]
public class variaveis : MonoBehaviour {

 public static int menuScene = -1;
 public static int caldeiraoScene = 1;
 public static int morangoScene = 2;
 public static int dadoScene = 3;
 public static int roletaScene = 4;
 public static int tabelaScene = 5;
 public static int leituraScene = 6;
 public static int entradaScene = 7;
 public static int paramScene = 8;
 public static int saidaScene = 9;
 public static int dobraScene = 10;
 public static int Era = 1;
 public static int credito = 0;
 public static int caldBonus = 0; // Variável de Caldeirão
 public static int caldPremio = 0;
 public static int caldCredito = 0;
 public static string path;
 public static string path2;
 public static int curScene = 0;
 public static int mainScene = 0;
 public static bool isAbobora = false;
 public static int Jogo = 0; // Caldeirão(0), Morango(1)
 public static int Hallo = 0;

public void Start () {
}

public void Update () {

}}
