using System;
using System.IO;
using GalneLio.Compression;

/// <summary>
/// Does the COM client's part: creates Tar as its interface ITar and gzips files or standard input.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        ITar tar = new Tar();
        foreach (string file in args)
        {
            // Each output lands beside its input with ".gz" appended, so "a.txt" becomes
            // "a.txt.gz".
            File.WriteAllBytes(file + ".gz", tar.FromFile(file));
        }
        // Standard input is read only when no file names are given.
        if (args.Length == 0)
        {
            // FromArray takes one whole array, so input is buffered fully first.
            MemoryStream input = new MemoryStream();
            Console.OpenStandardInput().CopyTo(input);
            byte[] data = input.ToArray();
            byte[] compressed = tar.FromArray(ref data);
            Console.OpenStandardOutput().Write(compressed, 0, compressed.Length);
        }
    }
}
