using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Unity's part of the game: the scene and the prefabs as the editor holds them, the frames, and
/// the player's taps on the menu's buttons and the joystick, given as commands.
/// </summary>
public class Cena
{
    public GameManager gameManager;
    public Loja loja;
    public Patentes patentes;
    /// <summary>
    /// Panels reported on Tela's "ligados" line, in the order they are added near the end of
    /// Construir.
    /// </summary>
    private readonly List<GameObject> paineis = new List<GameObject>();
    /// <summary>
    /// Every text made through Texto, in creation order; Tela lists only those whose object is
    /// active in the hierarchy.
    /// </summary>
    private readonly List<Component> textos = new List<Component>();
    private Dictionary<string, Action<float>> botoes;
    /// <summary>
    /// cores and nomesDasCores are parallel arrays, so index i of one names index i of the other:
    /// pure red (1,0,0) becomes "vermelho". The same three colours also go into each obstacle's
    /// cores list.
    /// </summary>
    private static readonly Color[] cores = { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
    private static readonly string[] nomesDasCores = { "vermelho", "verde", "azul" };

    /// <summary>Builds the scene with its save folder, loads it and lets it run for a second.</summary>
    public static Cena Montar(string pastaDosArquivos)
    {
        // Set before Load, because Load already sends Awake to the components, so anything they do
        // with the save folder at that point sees this path.
        Application.persistentDataPath = pastaDosArquivos;
        var cena = new Cena();
        Engine.Load(cena.Construir());
        cena.Esperar(1);
        return cena;
    }

    /// <summary>
    /// Creates and wires every object, but returns only the scene roots for Engine.Load. The planes
    /// and the obstacle are built without a parent and left out of that array. They therefore stay
    /// prefabs outside the scene, and FindGameObjectsWithTag cannot see them until they are
    /// instantiated.
    /// </summary>
    private GameObject[] Construir()
    {
        GameObject jogo = Objeto("Jogo", null);
        gameManager = jogo.AddComponent<GameManager>();
        loja = jogo.AddComponent<Loja>();
        patentes = jogo.AddComponent<Patentes>();
        gameManager.NomeDoArquivo = "jogo";
        loja.NomeDoArquivo = "loja";
        patentes.NomeDoArquivo = "patentes";
        gameManager.FormatoDoArquivo = loja.FormatoDoArquivo = patentes.FormatoDoArquivo = "json";

        GameObject canvas = Objeto("Canvas", null);
        // Menu starts on; Comando runs button actions only while it is active.
        GameObject menu = gameManager.Menu = Painel("Menu", canvas, true);
        gameManager.txtDinheiro = Texto<Text>("txtDinheiro", canvas, "");
        gameManager.txtPontuacao = Texto<Text>("txtPontuacao", canvas, "000000");
        gameManager.txtMultiplicador = Texto<Text>("txtMultiplicador", canvas, "X1");
        gameManager.Info = Painel("Info", canvas, false);
        gameManager.Tempo = Texto<Text>("Tempo", gameManager.Info, "5");
        gameManager.objetoMaisDinheiro = Painel("objetoMaisDinheiro", canvas, false);
        gameManager.txtMaisDinheiro = Texto<Text>("txtMaisDinheiro", gameManager.objetoMaisDinheiro, "");
        gameManager.txtMensagemCompraMultiplicador = Texto<Text>("txtMensagemCompraMultiplicador", menu, "");
        // nuvemRecord has no parent, so it is a root of its own and is listed separately in the
        // array passed to Load.
        gameManager.nuvemRecord = Painel("nuvemRecord", null, true);
        gameManager.txtRecord = Texto<TextMesh>("txtRecord", gameManager.nuvemRecord, "0");
        gameManager.panel_config = Painel("panel_config", canvas, false);
        gameManager.slider_Som = Objeto("slider_Som", gameManager.panel_config).AddComponent<Slider>();
        gameManager.slider_Sensibilidade = Objeto("slider_Sensibilidade", gameManager.panel_config).AddComponent<Slider>();
        // The sensitivity slider's range is -5 to -1; the sensibilidade command writes its number
        // straight into this slider.
        gameManager.slider_Sensibilidade.minValue = -5;
        gameManager.slider_Sensibilidade.maxValue = -1;
        GameObject sons = Objeto("Sons", null);
        gameManager.soundDinheiro = sons.AddComponent<AudioSource>();
        gameManager.soundColliderArco = sons.AddComponent<AudioSource>();
        gameManager.soundMenu = sons.AddComponent<AudioSource>();
        // playOnAwake makes Engine.Load call Play on this source, so the menu sound is playing as
        // soon as the scene loads.
        gameManager.soundMenu.playOnAwake = true;
        gameManager.soundGame = sons.AddComponent<AudioSource>();
        gameManager.prefabObstaculo = Obstaculo();

        loja.gameManager = gameManager;
        loja.positionAviao = Objeto("positionAviao", null).transform;
        loja.txtBtn = Texto<Text>("txtBtn", menu, "");
        loja.txtValor = Texto<TextMesh>("txtValor", menu, "0");
        loja.txtMultiplicador = Texto<Text>("txtMultiplicadorLoja", menu, "");
        // Three planes, each a prefab of its own, with prices 0, 1500 and 4000 and multipliers 1,
        // 2 and 3.
        loja.ListaAvioes.Add(new Loja.Avioes { ObjetoAviao = Aviao("Teco-teco", 1), valor = 0 });
        loja.ListaAvioes.Add(new Loja.Avioes { ObjetoAviao = Aviao("Caça", 2), valor = 1500 });
        loja.ListaAvioes.Add(new Loja.Avioes { ObjetoAviao = Aviao("Jato", 3), valor = 4000 });

        patentes.TxtHorasDeVoo = Texto<Text>("TxtHorasDeVoo", menu, "0");
        patentes.atencao = Painel("atencao", menu, false);
        GameObject btnPatenteMenu = Objeto("BtnPatenteMenu", menu);
        btnPatenteMenu.AddComponent<Image>();
        patentes.BtnPatenteMenu = btnPatenteMenu.AddComponent<Button>();
        patentes.imgPatentePanel = Objeto("imgPatentePanel", menu).AddComponent<Image>();
        // Each row is {horasDeVoo, recompensa}, and row i becomes object Patente_i: rank 2 needs
        // 30 and rewards 500. Every rank button starts non-interactable.
        float[,] patentesDoJogo = { { 0, 100 }, { 10, 200 }, { 30, 500 }, { 60, 1000 } };
        for (int i = 0; i < patentesDoJogo.GetLength(0); i++)
        {
            GameObject patente = Objeto("Patente_" + i, menu);
            Button botao = patente.AddComponent<Button>();
            botao.interactable = false;
            GameObject atencao = Objeto("atencao", patente);
            atencao.SetActive(false);
            patentes.ListaPatentes.Add(new Patentes.CaracteristicasPatentes
            {
                ImagemPatente = new Sprite { name = "Patente_" + i }, tooglePatente = patente.AddComponent<Toggle>(),
                horasDeVoo = patentesDoJogo[i, 0], recompensa = patentesDoJogo[i, 1], btnPatente = botao, atencao = atencao
            });
        }

        paineis.AddRange(new[] { menu, gameManager.nuvemRecord, gameManager.Info, gameManager.panel_config, gameManager.objetoMaisDinheiro, patentes.atencao });
        // Every action receives the command's number, or 0 when none is given; only patente, som
        // and sensibilidade use it. patente truncates the number to an index, so "patente 1.7"
        // selects rank 1. An index outside 0 to 3 throws ArgumentOutOfRangeException, which
        // Program reports as an invalid command. patente also does nothing while that rank's
        // button is not interactable, and som and sensibilidade change nothing while the settings
        // panel is closed.
        botoes = new Dictionary<string, Action<float>>
        {
            ["jogar"] = n => gameManager.Jogar(true),
            ["esquerda"] = n => loja.Esquerda(),
            ["direita"] = n => loja.Direita(),
            ["comprar"] = n => loja.Comprar(),
            ["sair"] = n => loja.Sair(),
            ["simular"] = n => gameManager.SimularMultiplicador(),
            ["multiplicador"] = n => gameManager.ComprarMultiplicador(),
            ["patente"] = n => { if (patentes.ListaPatentes[(int)n].btnPatente.interactable) patentes.SetImagemPatente((int)n); },
            ["atencao"] = n => patentes.DesativarATencaoMenu(),
            ["config"] = n => gameManager.panel_config.SetActive(!gameManager.panel_config.activeSelf),
            ["som"] = n => { if (gameManager.panel_config.activeSelf) gameManager.slider_Som.value = n; },
            ["sensibilidade"] = n => { if (gameManager.panel_config.activeSelf) gameManager.slider_Sensibilidade.value = n; },
            ["twitter"] = n => gameManager.twitter(),
            ["youtube"] = n => gameManager.youtube(),
            ["instagram"] = n => gameManager.instagram(),
            ["facebook"] = n => gameManager.facebook(),
        };
        return new[] { jogo, canvas, gameManager.nuvemRecord, sons, loja.positionAviao.gameObject };
    }

    /// <summary>A plane prefab: the root tagged "Player" flies; the model, its propeller and two trails are children.</summary>
    private static GameObject Aviao(string nome, int multiplicador)
    {
        GameObject raiz = Objeto(nome, null);
        // Tela finds the plane through this tag, taking the first active one in the scene.
        raiz.tag = "Player";
        Rigidbody rb = raiz.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.drag = 3;
        raiz.AddComponent<BoxCollider>();
        Aviao_Behaviour script = raiz.AddComponent<Aviao_Behaviour>();
        // While disabled, the script gets no Start or Update from Engine.Frame, and Tela reports
        // the plane as "parado".
        script.enabled = false;
        script.nomeDoAviao = nome;
        script.Multiplicador = multiplicador;
        script.rotationX_Cima = -20;
        script.rotationX_Baixo = 20;
        script.E_rotationZ = 30;
        script.D_rotationZ = -30;
        script.rb = rb;
        GameObject modelo = Objeto("Modelo", raiz);
        script.Modelo = modelo.transform;
        script.animator = modelo.AddComponent<Animator>();
        Objeto("Elice", modelo).AddComponent<Elice>();
        script.Rastro_01 = Objeto("Rastro_01", raiz).AddComponent<TrailRenderer>();
        script.Rastro_02 = Objeto("Rastro_02", raiz).AddComponent<TrailRenderer>();
        return raiz;
    }

    /// <summary>The obstacle prefab: three rings and, across them, the wide box that spawns the next set.</summary>
    private static GameObject Obstaculo()
    {
        GameObject raiz = Objeto("Obstaculo", null);
        raiz.tag = "Obstaculo";
        Obstaculos obstaculos = raiz.AddComponent<Obstaculos>();
        // Ring slots sit at x = -4, 0 and 4.
        obstaculos.posicoes.AddRange(new[] { new Vector3(-4, 0, 0), new Vector3(0, 0, 0), new Vector3(4, 0, 0) });
        obstaculos.cores.AddRange(cores);
        (obstaculos.arco_01, obstaculos.mesh1_arco_01, obstaculos.mesh2_arco_01) = Arco("arco_01", raiz);
        (obstaculos.arco_02, obstaculos.mesh1_arco_02, obstaculos.mesh2_arco_02) = Arco("arco_02", raiz);
        (obstaculos.arco_03, obstaculos.mesh1_arco_03, obstaculos.mesh2_arco_03) = Arco("arco_03", raiz);
        GameObject colisor = Objeto("Collider_Arco", raiz);
        // The rings' 3-wide boxes at x = ±4 span x from -5.5 to 5.5, so this 20 × 20 box covers
        // all three with room to spare.
        colisor.AddComponent<BoxCollider>().size = new Vector3(20, 20, 1);
        Collider_Arco colliderArco = colisor.AddComponent<Collider_Arco>();
        // Both fields point at this root. When Engine.Clone instantiates the prefab, it remaps
        // references inside the copied hierarchy, so in each clone both fields point at that clone
        // rather than at the prefab.
        colliderArco.obstaculo = raiz;
        colliderArco.prefabObstaculo = raiz;
        return raiz;
    }

    /// <summary>
    /// Each ring gets two Renderers, returned as its mesh1 and mesh2; Tela reads the colour of the
    /// first only.
    /// </summary>
    private static (Transform, Renderer, Renderer) Arco(string nome, GameObject obstaculo)
    {
        GameObject arco = Objeto(nome, obstaculo);
        arco.tag = "Arco";
        arco.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);
        arco.AddComponent<Arco_behaviour>().multiplicador = 1;
        return (arco.transform, arco.AddComponent<Renderer>(), arco.AddComponent<Renderer>());
    }

    private static GameObject Objeto(string nome, GameObject pai)
    {
        var objeto = new GameObject(nome);
        // A null parent makes the object a root. Otherwise the parent setter also adds the object
        // to the parent's children, which Hierarchy and Load walk.
        objeto.transform.parent = pai?.transform;
        return objeto;
    }

    private static GameObject Painel(string nome, GameObject pai, bool ativo)
    {
        GameObject painel = Objeto(nome, pai);
        painel.SetActive(ativo);
        return painel;
    }

    /// <summary>
    /// Only Text and TextMesh receive the initial text, and Tela reads the text back through these
    /// same two types.
    /// </summary>
    private T Texto<T>(string nome, GameObject pai, string texto) where T : Component
    {
        T componente = Objeto(nome, pai).AddComponent<T>();
        if (componente is Text text) text.text = texto;
        if (componente is TextMesh textMesh) textMesh.text = texto;
        textos.Add(componente);
        return componente;
    }

    public void Esperar(float segundos)
    {
        // Runs round(seconds / 0.02) frames: Esperar(1) runs 50, Esperar(0.1f) runs 5, and zero or
        // a negative number runs none.
        for (int i = 0; i < Math.Round(segundos / Time.deltaTime); i++)
            Engine.Frame();
    }

    /// <summary>Runs one command and answers with the screen, or with one line when the command is unknown.</summary>
    public string Comando(string linha)
    {
        // Splitting drops empty pieces, so extra spaces are harmless, and an empty line just shows
        // the screen.
        string[] partes = linha.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (partes.Length == 0)
            return Tela();
        // Numbers are read with a dot whatever the machine's culture. A missing word throws
        // IndexOutOfRangeException and a non-number throws FormatException; Program catches both.
        float Numero(int i) => float.Parse(partes[i], CultureInfo.InvariantCulture);
        // eixo and esperar work at any time, including during a flight. The axes stay set until
        // the next eixo, so "eixo -1 0" keeps steering left.
        if (partes[0] == "eixo")
        {
            CrossPlatformInputManager.SetAxis("Horizontal", Numero(1));
            CrossPlatformInputManager.SetAxis("Vertical", Numero(2));
        }
        else if (partes[0] == "esperar")
            Esperar(Numero(1));
        else if (!botoes.TryGetValue(partes[0], out Action<float> botao))
            return "comando desconhecido: " + partes[0];
        else if (!gameManager.Menu.activeSelf)
            return "os botões do menu estão escondidos durante o voo";
        else
        {
            // A button given no number receives 0, so a bare "patente" selects rank 0.
            botao(partes.Length > 1 ? Numero(1) : 0);
            // A tap lasts some frames: what Destroy leaves to the end of a frame is gone before the next tap.
            Esperar(0.1f);
        }
        return Tela();
    }

    /// <summary>What the screen shows: the texts, the panels that are on, the plane, the rings, the ranks and the sound.</summary>
    public string Tela()
    {
        // The first line joins the active texts as "name: text". The second line lists panels by
        // activeSelf only, so a panel under a hidden parent still counts as on.
        var linhas = new List<string>
        {
            string.Join(" | ", textos.Where(t => t.gameObject.activeInHierarchy).Select(t => t.gameObject.name + ": " + (t is Text text ? text.text : ((TextMesh)t).text))),
            "ligados: " + string.Join(", ", paineis.Where(p => p.activeSelf).Select(p => p.name))
        };
        GameObject aviao = GameObject.FindGameObjectWithTag("Player");
        if (aviao != null)
        {
            Aviao_Behaviour script = aviao.GetComponent<Aviao_Behaviour>();
            // A disabled script reads as parado; when the script is enabled, Vivo picks voando or
            // caindo. The trail is named from Rastro_01's start colour.
            linhas.Add("avião " + script.nomeDoAviao + " em " + aviao.transform.position + ", " + (!script.enabled ? "parado" : script.Vivo ? "voando" : "caindo")
                + ", rastro " + NomeDaCor(script.Rastro_01.startColor));
        }
        // One line per active obstacle in the scene, giving each of its three rings' colour, world
        // position and whether the ring is tagged CentroArco.
        foreach (GameObject obstaculo in GameObject.FindGameObjectsWithTag("Obstaculo"))
        {
            Obstaculos o = obstaculo.GetComponent<Obstaculos>();
            linhas.Add("arcos: " + string.Join(", ", new[] { (o.arco_01, o.mesh1_arco_01), (o.arco_02, o.mesh1_arco_02), (o.arco_03, o.mesh1_arco_03) }
                .Select(a => NomeDaCor(a.Item2.material.color) + " " + a.Item1.position + (a.Item1.CompareTag("CentroArco") ? " CentroArco" : ""))));
        }
        // A rank is resgatada when its toggle is on, otherwise disponível when its button is
        // interactable, otherwise bloqueada. Only the menu and game sounds are checked, and the
        // volume shown is the menu source's.
        linhas.Add("patentes: " + string.Join(", ", patentes.ListaPatentes.Select((p, i) => i + (p.tooglePatente.isOn ? " resgatada" : p.btnPatente.interactable ? " disponível" : " bloqueada")))
            + " | tocando: " + string.Join(", ", new[] { ("menu", gameManager.soundMenu), ("jogo", gameManager.soundGame) }.Where(s => s.Item2.isPlaying).Select(s => s.Item1))
            + " | volume " + gameManager.soundMenu.volume.ToString(CultureInfo.InvariantCulture) + " | sensibilidade " + gameManager.slider_Sensibilidade.value.ToString(CultureInfo.InvariantCulture));
        return string.Join(Environment.NewLine, linhas);
    }

    private static string NomeDaCor(Color cor)
    {
        // Array.IndexOf compares all four channels exactly, so only the three pure colours with
        // alpha 1 get a name. A new Material's default colour (0,0,0,0) gives "nenhuma".
        int i = Array.IndexOf(cores, cor);
        return i < 0 ? "nenhuma" : nomesDasCores[i];
    }
}
