/*
 * Tracks flight time and the ranks it unlocks. GameManager adds play seconds to horasDeVoo. Each
 * frame Update looks for a rank whose threshold is reached but whose toggle is still off, and
 * VerificarPatentes then enables that rank's button and attention markers. SetImagemPatente claims
 * a rank: it shows the badge, pays the reward through GameManager on the same GameObject, turns
 * the toggle on and unlocks an achievement. The toggles are the claimed state that Save writes and
 * that Load restores in Awake, before Start shows the current badge.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Patentes : MonoBehaviour
{
    public Text TxtHorasDeVoo;
    [Serializable]
    public class CaracteristicasPatentes
    {
        public Sprite ImagemPatente;
        public Toggle tooglePatente;
        /// <summary>
        /// Threshold compared with the accumulated horasDeVoo, in the same seconds that GameManager
        /// adds.
        /// </summary>
        public float horasDeVoo;
        public float recompensa;
        public Button btnPatente;
        public GameObject atencao;
    }
    public List<CaracteristicasPatentes> ListaPatentes = new List<CaracteristicasPatentes>();
    public GameObject atencao;
    public Button BtnPatenteMenu;
    public Image imgPatentePanel;
    /// <summary>
    /// Running total of play seconds, increased by GameManager.Update while a round is active.
    /// </summary>
    public float horasDeVoo=0;
    public int patenteAtual;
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
        // patenteAtual must already be a valid index when Start reads the badge.
        BtnPatenteMenu.GetComponent<Image>().sprite = ListaPatentes[patenteAtual].ImagemPatente;
        imgPatentePanel.sprite = ListaPatentes[patenteAtual].ImagemPatente;

    }

    void Update()
    {
        for (int i = 0; i < ListaPatentes.Count; i++)
        {

            // Any unclaimed rank whose threshold is met triggers a full VerificarPatentes pass;
            // ranks already toggled on never trigger it.
            if (ListaPatentes[i].tooglePatente.isOn==false && ListaPatentes[i].horasDeVoo <= horasDeVoo)
            {
                VerificarPatentes();
            }
        }
        // The f0 format shows the total rounded to a whole number.
        TxtHorasDeVoo.text = "" + horasDeVoo.ToString("f0");
    }
    /// <summary>
    /// Claims rank patAtual. The reward is paid on every call, and the toggle set here stops Update
    /// from treating the rank as pending.
    /// </summary>
    public void SetImagemPatente(int patAtual)
    {
        patenteAtual = patAtual;        
        BtnPatenteMenu.GetComponent<Image>().sprite = ListaPatentes[patenteAtual].ImagemPatente;
        imgPatentePanel.sprite = ListaPatentes[patenteAtual].ImagemPatente;
        GetComponent<GameManager>().AdicionarDinheiro(ListaPatentes[patAtual].recompensa);
        ListaPatentes[patAtual].tooglePatente.isOn = true;
        // Each index from 0 to 29 unlocks its own achievement; a higher index still pays the
        // reward and sets the badge but unlocks nothing.
        switch (patAtual)
        {
            case 0:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_00");
                break;
            case 1:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_01");
                break;
            case 2:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_02");
                break;
            case 3:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_03");
                break;
            case 4:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_04");
                break;
            case 5:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_05");
                break;
            case 6:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_06");
                break;
            case 7:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_07");
                break;
            case 8:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_08");
                break;
            case 9:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_09");
                break;
            case 10:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_10");
                break;
            case 11:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_11");
                break;
            case 12:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_12");
                break;
            case 13:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_13");
                break;
            case 14:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_14");
                break;
            case 15:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_15");
                break;
            case 16:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_16");
                break;
            case 17:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_17");
                break;
            case 18:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_18");
                break;
            case 19:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_19");
                break;
            case 20:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_20");
                break;
            case 21:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_21");
                break;
            case 22:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_22");
                break;
            case 23:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_23");
                break;
            case 24:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_24");
                break;
            case 25:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_25");
                break;
            case 26:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_26");
                break;
            case 27:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_27");
                break;
            case 28:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_28");
                break;
            case 29:
                PlayServices.UnlockAnchievment("ACHIEVEMENT_ID_PATENTE_29");
                break;
        }
    }
    public void VerificarPatentes()
    {
        // Claimed ranks lose their button and marker, while pending ones get an active button,
        // their marker and the menu marker. The menu marker is hidden only by
        // DesativarATencaoMenu.
        for (int i = 0; i < ListaPatentes.Count; i++)
        {
            if (ListaPatentes[i].tooglePatente.isOn)
            {
                ListaPatentes[i].btnPatente.interactable = false;
                ListaPatentes[i].atencao.SetActive(false);
            }
            if (ListaPatentes[i].tooglePatente.isOn == false && ListaPatentes[i].horasDeVoo <= horasDeVoo)
            {
                atencao.SetActive(true);
                ListaPatentes[i].btnPatente.interactable = true;
                ListaPatentes[i].atencao.SetActive(true);
            }
        }
    }
    
    public void DesativarATencaoMenu()
    {
        atencao.SetActive(false);
    }
    [Serializable]
    class DadosSave
    {
        public float saveHorasDeVoo;
        public int patenteAtual;
        public List<bool> listaDeBooleanas = new List<bool>();
    }
    public void Save()
    {
        DadosSave dados = new DadosSave();

        // One claimed flag per rank, in list order.
        for (int i = 0; i < ListaPatentes.Count; i++)
        {
            dados.listaDeBooleanas.Add(ListaPatentes[i].tooglePatente.isOn);
        }  
        dados.saveHorasDeVoo = horasDeVoo;       
        dados.patenteAtual = patenteAtual;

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

            // Flags are applied up to the shorter of the saved and current lists. patenteAtual
            // ends as the highest index with a true flag, so flags true, true, false, true give 3;
            // with no true flag it keeps its inspector value.
            for (int i = 0; i < dado.listaDeBooleanas.Count && i < ListaPatentes.Count; i++)
            {
                ListaPatentes[i].tooglePatente.isOn = dado.listaDeBooleanas[i];
                if (dado.listaDeBooleanas[i] == true)
                {
                    patenteAtual = i;
                }
            }

            // A missing or unreadable file leaves horasDeVoo at its initial value and every toggle
            // as set in the scene.
            horasDeVoo = dado.saveHorasDeVoo;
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
