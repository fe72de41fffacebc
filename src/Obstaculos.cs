/*
 * Lays out one obstacle set of three rings, giving each ring a distinct random position from
 * posicoes and a distinct random color from cores. After the second ring, one of the two colors
 * drawn so far goes to both of the plane's trails, and the ring with that color is tagged
 * CentroArco. Start works on copies of both lists, so picks can be removed without touching the
 * inspector lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Obstaculos : MonoBehaviour
{
    [Space(15)]
    public Transform arco_01;
    public Renderer mesh1_arco_01;
    public Renderer mesh2_arco_01;
    [Space(15)]
    public Transform arco_02;
    public Renderer mesh1_arco_02;
    public Renderer mesh2_arco_02;
    [Space(15)]
    public Transform arco_03;
    public Renderer mesh1_arco_03;
    public Renderer mesh2_arco_03;
    Aviao_Behaviour scriptAviao;
    List<Vector3> posicoes_Clone = new List<Vector3>();
    List<Color> cores_Clone = new List<Color>();

    public List<Color> coresRandom = new List<Color>();

    public List<Vector3> posicoes = new List<Vector3>();
    [Space(15)]
    public List<Color> cores = new List<Color>();

    void Start()
    {
        scriptAviao = FindObjectOfType<Aviao_Behaviour>();
        coresRandom.Clear();
        // The copies are used without replacement, so posicoes and cores each need at least three
        // entries; five colors give 5, 4 and then 3 choices.
        posicoes_Clone.AddRange(posicoes);
        cores_Clone.AddRange(cores);
        SetArco(arco_01, mesh1_arco_01, mesh2_arco_01);
        SetArco(arco_02, mesh1_arco_02, mesh2_arco_02);
        SetArco(arco_03, mesh1_arco_03, mesh2_arco_03);
    }

    public void SetArco(Transform t, Renderer mesh1, Renderer mesh2)
    {
        int VPosicoes = UnityEngine.Random.Range(0, posicoes_Clone.Count);
        int VCores = UnityEngine.Random.Range(0, cores_Clone.Count);
        // A set cloned from the one before keeps its "CentroArco" tag, so each ring starts as "Arco".
        t.tag = "Arco";
        t.localPosition = posicoes_Clone[VPosicoes];
        // Renderer.material gives this renderer its own material instance, so recoloring one ring
        // leaves others that share the asset unchanged.
        mesh1.material.color = cores_Clone[VCores];
        mesh2.material.color = cores_Clone[VCores];
        coresRandom.Add(cores_Clone[VCores]);
        posicoes_Clone.Remove(posicoes_Clone[VPosicoes]);
        cores_Clone.Remove(cores_Clone[VCores]);
        // Runs once, when the second ring is set. The target color is drawn from the first two
        // rings, and the tests stop at the first ring whose color matches.
        if (coresRandom.Count == 2)
        {
            int Vrandom = UnityEngine.Random.Range(0, coresRandom.Count);
            scriptAviao.Rastro_01.startColor = coresRandom[Vrandom];
            scriptAviao.Rastro_02.startColor = coresRandom[Vrandom];
            scriptAviao.Rastro_01.endColor = coresRandom[Vrandom];
            scriptAviao.Rastro_02.endColor = coresRandom[Vrandom];
            if (mesh1_arco_01.material.color.Equals(coresRandom[Vrandom]))
            {
                arco_01.tag = "CentroArco";
            }
            else if (mesh1_arco_02.material.color.Equals(coresRandom[Vrandom]))
            {
                arco_02.tag = "CentroArco";
            }
            else if (mesh1_arco_03.material.color.Equals(coresRandom[Vrandom]))
            {
                arco_03.tag = "CentroArco";
            }
        }
    }
}
