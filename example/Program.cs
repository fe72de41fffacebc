using System;
using System.IO;
using UnityEngine;

// The start: builds the scene with its save folder (the first argument, else the current folder),
// then takes the player's commands, one a line, until "fim" or the end of input.
public static class Program
{
    public static void Main(string[] args)
    {
        Cena cena = Cena.Montar(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory());
        Console.WriteLine(cena.Tela());
        string linha;
        while ((linha = Console.ReadLine()) != null && linha.Trim() != "fim")
        {
            try
            {
                Console.WriteLine(cena.Comando(linha));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
            {
                Console.WriteLine("comando inválido: " + linha);
            }
        }
        Engine.Quit();
    }
}
