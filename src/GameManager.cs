/*
 * Runs the flight loop. It keeps the coin balance, score, record and bought multiplier, switches
 * between menu and play, and shows an interstitial ad after every second finished round. Awake
 * loads the saved values before any Start runs, and Start waits half a second before finding the
 * plane tagged Player. Each frame Update mirrors the balance for Loja, adds score and flight time
 * while playing, applies settings while their panel is open and drives the ad countdown. Atualizar
 * ends a round, resets the plane and saves this component, Loja and Patentes, which it expects on
 * the same GameObject.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GameManager : MonoBehaviour
{
    private InterstitialAd interstitial;
    /// <summary>
    /// Rounds finished since the last ad was shown; Atualizar adds one, and the ad countdown starts
    /// when this reaches 2.
    /// </summary>
    private int jogadas = 0;
    public Text Tempo;
    public GameObject Info;
    //Scripts
    private Aviao_Behaviour scriptAviao;
    private Patentes scriptPatentes;
    //Texts
    [Header("Componentes UI")]
    public Text txtMultiplicador;
    public Text txtPontuacao;
    public Text txtDinheiro;
    public Text txtMaisDinheiro;
    public TextMesh txtRecord;
    public Text txtMensagemCompraMultiplicador;
    //GameObjects
    [Header("Componentes GameObjects")]
    public GameObject aviao;
    public GameObject prefabObstaculo;
    public GameObject objetoMaisDinheiro;
    //Ativar/Desativar
    [Header("Componentes Ativar/Desativar")]
    public GameObject Menu;
    public GameObject nuvemRecord;
    //Som
    [Header("Componentes de Soms")]
    public AudioSource soundDinheiro;
    public AudioSource soundColliderArco;
    public AudioSource soundMenu;
    public AudioSource soundGame;
    //Referencias Configurações
    [Header("Componentes Configuração")]
    public GameObject panel_config;
    public Slider slider_Som;
    public Slider slider_Sensibilidade;

    //Dados para o jogo
    private int multiplicadorComprado = 0;
    public int multiplicador;
    private float pontuacao = 0;
    private float pontuacaoMaxima = 0;
    /// <summary>
    /// Starting balance, kept only when no save file can be read.
    /// </summary>
    private float dinheiro = 1000;
    private float quantoTinhaDeDinheiro = 0;
    /// <summary>
    /// Seconds left before the interstitial is attempted; it starts at 5 and is set back to 3 after
    /// each attempt.
    /// </summary>
    private float cronometro = 5;
    private float valorMultiplicador;
    private float Som = 1;
    public float sensibilidade=-2.5f;
    private bool Booljogar = false;
    /// <summary>
    /// Copy of dinheiro refreshed every frame; Loja.Comprar reads it to decide whether a plane is
    /// affordable.
    /// </summary>
    public float demostrarDinheiro;

    [Header("Configurações")]
    public string DiretorioDoArquivo;
    public string FormatoDoArquivo;
    public string NomeDoArquivo;

    void Awake()
    {
        // Built in Awake so that Load, which runs right after it, and every later Save use the
        // same path under the platform's persistent data folder.
        DiretorioDoArquivo = Application.persistentDataPath + "/" + NomeDoArquivo + "." + FormatoDoArquivo;
        Load();
    }
    void Start()
    {
        // The delay gives Loja.Start time to spawn the plane tagged Player before SubStart looks
        // it up.
        Invoke("SubStart", 0.5f);
        RequestInterstitial();
    }

    void SubStart()
    {
        aviao = GameObject.FindGameObjectWithTag("Player");
        scriptAviao = aviao.GetComponent<Aviao_Behaviour>();
        scriptPatentes = GetComponent<Patentes>();
        // The multiplier is the plane's own value plus one per purchase, so a plane with 2 after 3
        // purchases shows X5.
        multiplicador = scriptAviao.Multiplicador + multiplicadorComprado;
        txtMultiplicador.text = "X" + multiplicador.ToString();
        // Applies the volume restored by Load to every source and seeds both sliders with the
        // saved values.
        soundColliderArco.volume = Som;
        soundDinheiro.volume = Som;
        soundGame.volume = Som;
        soundMenu.volume = Som;
        slider_Som.value = Som;
        slider_Sensibilidade.value = sensibilidade;
    }
    void Update()
    {
        if (aviao == null)
        {
            aviao = GameObject.FindGameObjectWithTag("Player");
        }
        txtDinheiro.text = "" + dinheiro;
        demostrarDinheiro = dinheiro;
        if (Booljogar)
        {
            Pontos();
            // Adds real seconds of play to Patentes, whose rank thresholds are compared with this
            // running total.
            scriptPatentes.horasDeVoo+=Time.deltaTime;
        }
        if (panel_config.activeSelf)
        {
            Configuracao();
        }
        ADMOB();
    }
    void ADMOB()
    {
        // The countdown runs only between rounds and pauses while a round is in progress. On its
        // first frame it only reveals the Info panel; later frames subtract frame time and show
        // the rounded seconds.
        if (jogadas == 2 && !Booljogar)
        {
            if (Info.activeSelf==false)
                Info.SetActive(true);
            else
            {
                cronometro -= Time.deltaTime;
                Tempo.text = "" + cronometro.ToString("f0");
            }
            if (cronometro <= 0)
            {
                showInterstitialAd();
            }
        }
    }
    public void showInterstitialAd()
    {
        // If an ad is ready it is shown and the count restarts at 0. Otherwise a new ad is
        // requested and jogadas becomes 1, so the very next finished round brings the countdown
        // back.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            Info.SetActive(false);
            cronometro = 3;
            jogadas = 0;


        }
        else
        {
            RequestInterstitial();
            Info.SetActive(false);
            cronometro = 3;
            jogadas = 1;
        }
    }
    private void RequestInterstitial()
    {
        string adUnitId = "ADMOB_INTERSTITIAL_AD_UNIT_ID";
        // Each call replaces the previous InterstitialAd object with a new one and starts loading
        // it.
        this.interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        this.interstitial.LoadAd(request);
    }
    void Configuracao()
    {
        // Runs every frame while the settings panel is open, copying both sliders into the saved
        // fields and pushing the volume to each audio source.
        Som = slider_Som.value;
        sensibilidade = slider_Sensibilidade.value;
        soundColliderArco.volume = Som;
        soundDinheiro.volume = Som;
        soundGame.volume = Som;
        soundMenu.volume = Som;
    }
    void Pontos()
    {
        // Score grows with time, multiplier and the plane's acceleration; multiplier 3 and
        // acceleration 2 over 0.5 s add 3 points. The label shows the score truncated to an
        // integer.
        pontuacao += Time.deltaTime * multiplicador * scriptAviao.aceleração;
        txtPontuacao.text = ((int)pontuacao).ToString();
    }
    public void Jogar(bool jogar)
    {
        // Starting a round spawns the first obstacle set 30 units ahead on z; ending a round
        // spawns nothing.
        if (jogar)
        {
            //Objeto a ser criado na frente do avião;      
            Instantiate(prefabObstaculo, new Vector3(0, 0, 30), prefabObstaculo.transform.rotation);
        }
        aviao.GetComponent<Aviao_Behaviour>().enabled = jogar;
        aviao.GetComponent<Aviao_Behaviour>().animator.SetBool("Play", jogar);
        Booljogar = jogar;
        Atictive(!jogar);


    }
    public void Atualizar()
    {
        // Ends a round; the round count feeds the ad countdown in ADMOB.
        jogadas += 1;
        // A new record is stored and posted to the leaderboard through PlayServices; a tie does
        // not post.
        if (pontuacao > pontuacaoMaxima)
        {
            pontuacaoMaxima = pontuacao;
            PlayServices.PostScore((long)pontuacaoMaxima);
        }
        if (interstitial.IsLoaded() == false)
        {
            RequestInterstitial();
        }
        // Looks the plane up again because Loja may have replaced it while the menu was open.
        aviao = GameObject.FindGameObjectWithTag("Player");
        scriptAviao = aviao.GetComponent<Aviao_Behaviour>();
        multiplicador = scriptAviao.Multiplicador + multiplicadorComprado;
        txtMultiplicador.text = "X" + multiplicador;
        txtPontuacao.text = "000000";
        pontuacao = 0;
        // Play stops before the plane returns to the origin with zero rotation on both its
        // transform and its model.
        Jogar(false);
        aviao.transform.position = new Vector3(0, 0, 0);
        aviao.transform.localEulerAngles = new Vector3(0, 0, 0);
        scriptAviao.Modelo.localEulerAngles = new Vector3(0, 0, 0);
        scriptAviao.cronometro = 0;
        // Only the first object tagged Obstaculo is found and destroyed.
        Destroy(GameObject.FindGameObjectWithTag("Obstaculo"));
        txtRecord.text = "" + pontuacaoMaxima.ToString("f0");
        //Salvando os dados da Loja no arquivo
        Save();
        // Saves this component, then the shop, then the ranks, so all three files reflect the
        // finished round.
        GetComponent<Loja>().Save();
        GetComponent<Patentes>().Save();
    }
    public void TrocarAviao()
    {
        // Called by Loja after a plane is bought or chosen, so the multiplier follows the newly
        // spawned Player.
        aviao = GameObject.FindGameObjectWithTag("Player");
        scriptAviao = aviao.GetComponent<Aviao_Behaviour>();
        multiplicador = scriptAviao.Multiplicador + multiplicadorComprado;
        txtMultiplicador.text = "X" + multiplicador;
    }
    public void Atictive(bool acao)
    {
        // True shows the menu and the record cloud with menu music; false hides them and resumes
        // game music.
        Menu.SetActive(acao);
        nuvemRecord.SetActive(acao);
        if (acao)
        {
            soundMenu.Play();
            soundGame.Pause();
        }
        else
        {
            soundMenu.Pause();
            soundGame.Play();
        }
    }
    public void SimularMultiplicador()
    {
        // The price is 1000 coins per multiplier already bought: 0 with none, 2000 after two.
        valorMultiplicador = multiplicadorComprado * 1000;
        txtMensagemCompraMultiplicador.text = "Sera cobrado " + valorMultiplicador + " moedas";
    }
    public void ComprarMultiplicador()
    {

        // Charges valorMultiplicador as last set by SimularMultiplicador, which is not recomputed
        // here. Nothing happens when the balance is too low.
        if (dinheiro >= valorMultiplicador)
        {
            RemoverDinheiro(valorMultiplicador);
            multiplicadorComprado++;
            multiplicador = scriptAviao.Multiplicador + multiplicadorComprado;
            txtMultiplicador.text = "X" + multiplicador;
        }
    }
    public void SoundPerdeu()
    {
        soundColliderArco.Play();
    }
    public void AdicionarDinheiro(float quantidade)
    {

        // Shows the floating amount popup, changes the balance and schedules Desable to hide the
        // popup two seconds later; RemoverDinheiro does the same with a minus sign.
        objetoMaisDinheiro.SetActive(true);
        txtMaisDinheiro.text = "+" + quantidade;
        dinheiro += quantidade;
        soundDinheiro.Play();
        Invoke("Desable", 2);
    }
    public void RemoverDinheiro(float quantidade)
    {
        objetoMaisDinheiro.SetActive(true);
        txtMaisDinheiro.text = "-" + quantidade;
        dinheiro -= quantidade;
        soundDinheiro.Play();
        Invoke("Desable", 2);
    }
    void Desable()
    {
        objetoMaisDinheiro.SetActive(false);
    }
    /// <summary>
    /// JsonUtility reads and writes these public fields by name, so a renamed field loads with its
    /// default value from older files.
    /// </summary>
    [Serializable]
    class DadosSave
    {
        //Passa aqui as variaveis que vão ficar salvas no arquivo
        public float savePontuacaoMaxima;
        public float saveDinheiro;
        public int multiplicadorComprado;
        public float saveSom;
        public float saveSensibilidade;
        
    }
    public void Save()
    {
        DadosSave dados = new DadosSave();

        dados.saveDinheiro = dinheiro;
        dados.savePontuacaoMaxima = pontuacaoMaxima;
        dados.multiplicadorComprado = multiplicadorComprado;
        dados.saveSom = Som;
        dados.saveSensibilidade = sensibilidade;
        File.WriteAllText(DiretorioDoArquivo, JsonUtility.ToJson(dados));
    }
    void Load()
    {
        // With no file, or with text that JsonUtility rejects or parses to null, every field keeps
        // its initial value, such as 1000 coins.
        if (File.Exists(DiretorioDoArquivo))
        {
            DadosSave dado;
            try
            {
                dado = JsonUtility.FromJson<DadosSave>(File.ReadAllText(DiretorioDoArquivo));
            }
            catch (ArgumentException)
            {
                return;
            }
            if (dado == null)
                return;

            dinheiro = dado.saveDinheiro;
            pontuacaoMaxima = dado.savePontuacaoMaxima;
            multiplicadorComprado = dado.multiplicadorComprado;
            // This runs from Awake, so txtRecord must already be assigned in the inspector.
            txtRecord.text = "" + pontuacaoMaxima.ToString("f0");
            Som = dado.saveSom;
            sensibilidade = dado.saveSensibilidade;
        }
    }
    /// <summary>
    /// Scene teardown and quitting both write the file, so the latest balance is kept even if
    /// Atualizar did not run.
    /// </summary>
    void OnDestroy()
    {
         Save();
    }
    void OnApplicationQuit()
    {
         Save();
    }

    /// <summary>
    /// Each of these four methods opens a fixed social page with Application.OpenURL.
    /// </summary>
    public void twitter()
    {
        Application.OpenURL("https://twitter.com/estudioexemplo");
    }
    public void youtube()
    {
        Application.OpenURL("https://www.youtube.com/channel/UCestudioexemplo000000000");
    }
    public void instagram()
    {
        Application.OpenURL("https://www.instagram.com/estudioexemplo/");
    }
    public void facebook()
    {
        Application.OpenURL("https://www.facebook.com/profile.php?id=100000000000000");
    }
}
