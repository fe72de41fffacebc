/*
 * Runs the plane shop: it shows a preview from ListaAvioes, lets the player buy or equip the shown
 * plane, and saves prices and the equipped index. aviaoAtual is the equipped plane and
 * aviaoDemostracao is the one on display; a price of 0 marks a plane as owned. Each preview change
 * destroys the current Player and spawns the chosen prefab at positionAviao. Buying calls
 * GameManager so its multiplier follows the new plane. Load in Awake restores prices and the
 * equipped index before Start spawns that plane.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Loja : MonoBehaviour
{
    [Serializable]
    public class Avioes
    {
        public GameObject ObjetoAviao;
        public float valor;
    }
    public List<Avioes> ListaAvioes = new List<Avioes>();
    public GameManager gameManager;
    public TextMesh txtValor;
    public Text txtBtn;
    public Text txtMultiplicador;
    /// <summary>
    /// Index of the equipped plane, restored by Load and spawned in Start.
    /// </summary>
    private int aviaoAtual = 0;
    private int aviaoDemostracao;
    public Transform positionAviao;
    public GameObject aviao;
    /// <summary>
    /// True while the plane on display is the equipped one; browsing sets it to false.
    /// </summary>
    private bool usando = true;

    [Header("Configurações")]
    public string DiretorioDoArquivo;
    public string FormatoDoArquivo;
    public string NomeDoArquivo;

    void Awake()
    {
        DiretorioDoArquivo = Application.persistentDataPath + "/" + NomeDoArquivo + "." + FormatoDoArquivo;
        Load();
    }
    void Start()
    {       
        aviaoDemostracao = aviaoAtual;
        // This spawn is the Player that GameManager.SubStart finds after its half-second delay.
        Instantiate(ListaAvioes[aviaoAtual].ObjetoAviao, positionAviao.position, positionAviao.rotation);
        aviao = GameObject.FindGameObjectWithTag("Player");
        // Reads the multiplier from the prefab, not from the spawned copy.
        txtMultiplicador.text = "X" + ListaAvioes[aviaoDemostracao].ObjetoAviao.GetComponent<Aviao_Behaviour>().Multiplicador;
    }
    void Update()
    {
        // The button label is Usando for the equipped plane, Usar for an owned one and Comprar for
        // a plane that still has a price.
        if (aviaoDemostracao == aviaoAtual && usando == false)
        {
            usando = true;
        }
        if (usando)
        {
            txtBtn.text = "Usando";
        }
        else
        {
            if (ListaAvioes[aviaoDemostracao].valor == 0)
            {
                txtBtn.text = "Usar";
            }
            else
            {
                txtBtn.text = "Comprar";
            }
        }
        // Finds the Player again whenever the stored reference has been destroyed.
        if (aviao == null)
        {
            aviao = GameObject.FindGameObjectWithTag("Player");
        }
    }

    public void Comprar()
    {
        // Affordability uses GameManager's per-frame copy of the balance. An owned plane costs 0
        // and passes this test with any non-negative balance.
        if (gameManager.demostrarDinheiro >= ListaAvioes[aviaoDemostracao].valor)
        {
            if (ListaAvioes[aviaoDemostracao].valor == 0)
            {
                usando = true;
                gameManager.TrocarAviao();
            }
            else
            {
                // Paying sets the price to 0, which Save writes out, so the plane stays owned
                // after a restart.
                gameManager.RemoverDinheiro(ListaAvioes[aviaoDemostracao].valor);
                txtBtn.text = "Comprado";
                ListaAvioes[aviaoDemostracao].valor = 0;
                txtValor.text = ListaAvioes[aviaoDemostracao].valor.ToString("f0");
                gameManager.TrocarAviao();
            }
            // The plane on display is already in the scene, so equipping only moves the index.
            aviaoAtual = aviaoDemostracao;           
        }
    }
    public void Esquerda()
    {
        // Left and right stop at the list ends. Each move replaces the preview, shows its price
        // and multiplier, and marks it as not in use.
        if (aviaoDemostracao > 0)
        {
            aviaoDemostracao--;
            Destroy(aviao);
            Instantiate(ListaAvioes[aviaoDemostracao].ObjetoAviao,positionAviao.position,positionAviao.rotation);
            aviao = GameObject.FindGameObjectWithTag("Player");
            txtValor.text = ListaAvioes[aviaoDemostracao].valor.ToString("f0");
            txtMultiplicador.text = "X" + ListaAvioes[aviaoDemostracao].ObjetoAviao.GetComponent<Aviao_Behaviour>().Multiplicador;
            usando = false;
        }
    }
    public void Direita()
    {
        if (aviaoDemostracao < ListaAvioes.Count-1)
        {
            aviaoDemostracao++;
            Destroy(aviao);
            Instantiate(ListaAvioes[aviaoDemostracao].ObjetoAviao, positionAviao.position, positionAviao.rotation);
            aviao = GameObject.FindGameObjectWithTag("Player");
            txtValor.text = ListaAvioes[aviaoDemostracao].valor.ToString("f0");
            txtMultiplicador.text = "X" + ListaAvioes[aviaoDemostracao].ObjetoAviao.GetComponent<Aviao_Behaviour>().Multiplicador;
            usando = false;
        }
    }
    public void Sair()
    {
        // Leaving the shop restores the equipped plane if another one was on display.
        if (aviaoDemostracao != aviaoAtual)
        {
            Destroy(aviao);
            Instantiate(ListaAvioes[aviaoAtual].ObjetoAviao, positionAviao.position, positionAviao.rotation);
            aviao = GameObject.FindGameObjectWithTag("Player");
            aviaoDemostracao = aviaoAtual;
            txtValor.text = ListaAvioes[aviaoDemostracao].valor.ToString("f0");
            txtMultiplicador.text = "X" + ListaAvioes[aviaoDemostracao].ObjetoAviao.GetComponent<Aviao_Behaviour>().Multiplicador;
        }
    }
    [Serializable]
    class DadosSave
    {
        public int saveAviaoAtual;
        /// <summary>
        /// There is one price per list index, so ListaAvioes must keep its order; saved prices past
        /// its end are not loaded.
        /// </summary>
        public List<float> listaDeValores = new List<float>();
    }
    public void Save()
    {
        DadosSave dados = new DadosSave();

        // One price per plane, written in list order.
        for (int i = 0; i < ListaAvioes.Count; i++)
        {
            dados.listaDeValores.Add(ListaAvioes[i].valor);
        }
        dados.saveAviaoAtual = aviaoAtual;

        File.WriteAllText(DiretorioDoArquivo, JsonUtility.ToJson(dados));
    }
    void Load()
    {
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

            // Only as many prices as both lists hold are applied; planes past the saved list keep
            // their inspector price.
            for (int i = 0; i < dado.listaDeValores.Count && i < ListaAvioes.Count; i++)
            {
                ListaAvioes[i].valor = dado.listaDeValores[i];
            }
            // Start indexes ListaAvioes with this value, so it must fit the list.
            aviaoAtual = dado.saveAviaoAtual;
        }
    }
    /// <summary>
    /// Teardown and quitting both save.
    /// </summary>
    void OnDestroy()
    {
        Save();
    }
    void OnApplicationQuit()
    {
        Save();
    }
}
