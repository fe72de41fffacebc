/*
 * Checks the rules under the game's features: broken or oversized save files, refused purchases,
 * when the record is posted, the rhythm of the ads and the bounds of the plane. Unlike JogoTests
 * the constructor opens nothing, so each test writes its saves with Salvo first and then calls
 * Abrir itself.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on: saves, refusals, the record, the ads' rhythm and the bounds.</summary>
public class RegrasTests : Partida
{
    [Fact]
    public void ArquivoQuebradoOuVazio_DeixaOsPadroes()
    {
        Salvo("jogo", "{\"saveDinheiro\":");
        Salvo("loja", "");
        Salvo("patentes", "[1,2]");
        Abrir();
        // A truncated object, an empty file and an array instead of an object each leave the
        // defaults.
        Assert.Equal(("1000", 1f, -2.5f), (cena.gameManager.txtDinheiro.text, cena.gameManager.soundMenu.volume, cena.gameManager.sensibilidade));
        Assert.Equal(("Teco-teco", 1500f), (ScriptAviao.nomeDoAviao, cena.loja.ListaAvioes[1].valor));
        Assert.Equal((0f, 0), (cena.patentes.horasDeVoo, cena.patentes.patenteAtual));
    }

    [Fact]
    public void SalvoComItensAMais_CarregaOsQueExistemEAPatenteMaisAlta()
    {
        Salvo("patentes", "{\"saveHorasDeVoo\":70,\"patenteAtual\":0,\"listaDeBooleanas\":[true,true,false,true,false]}");
        Salvo("loja", "{\"saveAviaoAtual\":1,\"listaDeValores\":[0,0,4000,900]}");
        Abrir();
        Assert.Equal("Caça", ScriptAviao.nomeDoAviao);
        Patentes p = cena.patentes;
        // Five flags for four ranks: the extra is dropped, and the current rank becomes 3, the
        // highest claimed, over the saved 0.
        Assert.Equal((3, 70f), (p.patenteAtual, p.horasDeVoo));
        Assert.Same(p.ListaPatentes[3].ImagemPatente, p.imgPatentePanel.sprite);
        // Only the third rank, left unclaimed below the highest claimed, can be claimed.
        Assert.Equal(new[] { false, false, true, false }, p.ListaPatentes.Select(l => l.btnPatente.interactable));
    }

    [Fact]
    public void MoedasInsuficientes_LojaEMultiplicadorRecusam()
    {
        Abrir();
        Comandos("direita", "comprar");
        Assert.Equal((1000f, "Comprar", "X1"), (Dinheiro, cena.loja.txtBtn.text, cena.gameManager.txtMultiplicador.text));
        Comandos("sair", "simular", "multiplicador", "simular", "multiplicador", "simular", "multiplicador");
        // Purchases cost 0 and 1000, so the third, priced 2000, is refused with the coins at 0 and
        // X3 kept.
        Assert.Equal("Sera cobrado 2000 moedas", cena.gameManager.txtMensagemCompraMultiplicador.text);
        Assert.Equal((0f, "X3"), (Dinheiro, cena.gameManager.txtMultiplicador.text));
        Engine.Quit();
        Abrir();
        // Nothing refused was saved: the first plane is still in use and Caça still costs 1500.
        Assert.Equal(("Teco-teco", 1500f), (ScriptAviao.nomeDoAviao, cena.loja.ListaAvioes[1].valor));
    }

    [Fact]
    public void Record_SoEPostadoQuandoBatido()
    {
        Salvo("jogo", "{\"savePontuacaoMaxima\":100000,\"saveDinheiro\":1000,\"saveSom\":1,\"saveSensibilidade\":-2.5}");
        Abrir();
        int relatos = PlayGamesPlatform.Instance.reports.Count;
        Bater();
        Assert.Equal("100000", cena.gameManager.txtRecord.text);
        // A score below the saved 100000 posts nothing.
        Assert.Equal(relatos, PlayGamesPlatform.Instance.reports.Count);
    }

    [Fact]
    public void Anuncios_DepoisDoPrimeiroVemACadaDuasRodadasApos3Segundos()
    {
        Abrir();
        Bater();
        Bater();
        cena.Comando("esperar 5.2");
        Bater();
        cena.Comando("esperar 5");
        Assert.False(cena.gameManager.Info.activeSelf);
        Bater();
        cena.Comando("esperar 2.9");
        Assert.Equal(1, console.ToString().Split("[Ad]").Length - 1);
        cena.Comando("esperar 0.2");
        // After the first ad the fourth round brings the next, 3 s later: one ad at 2.9 s, two at
        // 3.1 s.
        Assert.Equal(2, console.ToString().Split("[Ad]").Length - 1);
    }

    [Fact]
    public void Aviao_FicaDentroDe6e5()
    {
        Abrir();
        Comandos("jogar", "eixo 1 -1", "esperar 5");
        Assert.InRange(Aviao.transform.position.x, 6.4f, 6.55f);
        // Five seconds at full axis hold the plane near 6.5 on both axes.
        Assert.InRange(Aviao.transform.position.y, -6.55f, -6.4f);
    }
}
