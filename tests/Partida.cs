using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game in its own save folder, built by the example's scene and played through its commands.
/// The console is captured, for what the stand-ins print.
/// </summary>
public abstract class Partida : IDisposable
{
    protected readonly string pasta = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter console = new StringWriter();
    private readonly TextWriter consoleOriginal = Console.Out;
    protected Cena cena;

    protected Partida()
    {
        Console.SetOut(console);
    }

    public void Dispose()
    {
        Engine.Quit();
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        Console.SetOut(consoleOriginal);
        Directory.Delete(pasta, true);
    }

    protected void Abrir() => cena = Cena.Montar(pasta);

    protected void Salvo(string arquivo, string conteudo) => File.WriteAllText(Path.Combine(pasta, arquivo + ".json"), conteudo);

    protected void Comandos(params string[] comandos)
    {
        foreach (string comando in comandos)
            cena.Comando(comando);
    }

    protected GameObject Aviao => GameObject.FindGameObjectWithTag("Player");
    protected Aviao_Behaviour ScriptAviao => Aviao.GetComponent<Aviao_Behaviour>();
    protected float Dinheiro => float.Parse(cena.gameManager.txtDinheiro.text);

    /// <summary>The set of rings ahead of the plane.</summary>
    protected Obstaculos Proximo => GameObject.FindGameObjectsWithTag("Obstaculo").Select(o => o.GetComponent<Obstaculos>())
        .First(o => o.transform.position.z > Aviao.transform.position.z);

    protected static Transform[] Arcos(Obstaculos o) => new[] { o.arco_01, o.arco_02, o.arco_03 };

    /// <summary>Steers with the joystick to the next ring of the trail's colour (or to another) and
    /// flies on until the plane is past it or falling.</summary>
    protected void Voar(bool pelaCorDoRastro)
    {
        Obstaculos obstaculo = Proximo;
        Transform alvo = Arcos(obstaculo).First(a => a.CompareTag("CentroArco") == pelaCorDoRastro);
        for (int quadro = 0; quadro < 1000 && ScriptAviao.Vivo && Aviao.transform.position.z < alvo.position.z + 1; quadro++)
        {
            float distancia = alvo.position.x - Aviao.transform.position.x;
            CrossPlatformInputManager.SetAxis("Horizontal", Math.Clamp(distancia - ScriptAviao.rb.velocity.x * 0.5f, -1, 1));
            Engine.Frame();
        }
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
    }

    /// <summary>A whole round that ends in a ring of another colour, until the menu is back.</summary>
    protected void Bater()
    {
        cena.Comando("jogar");
        Voar(false);
        for (int quadro = 0; quadro < 1000 && !cena.gameManager.Menu.activeSelf; quadro++)
            Engine.Frame();
    }
}
