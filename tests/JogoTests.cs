/*
 * Plays the game through the scene's text commands, one test per feature, and checks the UI texts,
 * sounds, tags, console output and saved JSON files that result. Each test inherits Partida, so it
 * runs in its own empty temporary save folder, and Dispose quits the engine, zeroes both joystick
 * axes and deletes the folder. Tests that start from saved data first call Engine.Quit, write the
 * JSON with Salvo and call Abrir again to build a new scene over that folder. Time moves forward
 * through the "esperar" command or through Engine.Frame inside Voar and Bater, so the asserted
 * positions and timings follow from simulated seconds.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>One test for each of the game's jobs, played as the example plays it.</summary>
public class JogoTests : Partida
{
    /// <summary>
    /// The base constructor has already redirected the console, so anything printed while the scene
    /// is built is captured too.
    /// </summary>
    public JogoTests() => Abrir();

    [Fact]
    public void Inicio_MostraOAviaoEmUsoComMoedasMultiplicadorRecordEMusica()
    {
        // With no save in the folder these are the defaults: the first plane, 1000 coins, X1 and a
        // record of 0, with the plane's script disabled until a round starts.
        Assert.Equal("Teco-teco", ScriptAviao.nomeDoAviao);
        Assert.False(ScriptAviao.enabled);
        Assert.Equal("1000", cena.gameManager.txtDinheiro.text);
        Assert.Equal("X1", cena.gameManager.txtMultiplicador.text);
        Assert.Equal("0", cena.gameManager.txtRecord.text);
        Assert.True(cena.gameManager.Menu.activeSelf && cena.gameManager.nuvemRecord.activeSelf);
        Assert.True(cena.gameManager.soundMenu.isPlaying);
    }

    [Fact]
    public void Rodada_EscondeOMenuCriaOsArcosAceleraEContaPontosEHoras()
    {
        cena.Comando("jogar");
        Assert.False(cena.gameManager.Menu.activeSelf);
        Assert.True(cena.gameManager.soundGame.isPlaying && !cena.gameManager.soundMenu.isPlaying);
        // The plane starts at z 0, so the first set of rings is placed 30 ahead of it.
        Assert.Equal(30, Proximo.transform.position.z);
        cena.Comando("esperar 2");
        Assert.True(ScriptAviao.aceleração > 5);
        Assert.True(Aviao.transform.position.z > 8);
        // 2.1 s (the tap and the wait) at X1 and a speed just over 5.
        Assert.Equal(10, int.Parse(cena.gameManager.txtPontuacao.text));
        // Compared to two decimal places, so frame rounding does not fail the check.
        Assert.Equal(2.1f, cena.patentes.horasDeVoo, 2);
    }

    [Fact]
    public void Joystick_MoveOAviaoPelaSensibilidade()
    {
        // The axes keep their values after the command, so the plane keeps being pushed during the
        // later 1 s wait.
        Comandos("config", "sensibilidade -5", "jogar", "eixo 1 -1", "esperar 0.02");
        // One step: the axis over the sensitivity, inverted, less the drag of 3 × 0.02.
        Assert.Equal(0.2f * 0.94f, ScriptAviao.rb.velocity.x, 4);
        // The vertical axis of -1 gives the opposite sign: -1 / -5 = 0.2, inverted to -0.2, times
        // 0.94 is -0.188.
        Assert.Equal(-0.2f * 0.94f, ScriptAviao.rb.velocity.y, 4);
        cena.Comando("esperar 1");
        Assert.True(Aviao.transform.position.x > 1 && Aviao.transform.position.y < -1);
        // The model pitches down toward 20 degrees and rolls right toward -30 at once.
        Vector3 modelo = ScriptAviao.Modelo.rotation.eulerAngles;
        // Euler angles read back between 0 and 360, so a right roll shows as 360 minus the angle:
        // z below 345 means at least 15 degrees of roll, and x above 10 means the pitch is past
        // half of 20.
        Assert.True(modelo.x > 10 && modelo.z > 180 && modelo.z < 345, "modelo " + modelo);
    }

    [Fact]
    public void Arcos_PosicoesECoresDistintasORastroMarcaOCentroEGiram()
    {
        cena.Comando("jogar");
        Obstaculos obstaculo = Proximo;
        Transform[] arcos = Arcos(obstaculo);
        Renderer[] meshes = { obstaculo.mesh1_arco_01, obstaculo.mesh1_arco_02, obstaculo.mesh1_arco_03 };
        // Three distinct local positions and three distinct colours show that the rings were
        // placed and tinted apart.
        Assert.Equal(3, arcos.Select(a => a.localPosition).Distinct().Count());
        Assert.Equal(3, meshes.Select(m => m.material.color).Distinct().Count());
        // Each ring has two renderers, and for the middle ring both share one colour.
        Assert.Equal(obstaculo.mesh2_arco_02.material.color, obstaculo.mesh1_arco_02.material.color);
        Color rastro = ScriptAviao.Rastro_01.startColor;
        Assert.Equal(rastro, ScriptAviao.Rastro_02.endColor);
        int centro = System.Array.FindIndex(meshes, m => m.material.color.Equals(rastro));
        // FindIndex gives -1 when nothing matches, so this range both requires a ring of the
        // trail's colour and allows it only in the first or second place.
        Assert.InRange(centro, 0, 1);
        // Only the ring of the trail's colour is tagged CentroArco; the other two keep Arco, in
        // the same order.
        Assert.Equal(new[] { "Arco", "Arco", "Arco" }.Select((t, i) => i == centro ? "CentroArco" : t), arcos.Select(a => a.tag));
        Quaternion arco = arcos[0].rotation, elice = Aviao.GetComponentInChildren<Elice>().transform.rotation;
        cena.Comando("esperar 0.1");
        // Both rotations were taken before the 0.1 s wait, so a change shows that the rings and
        // the propeller spin.
        Assert.NotEqual(arco, arcos[0].rotation);
        Assert.NotEqual(elice, Aviao.GetComponentInChildren<Elice>().transform.rotation);
    }

    [Fact]
    public void ArcoDaCorDoRastro_PagaMoedasMostraOGanhoE360()
    {
        cena.Comando("jogar");
        Voar(true);
        Assert.True(ScriptAviao.Vivo);
        // The ring pays between 50 and 149 coins over the starting 1000, and the gain is shown
        // with a plus sign: 1080 shows "+80".
        Assert.InRange(Dinheiro, 1050, 1149);
        Assert.Equal("+" + (Dinheiro - 1000), cena.gameManager.txtMaisDinheiro.text);
        Assert.True(cena.gameManager.objetoMaisDinheiro.activeSelf);
        Assert.True(ScriptAviao.animator.GetBool("360"));
        cena.Comando("esperar 2");
        // The gain popup is hidden again within 2 s.
        Assert.False(cena.gameManager.objetoMaisDinheiro.activeSelf);
    }

    [Fact]
    public void ConjuntoPassado_OProximoVem40a60AFrenteEOAntigoSomeEmUmSegundo()
    {
        cena.Comando("jogar");
        GameObject antigo = Proximo.gameObject;
        Voar(true);
        GameObject[] obstaculos = GameObject.FindGameObjectsWithTag("Obstaculo");
        Assert.Equal(2, obstaculos.Length);
        // The first set sat at z 30, so 40 to 60 beyond it gives 70 to 90; index 1 is taken as the
        // newer set.
        Assert.InRange(obstaculos[1].transform.position.z, 70, 90);
        Assert.Single(Arcos(obstaculos[1].GetComponent<Obstaculos>()), a => a.CompareTag("CentroArco"));
        cena.Comando("esperar 1");
        // Unity's == reports a destroyed object as null, so this checks that the old set was
        // destroyed within the second.
        Assert.True(antigo == null);
        Assert.Single(GameObject.FindGameObjectsWithTag("Obstaculo"));
    }

    [Fact]
    public void ArcoDeOutraCor_BateCaiCincoSegundosEEncerraARodada()
    {
        cena.Comando("jogar");
        Voar(false);
        Assert.False(ScriptAviao.Vivo);
        Assert.True(cena.gameManager.soundColliderArco.isPlaying);
        float pontos = float.Parse(cena.gameManager.txtPontuacao.text);
        // At 4.8 s after the crash the plane is still falling and the menu is hidden; 0.4 s later
        // the round has ended.
        cena.Comando("esperar 4.8");
        Assert.False(cena.gameManager.Menu.activeSelf);
        Assert.True(Aviao.transform.position.y < -2);
        cena.Comando("esperar 0.4");
        Assert.True(cena.gameManager.Menu.activeSelf && cena.gameManager.soundMenu.isPlaying);
        Assert.Equal("000000", cena.gameManager.txtPontuacao.text);
        Assert.False(ScriptAviao.enabled);
        Assert.Equal(0, Aviao.transform.position.z, 1);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Obstaculo"));
        long record = long.Parse(cena.gameManager.txtRecord.text);
        // The record is allowed to be up to 2 above the score read at the crash.
        Assert.InRange(record, pontos, pontos + 2);
        // The leaderboard report may carry the record or one less, so either is accepted.
        Assert.Contains(PlayGamesPlatform.Instance.reports, r => r == "LEADERBOARD_ID_RECORD " + record || r == "LEADERBOARD_ID_RECORD " + (record - 1));
        // Sorted file names, so exactly these three saves and nothing else are in the folder.
        Assert.Equal(new[] { "jogo.json", "loja.json", "patentes.json" }, Directory.GetFiles(pasta).Select(Path.GetFileName).Order());
    }

    [Fact]
    public void Loja_MostraPrecoEMultiplicadorCompraUsaESaiComOAviaoEmUso()
    {
        Engine.Quit();
        Salvo("jogo", "{\"saveDinheiro\":5000,\"saveSom\":1,\"saveSensibilidade\":-2.5}");
        Abrir();
        cena.Comando("direita");
        Assert.Equal("Caça", ScriptAviao.nomeDoAviao);
        Assert.Equal(("1500", "X2", "Comprar"), (cena.loja.txtValor.text, cena.loja.txtMultiplicador.text, cena.loja.txtBtn.text));
        cena.Comando("comprar");
        // 5000 − 1500 = 3500, and the bought plane is put in use at once with its X2.
        Assert.Equal((3500f, "Usando", "X2"), (Dinheiro, cena.loja.txtBtn.text, cena.gameManager.txtMultiplicador.text));
        Comandos("direita", "sair");
        // Leaving the shop while browsing keeps the plane in use rather than the one shown.
        Assert.Equal("Caça", ScriptAviao.nomeDoAviao);
        Comandos("esquerda", "comprar");
        // The owned first plane costs nothing to pick again, so the coins stay at 3500 and the
        // multiplier falls back to X1.
        Assert.Equal((3500f, "X1", "Teco-teco"), (Dinheiro, cena.gameManager.txtMultiplicador.text, ScriptAviao.nomeDoAviao));
        cena.Comando("direita");
        Assert.Equal(("0", "Usar"), (cena.loja.txtValor.text, cena.loja.txtBtn.text));
    }

    [Fact]
    public void Multiplicador_MostraOPrecoECompraComMoedas()
    {
        Comandos("simular", "multiplicador");
        Assert.Equal("Sera cobrado 0 moedas", cena.gameManager.txtMensagemCompraMultiplicador.text);
        Assert.Equal("X2", cena.gameManager.txtMultiplicador.text);
        Comandos("simular", "multiplicador");
        Assert.Equal("Sera cobrado 1000 moedas", cena.gameManager.txtMensagemCompraMultiplicador.text);
        // The first step to X2 costs 0; the next, to X3, costs 1000, which takes the starting 1000
        // coins to 0.
        Assert.Equal(("X3", 0f), (cena.gameManager.txtMultiplicador.text, Dinheiro));
    }

    [Fact]
    public void Configuracao_SomESensibilidadeValemNaHoraESaoSalvos()
    {
        Comandos("config", "som 0.3", "sensibilidade -4");
        GameManager gm = cena.gameManager;
        Assert.All(new[] { gm.soundDinheiro, gm.soundColliderArco, gm.soundMenu, gm.soundGame }, s => Assert.Equal(0.3f, s.volume));
        Assert.Equal(-4, gm.sensibilidade);
        Engine.Quit();
        // Quitting writes the settings into jogo.json.
        Assert.Contains("\"saveSom\":0.3,\"saveSensibilidade\":-4", File.ReadAllText(Path.Combine(pasta, "jogo.json")));
    }

    [Fact]
    public void Patentes_TempoDeVooLiberaResgatePagaMarcaEDesbloqueiaConquista()
    {
        Patentes p = cena.patentes;
        // With no flight hours yet the first rank is claimable and the alert is shown, while the
        // second is locked.
        Assert.True(p.atencao.activeSelf && p.ListaPatentes[0].btnPatente.interactable && !p.ListaPatentes[1].btnPatente.interactable);
        cena.Comando("patente 0");
        // Claiming the first rank pays 100: 1000 + 100 = 1100.
        Assert.Equal(1100, Dinheiro);
        Assert.Same(p.ListaPatentes[0].ImagemPatente, p.BtnPatenteMenu.GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.True(p.ListaPatentes[0].tooglePatente.isOn);
        Assert.Contains("ACHIEVEMENT_ID_PATENTE_00 100", PlayGamesPlatform.Instance.reports);
        cena.Comando("atencao");
        Assert.False(p.atencao.activeSelf);
        cena.Comando("jogar");
        Voar(true);
        cena.Comando("esperar 4");
        // One passed ring and 4 more seconds of flight unlock the second rank with its own alert,
        // and the claimed first rank can no longer be pressed.
        Assert.True(p.atencao.activeSelf && p.ListaPatentes[1].btnPatente.interactable && p.ListaPatentes[1].atencao.activeSelf);
        Assert.False(p.ListaPatentes[0].btnPatente.interactable);
        Engine.Quit();
        // Only the first rank is saved as claimed.
        Assert.Contains("\"listaDeBooleanas\":[true,false,false,false]", File.ReadAllText(Path.Combine(pasta, "patentes.json")));
    }

    [Fact]
    public void Anuncio_DepoisDeDuasRodadasContaCincoSegundosEMostra()
    {
        Bater();
        cena.Comando("esperar 1");
        // A second after the first round the ad panel is still hidden.
        Assert.False(cena.gameManager.Info.activeSelf);
        Bater();
        cena.Comando("esperar 0.1");
        Assert.True(cena.gameManager.Info.activeSelf);
        cena.Comando("esperar 4.8");
        // The countdown reads 0 after 4.9 s, yet the ad waits 0.2 s more, about 5 s after the
        // panel appears.
        Assert.Equal("0", cena.gameManager.Tempo.text);
        Assert.DoesNotContain("[Ad]", console.ToString());
        cena.Comando("esperar 0.2");
        Assert.Contains("[Ad] interstitial ADMOB_INTERSTITIAL_AD_UNIT_ID shown", console.ToString());
        Assert.False(cena.gameManager.Info.activeSelf);
    }

    [Fact]
    public void Salvo_VoltaNaProximaAbertura()
    {
        Engine.Quit();
        Salvo("jogo", "{\"saveDinheiro\":5000,\"saveSom\":0.5,\"saveSensibilidade\":-2.5}");
        Abrir();
        Comandos("direita", "comprar", "simular", "multiplicador", "patente 0");
        Bater();
        string record = cena.gameManager.txtRecord.text;
        Engine.Quit();
        Abrir();
        // 5000 − 1500 for Caça + 100 for the first rank = 3600; the multiplier step cost nothing
        // and the crashed round paid nothing.
        Assert.Equal((3600f, "Caça", "X3", record), (Dinheiro, ScriptAviao.nomeDoAviao, cena.gameManager.txtMultiplicador.text, cena.gameManager.txtRecord.text));
        Assert.Equal((0.5f, 0.5f), (cena.gameManager.soundGame.volume, cena.gameManager.slider_Som.value));
        Assert.True(cena.patentes.ListaPatentes[0].tooglePatente.isOn);
        // The flight hours include the whole crashed round, fall included.
        Assert.True(cena.patentes.horasDeVoo > 5);
        Comandos("esquerda", "direita");
        // Browsing away and back shows the saved Caça as owned and in use.
        Assert.Equal(("0", "Usando"), (cena.loja.txtValor.text, cena.loja.txtBtn.text));
    }

    [Fact]
    public void Links_AbremAsQuatroPaginas()
    {
        Comandos("twitter", "youtube", "instagram", "facebook");
        // The whole console is compared line by line, so the four opened pages must be the only
        // output.
        Assert.Equal(new[] { "https://twitter.com/estudioexemplo", "https://www.youtube.com/channel/UCestudioexemplo000000000",
            "https://www.instagram.com/estudioexemplo/", "https://www.facebook.com/profile.php?id=100000000000000" }.Select(u => "[OpenURL] " + u),
            console.ToString().Split(System.Environment.NewLine, System.StringSplitOptions.RemoveEmptyEntries));
    }
}
